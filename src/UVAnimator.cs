/*
 * Scrolls the renderer's main texture offset by speed units per second, frame by frame.
 */
using UnityEngine;

public class UVAnimator : MonoBehaviour {
	public Vector2 speed;

	void Update () {
		renderer.material.mainTextureOffset += speed * Time.deltaTime;
	}
}
