// Stand-in for the ads plugin (HeyzapAds, HZBannerAd, HZInterstitialAd): shows no ads, logs each call.
namespace UnityEngine
{
	public delegate void AdDisplayListener(string state);

	public class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		internal static AdDisplayListener listener;
		public static void start(int flags) { Debug.Log("HeyzapAds.start(" + flags + ")"); }
		public static void setDisplayListener(AdDisplayListener l) { listener = l; Debug.Log("HeyzapAds.setDisplayListener"); }
		/// <summary>
		/// Only "show" is ever sent, once per show call; the real plugin also reports closes and
		/// failures.
		/// </summary>
		internal static void Shown() { if (listener != null) listener("show"); }
	}

	public class HZBannerAd
	{
		public const string POSITION_TOP = "top";
		public static void show(string position, string tag) { Debug.Log("HZBannerAd.show(" + position + ", " + tag + ")"); HeyzapAds.Shown(); }
	}

	public class HZInterstitialAd
	{
		public static void show(string tag) { Debug.Log("HZInterstitialAd.show(" + tag + ")"); HeyzapAds.Shown(); }
	}
}
