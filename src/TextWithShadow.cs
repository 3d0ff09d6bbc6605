/*
 * At startup, gives this object's GUIText a shadow clone offset 2 pixels right and down in a
 * separate font; setText then keeps both texts the same.
 */
using UnityEngine;

public class TextWithShadow : MonoBehaviour {
	
	public GUIText tf;
	public Font shadowFont;
	
	GUIText tfShadow;
	
	void Start () {
		tf = GetComponent<GUIText>();
		GameObject shadowObject = (GameObject)Instantiate(tf.gameObject, tf.transform.position, tf.transform.rotation);
		// The clone also carries this component, and disabling it stops the clone's Start from
		// making yet another shadow of itself.
		shadowObject.GetComponent<TextWithShadow>().enabled = false;
		shadowObject.transform.parent = tf.transform;
		shadowObject.transform.Translate(0, 0, -5);
		tfShadow = shadowObject.GetComponent<GUIText>();
		
		Vector2 pos = tfShadow.pixelOffset;
		pos.x += 2;
		pos.y -= 2;
		tfShadow.pixelOffset = pos;
		tfShadow.font = shadowFont;
	}

	/// <summary>
	/// Needs Start to have run first, because tfShadow is only set there.
	/// </summary>
	public void setText(string text) {
		tf.text = text;
		tfShadow.text = text;
	}
	
	void Update () {
	
	}
}
