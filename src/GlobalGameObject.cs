/*
 * Keeps one persistent object across scene loads. The surviving instance applies the saved music
 * mute, starts Heyzap ads with a top banner and handles MUSIC_MUTE messages. Duplicates found by
 * tag are destroyed. track sends a usage request and only logs its result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;

public class GlobalGameObject : MonoBehaviour {

	public AudioSource backgroundMusic;

	/// <summary>
	/// Static settings read by other scripts; lastInterstitialAt starts far in the past so the first
	/// interstitial is not held back.
	/// </summary>
	public static bool showRateButton = true;
	public static bool useHeyZap = true;
	public static float lastInterstitialAt = -100;
	void Start(){
		GameObject[] objs = GameObject.FindGameObjectsWithTag("GlobalGameObject");
		bool keep = true;
		// The first object returned is the survivor; if this instance is among the rest, it skips
		// the setup below.
		for (int i=1; i<objs.Length; i++){
			Destroy(objs[i]);
			if(objs[i] == gameObject){
				keep = false;
			}
		}

		if(keep){
			DontDestroyOnLoad(gameObject);
			onMusicMute(Persistent.getInstance().getMusicMuted());
			HeyzapAds.start(HeyzapAds.FLAG_NO_OPTIONS);
			HeyzapAds.setDisplayListener(onAdStatus);
			HZBannerAd.show(HZBannerAd.POSITION_TOP, "default");
		}
	}
	
	void onAdStatus(string adState){
	}
	
	void OnEnable(){
		Messenger2<bool>.AddListener(Persistent.MUSIC_MUTE, new Callback<bool>(onMusicMute));
	}
	void OnDisable(){
		Messenger2<bool>.RemoveListener(Persistent.MUSIC_MUTE, new Callback<bool>(onMusicMute));
	}
	
	void onMusicMute (bool muted){
		if(muted){
			backgroundMusic.Stop();
		} else {
			backgroundMusic.Play();
		}
	}

	void Update(){
		
	}
	
	/// <summary>
	/// The platform name and the given ID are added to the request query, and the request runs in a
	/// coroutine.
	/// </summary>
	public void track (string id){
		string trackingUrl = "http://tracking.example/http/tracking.php?id=extreme_forklifting_" + Application.platform + "_" + id;
		WWW www = new WWW(trackingUrl);
		StartCoroutine(WaitForRequest(www));
	}
	
	/// <summary>
	/// Yielding the request waits until it finishes, then the result is logged and the request
	/// disposed.
	/// </summary>
	IEnumerator WaitForRequest(WWW www){
		yield return www;
		
		// check for errors
		if (www.error == null){
		    Debug.Log("WWW result: " + www.text);
		} else {
		    Debug.Log("WWW Error: "+ www.error);
		}
		
		//clean-up
		www.Dispose();    
	}
	
}
