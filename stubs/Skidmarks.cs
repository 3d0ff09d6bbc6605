// Stand-in for the Skidmarks script: keeps tyre marks as data in a fixed ring (oldest overwritten); draws nothing.
namespace UnityEngine
{
	public class Skidmarks : MonoBehaviour
	{
		public struct Mark { public Vector3 pos, normal; public float intensity, width; public int lastIndex; }

		public int maxMarks = 256;
		public Mark[] marks;
		public int count;
		int _next;

		// lastIndex: the mark this one continues, -1 starts a new strip. Returns the new mark's index.
		public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, float width, int lastIndex)
		{
			if (marks == null || marks.Length != maxMarks) { marks = new Mark[maxMarks]; _next = 0; count = 0; }
			int i = _next;
			marks[i] = new Mark { pos = pos, normal = normal, intensity = Mathf.Clamp01(intensity), width = width, lastIndex = lastIndex };
			_next = (i + 1) % maxMarks;
			if (count < maxMarks) count++;
			return i;
		}
	}
}
