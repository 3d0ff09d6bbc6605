/*
 * Shows delivered pallets, the pallet target with its multiplier, and the points total in three
 * GUIText labels, with shadows made once in Start. updateValues writes each text to both the label
 * and its shadow at the same index, so Start must have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PointsPanel : MonoBehaviour {
	
	public GUIText textA, textB, textC;
	public Font shadowFont;

	List<GUIText> _shadows;


	void Start () {
		List<GUIText> ps = new List<GUIText>();
		ps.Add(textA);
		ps.Add(textB);
		ps.Add(textC);
		_shadows = AssemblyCSharp.ShadowHelper.MakeShadows(ps, shadowFont);
	}

	public void updateValues(AssemblyCSharp.GameStats stats) {
		if (AssemblyCSharp.Persistent.isSandboxGame) {
			textA.fontSize = 26;
			_shadows[0].fontSize = 26;
			_shadows[0].text = textA.text = "(Sandbox Mode)";
			_shadows[1].text = textB.text = "";
			_shadows[2].text = textC.text = "";
		} else {
			_shadows[0].text = textA.text = "" + stats.palletsDelivered;
			Rect r = textA.GetScreenRect();

			Vector2 pos = textB.pixelOffset;
			// Places textB just right of textA's screen rectangle; if that rectangle has x 10 and
			// width 40, textB sits at 50 and its shadow at 52.
			pos.x = r.x + r.width;
			textB.pixelOffset = pos;

			pos.x += 2;
			pos.y -= 2;
			_shadows[1].pixelOffset = pos;

			_shadows[1].text = textB.text = "/" + (stats.pointsMultip * AssemblyCSharp.GameStats.PALLETS_PER_LEVEL) + " Pallets " + stats.pointsMultip + "x";

			_shadows[2].text = textC.text = "€" + Helper.formatLargeNumber(stats.points);
		}
	}
}
