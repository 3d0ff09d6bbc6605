/*
 * A speech bubble that always faces the camera. Its TextMesh is shrunk to fit a fixed box, and
 * iTween grows and fades it in. animIn's oncomplete calls animOut, which fades the bubble after a
 * delay and then calls Destroy by name.
 */
using UnityEngine;

public class SpeechBubble : MonoBehaviour {
	
	public TextMesh textMesh;

	Camera _camera;

	
	void Start () {
		_camera =Camera.main;
	}

	public void setText(string text) {

		textMesh.transform.localScale = new Vector3(1,1,1);
		textMesh.text = text;
		Vector3 size = textMesh.renderer.bounds.size;
		print(""+size);
		// Compares the text size to a 1.8 by 0.6 box and only ever shrinks it, evenly, by the
		// larger ratio. A width of 3.6 gives ws 2 and a scale of 0.5.
		float ws = size.x / 1.8f;
		float hs = size.y / 0.6f;
		if (ws > 1 || hs > 1) {
			float f;
			if (ws > hs) {
				f = 1f / ws;
			} else {
				f = 1f / hs;
			}
			textMesh.transform.localScale = new Vector3(f,f,f);
		}
	}

	public void animIn() {
		iTween.ScaleFrom(gameObject, iTween.Hash("time", 0.6f, "x", 0.01f, "y", 0.01f));
		iTween.FadeFrom(gameObject, iTween.Hash("alpha", 0f, "time", 0.5f, "oncomplete", "animOut"));
	}
	public void animOut() {
		iTween.FadeTo(gameObject, iTween.Hash("delay", 2f, "alpha", 0f, "time", 0.5f, "oncomplete", "Destroy"));
	}
	public void Destroy() {
		Destroy(gameObject);
	}
	
	void Update () {
		transform.LookAt(transform.position + _camera.transform.forward, Vector3.up);
	}
}
