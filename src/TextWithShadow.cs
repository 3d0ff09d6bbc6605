using UnityEngine;

public class TextWithShadow : MonoBehaviour {
	
	public GUIText tf;
	public Font shadowFont;
	
	GUIText tfShadow;
	
	void Start () {
		tf = GetComponent<GUIText>();
		GameObject newObject2 = (GameObject)Instantiate(tf.gameObject, tf.transform.position, tf.transform.rotation);
		newObject2.GetComponent<TextWithShadow>().enabled = false;
		newObject2.transform.parent = tf.transform;
		newObject2.transform.Translate(0, 0, -5);
		GUIText tfShadow = newObject2.GetComponent<GUIText>();
		
		Vector2 pos = tfShadow.pixelOffset;
		pos.x += 2;
		pos.y -= 2;
		tfShadow.pixelOffset = pos;
		tfShadow.font = shadowFont;
		
		this.tfShadow = tfShadow;
	}

	public void setText(string text) {
		tf.text = text;
		tfShadow.text = text;
	}
	
	void Update () {
	
	}
}
