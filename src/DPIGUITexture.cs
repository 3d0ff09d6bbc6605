/*
 * Scales a GUI texture once at start so its height is a fixed fraction of the screen while its
 * width keeps the image's aspect ratio.
 */
using UnityEngine;

public class DPIGUITexture : MonoBehaviour {

    public float size = 0.05f;

	// Use this for initialization
	void Start () {
        GUITexture texture = GetComponent<GUITexture>();
        float width = texture.pixelInset.width;
        float height = texture.pixelInset.height;

        float screenRatio = (float)Screen.width / Screen.height;
        float aspect = (width / height);

        // Example: a 200x100 inset on a 16:9 screen with size 0.05 gives scaleX = 2 * 0.05 / 1.778
        // ≈ 0.056.
        float scaleX = (aspect) * size / screenRatio;
        float scaleY = size;

        transform.localScale = new Vector3(scaleX, scaleY, 1);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
