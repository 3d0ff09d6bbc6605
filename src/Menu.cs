/*
 * Turns a touch release, or else a left mouse press, into a choice among the menu buttons. Play
 * and sandbox record the mode in Persistent and load "game"; about opens a panel copy and ignores
 * input until onAboutClosed is called.
 */
using UnityEngine;
using AssemblyCSharp;

public class Menu : MonoBehaviour {
	public GUITexture playBtn, sandboxBtn, aboutBtn;
	public GameObject aboutPanelPrefab;

	private bool _aboutOpen;

	void Update () {
		if(_aboutOpen){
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
		if(playBtn.HitTest(pos)){
			startGame(false);
		} else if(sandboxBtn.HitTest(pos)){
			startGame(true);
		} else if(aboutBtn.HitTest(pos)){
			_aboutOpen = true;
			GameObject panel = (GameObject)Instantiate(aboutPanelPrefab);
			panel.GetComponent<AboutPanel>().setMenu(this);
		}
	}

	private void startGame(bool sandbox){
		Persistent.isSandboxGame = sandbox;
		Handheld.StartActivityIndicator();
		Application.LoadLevel("game");
	}

	public void onAboutClosed(){
		_aboutOpen = false;
	}
}
