/*
 * Shows the about screen: the background fades in, then the back button a second later. A tap
 * ending on the back button, or a left click on it, tells the Menu given to setMenu and destroys
 * this panel's game object.
 */
using UnityEngine;
public class AboutPanel : MonoBehaviour {
private Menu _menu;
public GUITexture backBtn;
public GUITexture aboutBg;
void Start()
	{
	iTween.FadeFrom(aboutBg.gameObject, iTween.Hash("alpha", 0f, "time", 1, "delay", 0.1f ));
	iTween.FadeFrom(backBtn.gameObject, iTween.Hash("alpha", 0f, "time", 1, "delay", 1f ));
	}
/// <summary>
/// Must be called before the back button is pressed, because both input handlers call
/// _menu.onAboutClosed.
/// </summary>
public void setMenu(Menu menu)
	{
	_menu = menu;
	}
void Update()
	{
	
	if(Input.multiTouchEnabled)
		{
		handleTouch();
		}
	else
		{
		handleMouse();
		}
	}
void handleTouch()
	{
	for (int i = 0; i<Input.touchCount; i++)
		{
		Vector2 touchPos = Input.GetTouch(i).position;
		if (Input.GetTouch(i).phase == TouchPhase.Ended)
			{
			if (backBtn.HitTest(touchPos))
				{
				_menu.onAboutClosed();
				Destroy(this.gameObject);
				}
			
			}
		}
	}
void handleMouse()
	{
	if (Input.GetMouseButtonDown(0))
		{
		Vector3 clickPos = Input.mousePosition;
		if (backBtn.HitTest(clickPos))
			{
			_menu.onAboutClosed();
			Destroy(this.gameObject);
			}
		}
	}
}
