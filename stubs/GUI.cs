// Stand-in for the Unity engine's GUI elements: GUIText and GUITexture placed on the screen from the transform's viewport position and scale plus a pixel offset or inset. Nothing is drawn.
using System;

namespace UnityEngine
{
	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIElement : Behaviour
	{
		public virtual Rect GetScreenRect() { return new Rect(); }
		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
	}

	public class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		// x = position.x * width - scale.x * width / 2 + inset.x, likewise y; size = scale * screen + inset size.
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			float w = Screen.width, h = Screen.height;
			return new Rect(p.x * w - s.x * w / 2 + pixelInset.x, p.y * h - s.y * h / 2 + pixelInset.y, s.x * w + pixelInset.width, s.y * h + pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
		public int fontSize;
		public Vector2 pixelOffset;
		public TextAlignment alignment;
		public TextAnchor anchor;
		// The text's box around its anchor point: half the font size (16 when unset) wide per character of
		// the longest line, the font size high per line.
		public override Rect GetScreenRect()
		{
			string[] lines = (text ?? "").Split('\n');
			int n = 0;
			foreach (string l in lines) n = Math.Max(n, l.Length);
			float size = fontSize > 0 ? fontSize : 16, w = n * size * 0.5f, h = lines.Length * size;
			Vector3 p = transform.position;
			int a = (int)anchor;
			return new Rect(p.x * Screen.width + pixelOffset.x - w * (a % 3) / 2, p.y * Screen.height + pixelOffset.y - h * (2 - a / 3) / 2, w, h);
		}
	}
}
