/*
 * Runs once at start, scaling a GUITexture's pixel inset so it keeps its aspect ratio and fits the
 * chosen fraction of the screen. It then places the inset so the chosen anchor corner or edge sits
 * at the transform's position.
 */
using UnityEngine;

public class ScreenGUITexture : MonoBehaviour {

	public enum align {center, topLeft, top, topRight, left, right, bottomLeft, bottom, bottomRight};

	public align textureAlign = align.center;
	public float widthPercent = 1f, heightPercent = 1f;

	void Start () {
		GUITexture gt = GetComponent<GUITexture>();

		float x = gt.pixelInset.x;
		float y = gt.pixelInset.y;
		float width = gt.pixelInset.width;
		float height = gt.pixelInset.height;

		float scale = 1f;
		// nW and nH measure how far the texture overflows the allowed width and height, and
		// dividing by the larger one makes the tighter side fit. For example, 1000x500 on an
		// 800x600 screen gives nW 1.25 and nH about 0.83, so scale is 0.8 and the result is
		// 800x400.
		float nW = width / (Screen.width * widthPercent);
		float nH = height / (Screen.height * heightPercent);
		if (nW > nH) {
			scale = 1f / nW;
		} else {
			scale = 1f / nH;
		}
		width *= scale;
		height *= scale;

		// Insets are relative to the transform's point; topLeft uses x 0 and y -height, so the
		// texture hangs below and to the right of it.
		if (textureAlign == align.center) {
			x = -width * 0.5f;
			y = -height * 0.5f;
		} else {
			if (textureAlign == align.topLeft) {
				x = 0;
				y = -height;
			} else if (textureAlign == align.top) {
				x = -width * 0.5f;
				y = -height;
			} else if (textureAlign == align.topRight) {
				x = -width;
				y = -height;
			} else if (textureAlign == align.left) {
				x = 0;
				y = -height * 0.5f;
			} else if (textureAlign == align.right) {
				x = -width;
				y = -height * 0.5f;
			} else if (textureAlign == align.bottomLeft) {
				x = 0;
				y = 0;
			} else if (textureAlign == align.bottom) {
				x = -width * 0.5f;
				y = 0;
			} else if (textureAlign == align.bottomRight) {
				x = -width;
				y = 0;
			}
		}
		gt.pixelInset = new Rect(x, y, width, height);
	}
}
