/*
 * On-screen 3D joystick on the right half of the screen, driven by touch or, without multitouch,
 * the left mouse button. A press that hits the model's collider captures that finger. While it is
 * held, vertical drag from the press point is clamped to ±MaxMovement, tilts the model and is
 * reported by getValue in -1 to 1. Releasing frees the capture and lets the tilt decay back.
 */
using UnityEngine;

public class Joystick3D : MonoBehaviour {

    public Transform JoystickModel;
    public Transform JoystickModelParent;

    public Camera GUICamera;

    private bool _useTouch;

    private Vector3 _middleScreenPos;
    private Vector3 _inputStartPos;

    private float _posValue;
    public float RotationMultip = 1;
    public float MaxMovement = 0.1f;
    
    /// <summary>
    /// -1 means no finger or mouse button is captured.
    /// </summary>
    private int _inputID = -1;
    
	// Use this for initialization
	void Start () {
        _useTouch = Input.multiTouchEnabled;

        float desiredSize = 1.0f;

        if (Helper.isLargeScreen())
        {
            desiredSize = 0.7f;

            // Moves the model 0.1 toward y = 0 from whichever side its parent sits on.
            float multip = (JoystickModelParent.position.y > 0) ? -1 : 1;

            JoystickModel.position += new Vector3(0, 0.1f * multip, 0);
        }


        float desiredScale = 1f;
        JoystickModel.localScale = new Vector3(desiredScale * desiredSize, desiredScale * desiredSize, desiredScale * desiredSize);
        MaxMovement *= desiredSize;
        // Shrinking MaxMovement while growing RotationMultip keeps the full-deflection tilt: 0.1 *
        // 1 becomes 0.07 * 1.43 ≈ 0.1.
        RotationMultip /= desiredSize;

        float screenRatio = (float)Screen.width / Screen.height;

        Vector3 initialPos = JoystickModelParent.transform.localPosition;
        // X follows the aspect ratio, e.g. 16:9 gives 1.778 * 0.798 ≈ 1.419.
        initialPos.x = screenRatio * 0.798f;
        JoystickModelParent.transform.localPosition = initialPos;

        // Stored as 0-1 screen fractions to match the normalized input math.
        _middleScreenPos = GUICamera.WorldToScreenPoint(JoystickModelParent.transform.position);
        _middleScreenPos.x /= Screen.width;
        _middleScreenPos.y /= Screen.height;
	}

    private float getScreenSize()
    {
        float screenSize = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
        // Gives a rough diagonal in inches; the +1 keeps the division finite when Screen.dpi
        // reports 0.
        screenSize /= (Screen.dpi + 1);

        return screenSize;
    }
	
	// Update is called once per frame
	void Update () {
        /**
         *  TOUCH. Supports both touch and mouse handling, touch on mobile devices and
         *  mouse for the relaxed gamers on the desktop. :)
         * */
        #region HANDLE INPUT

        if (_useTouch)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);

                // Without a capture every touch is tested, and the first to begin on the model
                // claims it; after that only the captured finger is handled.
                if (_inputID == -1 || touch.fingerId == _inputID)
                {
                    handleInputPoint(touch.position, (touch.phase == TouchPhase.Began), touch.fingerId);
                }

                if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && touch.fingerId == _inputID)
                {
                    _inputID = -1;
                }
            }
        }
        else // Emulating touch
        {
            if (Input.GetMouseButton(0))
            {
                handleInputPoint(Input.mousePosition, Input.GetMouseButtonDown(0), 0);
            }
            else
            {
                _inputID = -1;
            }
        }

        if (_inputID == -1)
        {
            // Shrinks the tilt by 10% per frame so the model swings back; getValue already returns
            // 0.
            _posValue *= 0.9f;
            _inputStartPos = Vector3.zero;
        }

        #endregion

        updateModel();

	}

    private void updateModel()
    {
        Vector3 euler = JoystickModel.transform.localRotation.eulerAngles;
        euler.x = _posValue * RotationMultip;

        JoystickModel.transform.localRotation = Quaternion.Euler(euler);
    }

    public float getValue()
    {
        if (_inputID != -1)
        {
            return _posValue / MaxMovement;
        }

        return 0f;
    }

    private void handleInputPoint(Vector2 pos, bool isDown, int id)
    {
        // Points on the left half are ignored, including a captured finger's.
        if (pos.x / Screen.width < 0.5f) return;

        Ray ray = GUICamera.ScreenPointToRay(pos);
        RaycastHit hit;

        if (isDown && JoystickModel.collider.Raycast(ray, out hit, 100f))
        {
            _inputStartPos = new Vector3();
            _inputStartPos.x = pos.x / Screen.width - _middleScreenPos.x;
            _inputStartPos.y = pos.y / Screen.height - _middleScreenPos.y;
            _inputID = id;
        }

        if (_inputID != -1)
        {
            // The result is the drag distance from the press point: middle 0.3 and a press at 0.35
            // store 0.05; dragging to 0.42 gives 0.42 - 0.05 - 0.3 = 0.07, so getValue returns 0.7
            // with MaxMovement 0.1.
            float curY = pos.y / Screen.height - _inputStartPos.y;

            float y = curY - _middleScreenPos.y;
            y = Mathf.Clamp(y, -MaxMovement, MaxMovement);

            _posValue = y;
        }
    }


}
