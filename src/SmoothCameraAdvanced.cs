using UnityEngine;
using System.Collections.Generic;

// Follow camera: keeps distance and height from the target at rotation degrees about the world's
// up axis, eased by damping, and looks at the target plus LookAtOffset.
public class SmoothCameraAdvanced : MonoBehaviour {
	public Transform target;
	public float distance = 8, height = 4, rotation, damping = 3;
	public List<CameraControl> controls = new List<CameraControl>();

	public static Vector3 LookAtOffset;

	void LateUpdate () {
		if(!target){
			return;
		}
		foreach(CameraControl c in controls){
			switch(c.Target){
				case TargetEnum.Distance: distance += c.Value; break;
				case TargetEnum.Height: height += c.Value; break;
				case TargetEnum.Rotation: rotation += c.Value; break;
			}
		}
		Vector3 wanted = target.position + Quaternion.Euler(0, rotation, 0) * new Vector3(0, height, -distance);
		transform.position = Vector3.Lerp(transform.position, wanted, damping * Time.deltaTime);
		transform.LookAt(target.position + LookAtOffset);
	}
}
