/*
 * Makes drop shadows for GUIText labels: each label's GameObject is cloned, parented under the
 * original, moved back on z and shifted 2 pixels right and down, with its own font.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class ShadowHelper : MonoBehaviour
	{
		/// <summary>
		/// Shadows come back in input order, so index i matches texts[i].
		/// </summary>
		public static List<GUIText> MakeShadows(List<GUIText> texts, Font shadowFont) {
			List<GUIText> list = new List<GUIText>();
			foreach(GUIText t in texts) {
				GUIText shadow = MakeShadow(t, shadowFont);
				list.Add(shadow);
			}
			return list;
		}
		public static GUIText MakeShadow(GUIText text, Font shadowFont) {
			GameObject shadowObject = (GameObject)Instantiate(text.gameObject, text.transform.position, text.transform.rotation);
			shadowObject.transform.parent = text.transform;
			shadowObject.transform.Translate(0, 0, -5);
			GUIText tfShadow = shadowObject.GetComponent<GUIText>();
			Vector2 pos = tfShadow.pixelOffset;
			pos.x += 2;
			pos.y -= 2;
			tfShadow.pixelOffset = pos;
			tfShadow.font = shadowFont;

			return tfShadow;
		}
	}
}
