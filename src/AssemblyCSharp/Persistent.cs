/*
 * The game's saved state, kept in PlayerPrefs; save() commits it. Numbers are written with the
 * invariant culture so float.Parse and int.Parse read them back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace AssemblyCSharp
{
	public class Persistent
	{
		public static bool isSandboxGame;

		// Messenger2<bool> event names, sent when a mute changes.
		public const string MUSIC_MUTE = "music_mute";
		public const string SFX_MUTE = "sfx_mute";

		// Fields per saved pallet record.
		public const int PALLET_INCREMENT = 11;
		const char SEPARATOR = ';';

		static Persistent _instance;

		public static Persistent getInstance() {
			if (_instance == null) {
				_instance = new Persistent();
			}
			return _instance;
		}

		public void save() {
			PlayerPrefs.Save();
		}

		public bool getMusicMuted() {
			return PlayerPrefs.GetInt(MUSIC_MUTE) == 1;
		}

		public void setMusicMuted(bool muted) {
			PlayerPrefs.SetInt(MUSIC_MUTE, muted ? 1 : 0);
			Messenger2<bool>.Invoke(MUSIC_MUTE, muted);
		}

		public bool getSfxMuted() {
			return PlayerPrefs.GetInt(SFX_MUTE) == 1;
		}

		public void setSfxMuted(bool muted) {
			PlayerPrefs.SetInt(SFX_MUTE, muted ? 1 : 0);
			Messenger2<bool>.Invoke(SFX_MUTE, muted);
		}

		public int getPoints() {
			return PlayerPrefs.GetInt("points");
		}

		public void savePoints(int points) {
			PlayerPrefs.SetInt("points", points);
		}

		public int getPalletsDelivered() {
			return PlayerPrefs.GetInt("pallets_delivered");
		}

		public void savePalletsDelivered(int count) {
			PlayerPrefs.SetInt("pallets_delivered", count);
		}

		public int getGlobalPalletDelivered() {
			return PlayerPrefs.GetInt("global_pallets_delivered");
		}

		public void addGlobalPalletDelivered() {
			PlayerPrefs.SetInt("global_pallets_delivered", getGlobalPalletDelivered() + 1);
		}

		public bool isControllerEnabled() {
			return PlayerPrefs.GetInt("controller") == 1;
		}

		public void setControllerEnabled(bool enabled) {
			PlayerPrefs.SetInt("controller", enabled ? 1 : 0);
		}

		// Position x, y, z, rotation x, y, z, w, the fork's local y and z.
		public void saveForklift(GameObject forklift) {
			Vector3 p = forklift.transform.position;
			Quaternion q = forklift.transform.rotation;
			Vector3 f = forklift.transform.FindChild("fork").localPosition;
			PlayerPrefs.SetString("forklift", string.Join(SEPARATOR, num(p.x), num(p.y), num(p.z),
				num(q.x), num(q.y), num(q.z), num(q.w), num(f.y), num(f.z)));
		}

		public string[] loadForklift() {
			if (!PlayerPrefs.HasKey("forklift")) {
				return null;
			}
			return PlayerPrefs.GetString("forklift").Split(SEPARATOR);
		}

		// Per pallet: ID, wanted exit ID, type ID, wanted flag, position x, y, z, rotation x, y, z, w,
		// each followed by the separator.
		public void savePallets(List<GameObject> pallets, GameObject wanted) {
			string s = "";
			foreach (GameObject pallet in pallets) {
				Pallet c = pallet.GetComponent<Pallet>();
				Vector3 p = pallet.transform.position;
				Quaternion q = pallet.transform.rotation;
				string[] fields = {c.getID(), c.getWantedExit().GetComponent<PalletPos>().getSerializedID(),
					c.getTypeID().ToString(CultureInfo.InvariantCulture), (pallet == wanted) ? "True" : "False",
					num(p.x), num(p.y), num(p.z), num(q.x), num(q.y), num(q.z), num(q.w)};
				foreach (string field in fields) {
					s += field + SEPARATOR;
				}
			}
			PlayerPrefs.SetString("pallets", s);
		}

		public string[] loadPallets() {
			if (!PlayerPrefs.HasKey("pallets")) {
				return null;
			}
			return PlayerPrefs.GetString("pallets").Split(SEPARATOR);
		}

		static string num(float f) {
			return f.ToString("R", CultureInfo.InvariantCulture);
		}
	}
}
