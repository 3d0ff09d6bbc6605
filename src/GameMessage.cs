/*
 * Floating text message. init sets the text and its shadow, optionally after a hidden delay, then
 * startAnim fades it in, lifts it 0.75 units over showTime, fades it out via onFadeComplete and
 * destroys it. Update keeps it facing the way the camera looks.
 */
using UnityEngine;

public class GameMessage : MonoBehaviour {

    public TextMesh shadow;

    private Camera _camera;

    private float _showTime;

	// Use this for initialization
	void Start () {
        _camera = Camera.main;
	}

    public void init(string message, float showTime, float delay)
    {
        TextMesh mesh = GetComponent<TextMesh>();

        mesh.text = message;
        shadow.text = message;

        _showTime = showTime;

        if (delay > 0)
        {
            renderer.enabled = false;
            shadow.renderer.enabled = false;

            // Invoke finds the method by name, so renaming startAnim breaks the delayed start.
            Invoke("startAnim", delay);
        }
        else
        {
            startAnim();
        }
    }

    private void startAnim()
    {
        if (!renderer.enabled)
        {
            renderer.enabled = true;
            shadow.renderer.enabled = true;
        }

        iTween.FadeFrom(gameObject, iTween.Hash("alpha", 0.0f, "time", _showTime / 3, "oncomplete", "onFadeComplete"));
        iTween.MoveBy(gameObject, iTween.Hash("y", 0.75f, "time", _showTime, "easeType", "easeInOutCubic"));

        Destroy(gameObject, _showTime);
    }

    private void onFadeComplete()
    {
        // With showTime 3: fade-in from 0 to 1 s, hold, fade-out from 2 to 3 s, destroyed at 3 s.
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.05, "delay", _showTime / 3, "time", _showTime / 3));
    }
	
	// Update is called once per frame
	void Update () {

        if (_camera != null)
        {
            // Rotate to always face camera...
            transform.LookAt(transform.position + _camera.transform.rotation * Vector3.forward,
                _camera.transform.rotation * Vector3.up);
        }
	}
}
