/*
 * Handles taps on the in-game options panel; setGame must be called before any tap. Mute toggles
 * are saved at once, and the controller panel blocks input here until closeController. The menu
 * button saves the level state and then loads "menu".
 */
using UnityEngine;
using AssemblyCSharp;

public class OptionsPanel : MonoBehaviour {
	public GUITexture closeBtn, musicBtn, soundBtn, controllerBtn, clearPalletsBtn, menuBtn;
	public GameObject controllerPanelPrefab;

	private Game _game;
	private bool _controllerOpen;

	public void setGame(Game game){
		_game = game;
	}

	public void closeController(){
		_controllerOpen = false;
	}

	void Update () {
		if(_controllerOpen){
			return;
		}
		if(Input.multiTouchEnabled){
			for(int i = 0; i < Input.touchCount; i++){
				if(Input.GetTouch(i).phase == TouchPhase.Ended){
					handleInputPoint(Input.GetTouch(i).position);
				}
			}
		} else if(Input.GetMouseButtonDown(0)){
			handleInputPoint(Input.mousePosition);
		}
	}

	private void handleInputPoint(Vector2 pos){
		Persistent persistent = Persistent.getInstance();
		if(closeBtn.HitTest(pos)){
			_game.optionsPanelClosed();
			// The game is told that the panel has closed before the panel destroys itself.
			Destroy(gameObject);
		} else if(musicBtn.HitTest(pos)){
			persistent.setMusicMuted(!persistent.getMusicMuted());
			persistent.save();
		} else if(soundBtn.HitTest(pos)){
			persistent.setSfxMuted(!persistent.getSfxMuted());
			persistent.save();
		} else if(controllerBtn.HitTest(pos)){
			_controllerOpen = true;
			GameObject panel = (GameObject)Instantiate(controllerPanelPrefab);
			panel.GetComponent<ControllerPanel>().setOptionsPanel(this);
		} else if(clearPalletsBtn.HitTest(pos)){
			_game.DeleteAllPallets();
			// Outside a sandbox game a wanted pallet must remain.
			if(!Persistent.isSandboxGame){
				_game.SpawnRandomPallet();
			}
		} else if(menuBtn.HitTest(pos)){
			_game.saveLevelState();
			Application.LoadLevel("menu");
		}
	}
}
