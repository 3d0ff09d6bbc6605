/*
 * Shows a timed delivery-result panel. Start slides and fades its "pallet", "title" and "bg"
 * children in, fades the panel out near the end and destroys it after showTime seconds. setValues
 * writes the four amounts, gives each child of "texts" a drop shadow and fades the values and
 * labels in row by row.
 */
using UnityEngine;

public class DeliveredPanel : MonoBehaviour {

    public float showTime = 3.0f;

    public Font shadowFont;

    public GUIText basePay;
    public GUIText timeBonus;
    public GUIText damages;
    public GUIText total;

	// Use this for initialization
	void Start () {
        // Find returns null for a missing child, so reading gameObject here throws if any of the
        // three names is absent.
        GameObject pallet = transform.Find("pallet").gameObject;
        GameObject title = transform.Find("title").gameObject;
        GameObject bg = transform.Find("bg").gameObject;

        iTween.FadeFrom(pallet, iTween.Hash("alpha", 0.0f, "time", 0.5, "delay", 0.25f));
        iTween.MoveFrom(pallet, iTween.Hash("x", 1.0f, "time", 0.5, "delay", 0.25f, "easeType", "easeOutCubic"));
        iTween.FadeFrom(title, iTween.Hash("alpha", 0.0f, "time", 0.5, "delay", 0.25f));
        iTween.MoveFrom(title, iTween.Hash("x", 0.0f, "time", 0.5, "delay", 0.25f, "easeType", "easeOutCubic"));
        iTween.FadeFrom(bg, iTween.Hash("alpha", 0.0f, "time", 0.5, "delay", 0.0f));

        // Starts half a second before showTime so the 0.5 s fade ends just as Destroy runs; with
        // the default 3 s it begins at 2.5 s.
        iTween.FadeTo(gameObject, iTween.Hash("alpha", 0.05, "delay", showTime - 0.5f, "time", 0.5f));

        Destroy(gameObject, showTime);
	}

    public void setValues(int basePayV, int timeBonusV, int damagesV, int totalV)
    {
        basePay.text = "€" + basePayV;
        timeBonus.text = "+ €" + timeBonusV;
        damages.text = "- €" + damagesV;
        total.text = "€" + totalV;


        GameObject texts = transform.Find("texts").gameObject;

        // Each shadow is parented to its source text rather than to "texts", so the child count
        // stays fixed and the loop never visits its own clones; calling setValues again would add
        // a second shadow to every text.
        for (int i = 0; i < texts.transform.GetChildCount(); ++i)
        {
            GameObject go = texts.transform.GetChild(i).gameObject;

            GameObject shadow = (GameObject)Instantiate(go, go.transform.position, go.transform.rotation);

            shadow.transform.parent = go.transform; // This is pretty cool - lil problem with cutting away lines of letters, but who cares. :)

            // Pushes the clone back along its local z, which orders it behind the source text.
            shadow.transform.Translate(0, 0, -5);

            GUIText txt = shadow.GetComponent<GUIText>();

            Vector2 offset = txt.pixelOffset;
            offset.x += 2;
            offset.y -= 2;
            txt.pixelOffset = offset;
            txt.font = shadowFont;
        }


        // Fade in items after a while (much more "showy")...
        iTween.FadeFrom(basePay.gameObject, iTween.Hash("alpha", 0.0f, "time", 0.25, "delay", 0.5f));
        iTween.FadeFrom(timeBonus.gameObject, iTween.Hash("alpha", 0.0f, "time", 0.25, "delay", 0.75f));
        iTween.FadeFrom(damages.gameObject, iTween.Hash("alpha", 0.0f, "time", 0.25, "delay", 1.0f));
        iTween.FadeFrom(total.gameObject, iTween.Hash("alpha", 0.0f, "time", 0.25, "delay", 1.25f));

        // Labels use the same delays as their amounts, so each row appears as one unit.
        iTween.FadeFrom(texts.transform.Find("lblBase").gameObject, iTween.Hash("alpha", 0.0f, "time", 0.25, "delay", 0.5f));
        iTween.FadeFrom(texts.transform.Find("lblTimeBonus").gameObject, iTween.Hash("alpha", 0.0f, "time", 0.25, "delay", 0.75f));
        iTween.FadeFrom(texts.transform.Find("lblDamages").gameObject, iTween.Hash("alpha", 0.0f, "time", 0.25, "delay", 1.0f));
        iTween.FadeFrom(texts.transform.Find("lblTotal").gameObject, iTween.Hash("alpha", 0.0f, "time", 0.25, "delay", 1.25f));


    }

	// Update is called once per frame
	void Update () {

	}
}
