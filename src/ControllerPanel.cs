/*
 * Lets the player switch the external controller on or off from the options screen. A touch ending
 * on a button, or a left mouse release over one, is hit-tested against the two buttons. Either
 * choice does four things in order: it calls the InputHandler on the object named Game, saves
 * Persistent state, asks the OptionsPanel from setOptionsPanel to close its controller view, and
 * destroys this panel.
 */
using UnityEngine;
using AssemblyCSharp;
public class ControllerPanel : MonoBehaviour {
    public GUITexture enableBtn;
	public GUITexture disableBtn;

	private OptionsPanel _optionsPanel;

	// Use this for initialization
	void Start () {
	}
	public void setOptionsPanel(OptionsPanel panel)
    {
		_optionsPanel = panel;
	}
		
	// Update is called once per frame
	void Update () {
		if(Input.multiTouchEnabled)
        {
			handleTouch();
		}
        else
        {
			handleKeyboard();
		}
	}
    private void handleKeyboard()
    {
        if (Input.GetMouseButtonUp(0))
        {
            handleInputPoint(Input.mousePosition);
        }
    }
    private void handleTouch()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Vector2 touchPos = Input.GetTouch(i).position;
            if (Input.GetTouch(i).phase == TouchPhase.Ended)
            {
                handleInputPoint(touchPos);
            }
        }
    }
    private void handleInputPoint(Vector2 pos)
    {
        // Disable is tested first, so a point inside both button rectangles disables the
        // controller.
        if(disableBtn.HitTest(pos))
        {
            GameObject.Find("Game").GetComponent<InputHandler>().disableController();
            // The save comes after the InputHandler call, because enableController and
            // disableController store the controller flag in Persistent and this call writes it
            // out.
            Persistent.getInstance().save();
            _optionsPanel.closeController();
            Destroy(this.gameObject);
        }
        else if(enableBtn.HitTest(pos))
        {
            GameObject.Find("Game").GetComponent<InputHandler>().enableController();
            Persistent.getInstance().save();
            _optionsPanel.closeController();
            Destroy(this.gameObject);
        }
    }
}
