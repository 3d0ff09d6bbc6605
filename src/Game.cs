/*
 * Runs one play session: on the first Update it hides the pallet markers, restores saved pallets
 * and the forklift pose (or resets the forklift), and from then on keeps one wanted pallet at a
 * time, guided by a single exit marker and a direction arrow. Pallet exit and break events arrive
 * through Messenger2 listeners registered in OnEnable. A correct delivery scores through
 * GameStats, destroys the pallet and, 2.8 seconds later, spawns the next pallet and saves the
 * level. Every spawn, destroy and save goes through _pallets, _wantedPallet and _idPool. In
 * sandbox games nothing is restored or spawned automatically and the guides are hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;

public class Game : MonoBehaviour {
	public GameObject SandboxObjects;
	public GameObject palletDestroyedPrefab;
	public GameObject forklift;
	public GameObject palletExit;
	public List<GameObject> PalletPrefabs;
	public Transform wantedPalletDirectionIndicator;
	public GameObject messageTextPrefab;
	public GameObject deliveredPanelPrefab;
	public GameObject optionsPanelPrefab;
	public PointsPanel pointsPanel;

	/// <summary>
	/// Event names shared with the senders through Messenger2, so both sides must use these exact
	/// strings.
	/// </summary>
	public static string EVENT_PALLET_EXIT = "pallet_exit";
	public static string EVENT_PALLET_BROKEN = "pallet_broken";
	public static string EVENT_PALLET_IN_STORAGE = "pallet_in_storage";

	private int _gameTick = 0;
	/// <summary>
	/// Number for the next generated pallet ID ("P0", "P1", ...); it is also advanced once per
	/// saved record, so fresh IDs count on from the number of restored records.
	/// </summary>
	private int _idPool = 0;
	private List<GameObject> _pallets;
	/// <summary>
	/// Start time and duration of the last message, used by showGameMessage to stagger overlapping
	/// messages.
	/// </summary>
	private float _lastGameMessageAt;
	private float _lastGameMessageShowTime;
	private GameObject _wantedPallet;
	private GameObject[] _palletPos;
	private bool _optionsOpen;
	/// <summary>
	/// The previous spawn point and exit are excluded from the next random pick, so neither repeats
	/// immediately.
	/// </summary>
	private GameObject _lastSpawnPoint;
	private GameObject _lastExit;
	/// <summary>
	/// Stays false until delayedInit runs in the first Update, when the tagged scene objects can be
	/// looked up.
	/// </summary>
	private bool _inited = false;
	private GameStats _gameStats;

	void Start () {
		Time.timeScale = 1;
		// An interstitial needs ads enabled, at least 3 pallets delivered across all games, and
		// more than 10 seconds since the last one; lastInterstitialAt starts at -100, so the first
		// check passes on time.
		if (GlobalGameObject.useHeyZap &&
			Persistent.getInstance().getGlobalPalletDelivered() >= 3 &&
			Time.time - GlobalGameObject.lastInterstitialAt > 10 ) {
			StartCoroutine(showInterstitial());
		}
		_gameTick = 0;
		_gameStats = new GameStats();
		_pallets = new List<GameObject>();
		Application.targetFrameRate = 60;

		//param the camera for narrow screens
		if(Screen.width / (float)Screen.height < 1.4f){
			Camera.main.fieldOfView = 65;
		}
		
		_inited = false;
		
		// Sandbox objects are kept only in sandbox games.
		if(!Persistent.isSandboxGame){
			Destroy(SandboxObjects);
		}
	}

	void OnEnable() {
		showGameMessage("Game.OnEnable()", 2f);
		// Listeners are added here and removed in OnDisable, so a disabled Game gets no pallet
		// events.
		Messenger2<Pallet>.AddListener(EVENT_PALLET_EXIT, new Callback<Pallet>(OnPalletExit));
		Messenger2<Pallet>.AddListener(EVENT_PALLET_BROKEN, new Callback<Pallet>(onPalletBroken));
	}
	
	void OnApplicationQuit () {
		saveLevelState();
	}
	
	void OnDisable() {
		print("Game.OnDisable()");
		Messenger2<Pallet>.RemoveListener(EVENT_PALLET_EXIT, new Callback<Pallet>(OnPalletExit));
		Messenger2<Pallet>.RemoveListener(EVENT_PALLET_BROKEN, new Callback<Pallet>(onPalletBroken));
	}

	void Update () {
		if(!_inited){
			delayedInit();
		}
		++_gameTick;
		
		// Unity's object test is false both for null and for a destroyed pallet.
		if(_wantedPallet){
			Pallet palletComponent = _wantedPallet.GetComponent<Pallet>();
			// The arrow points at the pallet's exit while getTimeSinceOnFork is under one second,
			// and at the pallet itself otherwise.
			if(palletComponent.getTimeSinceOnFork() < 1f){
				wantedPalletDirectionIndicator.LookAt(palletComponent.getWantedExit().transform);
			} else {
				wantedPalletDirectionIndicator.LookAt(_wantedPallet.transform);
			}
		}
	}
	
	IEnumerator showInterstitial(){
		// WaitForSeconds runs on scaled time, so at 0.1 the 2 seconds below last about 20 real
		// seconds before normal speed returns.
		Time.timeScale = 0.1f;
		HZInterstitialAd.show("default");
		GlobalGameObject.lastInterstitialAt = Time.time;
		yield return new WaitForSeconds(2f);
		Time.timeScale = 1f;
	}
	
	private void delayedInit(){
		Handheld.StopActivityIndicator();
		_inited = true;
		// The markers are found by tag and only their positions are used, so their renderers are
		// switched off.
		_palletPos = GameObject.FindGameObjectsWithTag("pallet_pos");
		//hide the positions
		foreach(GameObject pos in _palletPos){
			pos.renderer.enabled = false;
		}
		
		print("Num pos: " + _palletPos.Length);
		GlobalGameObject globalGameObject = GameObject.FindGameObjectWithTag("GlobalGameObject").GetComponent<GlobalGameObject>();
		globalGameObject.track("game");
		
		if(Persistent.isSandboxGame){
			wantedPalletDirectionIndicator.renderer.enabled = false;
			palletExit.renderer.enabled = false;
		} else {
			// Pallets are restored before the forklift so a saved wanted pallet is set before the
			// empty check below.
			createSavedPallets();
			alignForkliftToSavedData();
		}
		
		_gameStats.updateSkillLevel();
	
		UpdatePointsText();
		
		//if there are no pallets spawn it here after loading of pallets
		if(_pallets.Count == 0 && !Persistent.isSandboxGame){
			SpawnRandomPallet();
		}
	}
	/// <summary>
	/// The saved forklift record holds 9 values in order: position x, y, z, rotation x, y, z, w,
	/// fork height and fork width. With no saved data the forklift is reset instead.
	/// </summary>
	private void alignForkliftToSavedData(){
		string[] data = Persistent.getInstance().loadForklift();
		if(data == null){
			forklift.GetComponent<ForkliftComponent>().resetForklift();
			return;
		}
		
		int i=0;
		Vector3 pos = new Vector3(float.Parse(data[i++]), float.Parse(data[i++]),  float.Parse(data[i++]));
		Quaternion quat = new Quaternion(float.Parse(data[i++]), float.Parse(data[i++]),  float.Parse(data[i++]),  float.Parse(data[i++]));
		float forkHigh = float.Parse(data[i++]);
		float forkWide = float.Parse(data[i++]);
		forklift.transform.position = pos;
		forklift.transform.rotation = quat;
		
		// Only the fork's local y (height) and z (width) are replaced; its x is kept.
		Vector3 fp = forklift.transform.FindChild("fork").localPosition;
		fp.y = forkHigh;
		fp.z = forkWide;
		forklift.transform.FindChild("fork").localPosition = fp;
	}
	
	/// <summary>
	/// Saved pallets form one flat string array of PALLET_INCREMENT fields per pallet: ID, wanted
	/// exit ID, prefab index, wanted flag, position x, y, z and rotation x, y, z, w. The loop moves
	/// i from record to record while ii walks the fields of one record.
	/// </summary>
	private void createSavedPallets(){
		string[] palletData = Persistent.getInstance().loadPallets();
		
		if(palletData == null){
			return;
		}
		
		int numCreated=0;
		for(int i=0;i<palletData.Length - Persistent.PALLET_INCREMENT; i+=Persistent.PALLET_INCREMENT){
			int ii = i;

			// A record that fails to parse is logged and skipped, and the rest still load.
			try{
				String id = palletData[ii++];
				String wantedExitID = palletData[ii++];
				int palletTypeID = int.Parse(palletData[ii++]);
				bool wanted = (palletData[ii++].ToLower() == "true");
				
				GameObject exit = null;
				// The exit is matched by the marker's serialized ID; a pallet whose exit is not
				// found is not created, but still advances _idPool.
				foreach(GameObject p in _palletPos){
					if(p.GetComponent<PalletPos>().getSerializedID() == wantedExitID){
						exit = p;
						break;
					}
				}
				
				if(exit == null){
					print("WARNING: wanted exit not found, ID: " + wantedExitID);
				} else {
					Vector3 pos = new Vector3(float.Parse(palletData[ii++]), float.Parse(palletData[ii++]),  float.Parse(palletData[ii++]));
					Quaternion quat = new Quaternion(float.Parse(palletData[ii++]), float.Parse(palletData[ii++]),  float.Parse(palletData[ii++]),  float.Parse(palletData[ii++]));
					GameObject pallet = SpawnPalletDo(id, palletTypeID, pos, quat, exit);
					numCreated++;
					// If several records are flagged wanted, the last one wins.
					if(wanted){
						setNewWantedPallet(pallet.GetComponent<Pallet>());
					}
				}
				_idPool++;
			}catch(Exception e){
				print("ERROR, there was a problem parsing saved data : " + e);
			}
		}
		
		print("createSavedPallets() pallets created: " + numCreated);
	}
	
	private void showGameMessage(string message, float showTime){
		if(!enabled){
			return;
		}

		float timeSinceLastMessage = Time.time - _lastGameMessageAt;
		float waitTimePrePadding = 0;
		// If the previous message is still showing, the new one waits half of its remaining time:
		// a 3 second message shown 1 second ago leaves 2, so the wait is 1 second.
		if(timeSinceLastMessage < _lastGameMessageShowTime){
			waitTimePrePadding = (_lastGameMessageShowTime - timeSinceLastMessage) * 0.5f;
		}
		
		_lastGameMessageAt = Time.time;	
		_lastGameMessageShowTime = showTime;
		
		GameObject textPanel = (GameObject)Instantiate(messageTextPrefab);
		textPanel.GetComponent<GameMessage>().init(message, showTime, waitTimePrePadding);
		// The panel is parented to the forklift, 3 units up, so it moves with it.
		textPanel.transform.parent = forklift.transform;
		textPanel.transform.localPosition = new Vector3(0,3f,0);
	}
	
	void UpdatePointsText () {
		pointsPanel.updateValues(_gameStats);
	}

	/// <summary>
	/// Forklift, pallets with the wanted one marked, points and delivery count are stored, and
	/// save() then commits them.
	/// </summary>
	public void saveLevelState () {
		Persistent.getInstance().saveForklift(forklift);
		Persistent.getInstance().savePallets(_pallets, _wantedPallet);
		Persistent.getInstance().savePoints(_gameStats.points);
		Persistent.getInstance().savePalletsDelivered(_gameStats.palletsDelivered);
		Persistent.getInstance().save();
	}
		
	private void onPalletBroken(Pallet pallet) {
		// Taken before DestroyPallet, which removes the pallet from _pallets.
		bool wantedWasDestroyed = pallet.gameObject == _wantedPallet;
	
		Vector3 pieceSpawnPos = pallet.transform.position + pallet.transform.up * 0.7f;
		Instantiate (palletDestroyedPrefab, pieceSpawnPos, new Quaternion(0, 1, 1, 0));
		showGameMessage("Pallet destroyed!", 3f);

		_gameStats.onPalletBroken(pallet);
		UpdatePointsText();
		
		DestroyPallet(pallet);
		

		//if wanted pallet was destroyed spawn a new one
		if(wantedWasDestroyed){
			if(_pallets.Count > 0){
				setNewWantedPallet(_pallets[0].GetComponent<Pallet>());
			} else {
				SpawnRandomPallet();
			}
		}


	}
	
	public GameObject SpawnRandomPallet(){
		string palletID = "P" + _idPool++;
		print("Game.SpawnRandomPallet() : " + palletID);
		showGameMessage("New pallet arrived", 3f);
		// Before any delivery the skill level passed is -1, so only markers with difficulty -1 or
		// less qualify; if none do, getRandomPos falls back to any marker. The exit always uses
		// the current skill level, for example markers up to difficulty 4 after 4 deliveries.
		if(_gameStats.palletsDelivered == 0){
			_lastSpawnPoint = getRandomPos(_lastSpawnPoint, _lastExit, -1);
		} else {
			_lastSpawnPoint = getRandomPos(_lastSpawnPoint, _lastExit, _gameStats.skillLevel);
		}
		_lastExit = getRandomPos(_lastSpawnPoint, _lastExit, _gameStats.skillLevel);

		int difficultyOfSpawnPoint = _lastSpawnPoint.GetComponent<PalletPos>().difficulty;
		int difficultyOfExit = _lastExit.GetComponent<PalletPos>().difficulty;
		GameObject spawnedPallet = SpawnPalletDo(palletID,  
		                                         getRandomPalletTypeID(difficultyOfSpawnPoint, difficultyOfExit),
		                                         _lastSpawnPoint.transform.position,
		                                         _lastSpawnPoint.transform.rotation,
		                                         _lastExit);
		Pallet palletComponent = spawnedPallet.GetComponent<Pallet>();
		
		setNewWantedPallet(palletComponent);
		return spawnedPallet;
	}
	
	/// <summary>
	/// palletType indexes PalletPrefabs directly, and getRandomPalletTypeID can return up to 8. The
	/// single shared exit marker moves to this pallet's exit, so it ends at the exit of the most
	/// recently spawned pallet.
	/// </summary>
	private GameObject SpawnPalletDo(string id, int palletType, Vector3 pos, Quaternion rotation, GameObject wantedExit){
		GameObject palletPrefab = PalletPrefabs[palletType];
		GameObject pallet = (GameObject)Instantiate(palletPrefab, pos, rotation);
		Pallet palletComponent = pallet.GetComponent<Pallet>();
		palletComponent.setID(id);
		palletComponent.setTypeID(palletType);
		

		palletExit.transform.position = wantedExit.transform.position;
		palletExit.transform.rotation = wantedExit.transform.rotation;
		palletExit.renderer.enabled = true;
		palletComponent.setWantedExit(wantedExit);

		_pallets.Add(pallet);
		return pallet;
	}
	

	//if both A and B difficulties are 5 or less try to give the harder pallet
	private int getRandomPalletTypeID(int difficultyA, int difficultyB){
		// Random.Range on ints excludes the maximum, so the harder set is 6 to 8 and the normal
		// set 0 to 5.
		if(difficultyA <= 5 &&
		   difficultyB <= 5 &&
		   _gameStats.palletsDelivered > 8){
			return UnityEngine.Random.Range(6,9);
		} else {
			return UnityEngine.Random.Range(0,6);
		}
	}
	/// <summary>
	/// Game and the forklift must point at the same wanted pallet.
	/// </summary>
	private void setNewWantedPallet(Pallet pallet){
		_wantedPallet = pallet.gameObject;
		forklift.GetComponent<ForkliftComponent>().setWantedPallet(pallet);
	}

	private GameObject getRandomPos(GameObject ignoreA, GameObject ignoreB, int skillLevel){
		List<GameObject> validExits = new List<GameObject>();
		foreach (GameObject pos in _palletPos) {
			// A marker qualifies when its difficulty is at most skillLevel and it is neither
			// excluded position.
			if(pos.GetComponent<PalletPos>().difficulty <= skillLevel){
				if(pos != ignoreA && pos != ignoreB){
					validExits.Add(pos);
				}
			}
		}
		
		print("Number of valid positions: " + validExits.Count + " total number of positions: " + _palletPos.Length + "  skill-level: " + _gameStats.skillLevel);
		if(validExits.Count > 0){
			int randomIndex = UnityEngine.Random.Range(0, validExits.Count);
			return validExits[randomIndex];
		} else {
			//something went wrong, get full-random
			int exitIndex = UnityEngine.Random.Range(0, _palletPos.Length);
			return _palletPos[exitIndex];
		}
	}
	
	/// <summary>
	/// Only the wanted pallet counts, and only while its collider's world bounds intersect the exit
	/// marker's bounds.
	/// </summary>
	void OnPalletExit (Pallet pallet) {
		print("OnPalletExit");
		// collider overlap
		bool overlaps = palletExit.transform.collider.bounds.Intersects(pallet.transform.collider.bounds);
		
		//are we the correct pallet ?
		if(pallet.gameObject == _wantedPallet && overlaps){
			_gameStats.palletsDelivered++;
			Persistent.getInstance().addGlobalPalletDelivered();
			GameObject panel = (GameObject)Instantiate(deliveredPanelPrefab);
			// Points are awarded before DestroyPallet because they read the pallet's age and
			// damage.
			_gameStats.AwardPoints(pallet, panel);
			UpdatePointsText();

			DestroyPallet(pallet);
			
			// Runs after the increment so the next spawn uses the new skill level.
			_gameStats.updateSkillLevel();

			// Clearing the wanted pallet stops the arrow and ignores repeat exit events during the
			// delay below.
			_wantedPallet = null;
			StartCoroutine(OnPalletExitDelayed());
		}
	}

	IEnumerator OnPalletExitDelayed(){
		yield return new WaitForSeconds(2.8f);
		SpawnRandomPallet();
		// Saving after the spawn stores the new pallet as the wanted one.
		saveLevelState();
	}
	
	public void DeleteAllPallets(){
		// Index 0 is read each pass because DestroyPallet removes that entry from the list.
		while(_pallets.Count > 0){
			DestroyPallet(_pallets[0].GetComponent<Pallet>());
		}
	}
	

	private void DestroyPallet(Pallet pallet){
		_pallets.Remove(pallet.gameObject);
		Destroy(pallet.gameObject);
	}
	
	public void openOptionsPanel(){
		// Only one options panel is created while the flag is set; the GUI camera stays off while
		// it is open.
		if(!_optionsOpen){
			GameObject panel = (GameObject)Instantiate(optionsPanelPrefab);
			panel.transform.position = new Vector3(0, 0, 100);
			panel.GetComponent<OptionsPanel>().setGame(this);
		}
		_optionsOpen = true;
		GameObject.Find("GUICamera").GetComponent<Camera>().enabled = false;
	}
	public void optionsPanelClosed(){
		_optionsOpen = false;
		// The GUI camera comes back only when controller input is not enabled.
		if(!Persistent.getInstance().isControllerEnabled()){
			GameObject.Find("GUICamera").GetComponent<Camera>().enabled = true;
		}
	}
}
