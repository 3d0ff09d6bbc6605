/*
 * Turns the follow camera by radians, converted to its rotation in degrees.
 */
using UnityEngine;

public class SimpleFollower : SmoothCameraAdvanced {
	// angle in radians
	public void rotate(float angle){
		rotation += angle * Mathf.Rad2Deg;
	}
}
