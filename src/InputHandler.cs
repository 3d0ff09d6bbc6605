/*
 * Turns player input into forklift, fork and camera commands each frame. Start chooses touch or
 * keyboard-and-mouse, depending on whether multitouch is enabled. enableController adds a
 * MogaInput component and sets _useMoga. From then on, Update polls until MogaInput reports state
 * 1, calls setupMoga once to register the named axes and buttons, and afterwards applies gamepad
 * input after the touch or keyboard pass. Because the gamepad pass runs last in the frame, its
 * throttle, steer, fork and brake values replace the ones set just before it.
 */
using UnityEngine;
using System.Collections.Generic;
using AssemblyCSharp;
public class InputHandler : MonoBehaviour
{
    public ForkliftComponent forklift;
    public ForkComponent fork;
    public SimpleFollower camFollower;
    public Joystick3D throttleJoystick;
    public Joystick3D forkJoystick;
    public ControlWheel controlWheel;
    public Game gameController;
    public GUITexture camLeftBtn;
    public GUITexture camRightBtn;
    public GUITexture brakeBtn;
    public GUITexture optionsBtn;
    public ControlWheel steeringWheel;
    /// <summary>
    /// Fixed in Start; Update branches on this instead of querying Input each frame.
    /// </summary>
    private bool _touchDevice;
    /// <summary>
    /// Set by setupMoga and cleared only by disableController, so registration runs once per
    /// enable.
    /// </summary>
    private bool _mogaDeviceAvail;
    private bool _useMoga;
    /// <summary>
    /// Maps each fingerId to the point where that finger first touched. The entry is removed when
    /// the touch ends. The brake, options and swipe checks compare this start point with the
    /// current one.
    /// </summary>
    private Dictionary<int,Vector2> _touchBeganAtMap = new Dictionary<int,Vector2>();
    private GUIText _controllerText;
	
	void Start()
	{
        if (Input.multiTouchEnabled)
        {
            // Touch steering is faster; setupMoga later sets the speed to 1 once a gamepad is
            // ready.
            forklift.steerSpeed = 4f;
        }
        if (Helper.isLargeScreen())
        {
        }
        _touchDevice = Input.multiTouchEnabled;
        // Restores the saved controller choice, so the waiting text appears as soon as the scene
        // starts.
        if(Persistent.getInstance().isControllerEnabled())
        {
            enableController();
        }
        if (GlobalGameObject.useHeyZap)
        {
            // GUITexture transforms are in viewport units, so 0.08 moves these buttons down by 8%
            // of the screen height.
            camLeftBtn.transform.Translate(0, -0.08f, 0);
            camRightBtn.transform.Translate(0, -0.08f, 0);
        }
	}

    public void enableController()
    {
        // The guard stops repeated calls from adding a second MogaInput.
        if (gameObject.GetComponent<MogaInput>() == null)
        {
            gameObject.AddComponent<MogaInput>();
        }
        // disableController turns this camera back on.
        GameObject.Find("GUICamera").GetComponent<Camera>().enabled = false;
        Persistent.getInstance().setControllerEnabled(true);
        _useMoga = true;

        // The text is created only once, centred at viewport (0.5, 0.5). Update destroys it when
        // the gamepad is set up, and disableController destroys it when the controller is turned
        // off.
        if(_controllerText == null)
        {
            GameObject textObj = new GameObject("GUIText");
            textObj.transform.position = new Vector3(0.5f, 0.5f, 5);
            _controllerText = textObj.AddComponent<GUIText>();
            _controllerText.alignment = TextAlignment.Center;
            _controllerText.anchor = TextAnchor.MiddleCenter;
            _controllerText.fontSize = 40;
            _controllerText.text = "Waiting for Controller...";
        }
    }
    public void disableController()
    {
        if (gameObject.GetComponent<MogaInput>() != null)
        {
            Destroy(gameObject.GetComponent<MogaInput>());
        }
        GameObject.Find("GUICamera").GetComponent<Camera>().enabled = true;
        Persistent.getInstance().setControllerEnabled(false);
        // Clearing this makes a later enableController run setupMoga again once the controller
        // reports state 1.
        _mogaDeviceAvail = false;
        _useMoga = false;
        if (_controllerText != null)
        {
            Destroy(_controllerText.gameObject);
        }
        _controllerText = null;
    }

    private void brakeForklift(bool brake)
    {
        forklift.setBrakeInput(brake);
    }
    private void resetForklift()
    {
        forklift.resetForklift();
    }

	void Update()
	{

        if(_touchDevice)
        {
            handleTouch();
        }
        else
        {
            handleKeyboard();
        }
        // After the first gamepad frame _controllerText is null, so the destroy happens only once.
        if(_mogaDeviceAvail)
        {
            if(_controllerText != null)
            {
                Destroy(_controllerText.gameObject);
            }
            _controllerText = null;
            handleMOGA();
        }
        else if(_useMoga && MogaInput.GetControllerState() == 1)
        {
            setupMoga();
        }
	}
    private void setupMoga()
    {
        _mogaDeviceAvail = true;
        // These names are the ones handleMOGA reads. The version check adds either the R2/L2 axes
        // and the extra brake and camera buttons (version 1) or the throttleUp/throttleDown
        // buttons (version 0), so which names exist depends on the version.
        MogaInput.RegisterInputAxis("Horizontal", 0);
        MogaInput.RegisterInputAxis("Vertical", 1);
		MogaInput.RegisterInputAxis("LookHorizontal", 11);
		MogaInput.RegisterInputAxis("LookVertical", 14);
		
		MogaInput.RegisterInputButton("camR1", 97);
		MogaInput.RegisterInputButton("camL1", 99);
		MogaInput.RegisterInputButton("brake0", 96);

        if (MogaInput.GetControllerSupportedVersion() == 1)
        {
            MogaInput.RegisterInputButton("brake1", 102);
            MogaInput.RegisterInputButton("brake2", 103);

            MogaInput.RegisterInputAxis("L2", 17);
            MogaInput.RegisterInputAxis("R2", 18);

            MogaInput.RegisterInputButton("camR", 22);
            MogaInput.RegisterInputButton("camL", 21);
        }
        else if (MogaInput.GetControllerSupportedVersion() == 0)
        {
            MogaInput.RegisterInputButton("throttleDown", 102);
            MogaInput.RegisterInputButton("throttleUp", 103);
        }
        // Replaces the touch value of 4 set in Start.
        forklift.steerSpeed = 1f;
    }
    private void handleMOGA()
    {
        // Get input from the Gamepad
        float throttle = MogaInput.GetAxis("R2") - MogaInput.GetAxis("L2");

        forklift.setThrottleInput(throttle);

        // While held, a throttle button overrides the axis value with full forward or full
        // reverse; throttleUp wins if both are held.
        if(MogaInput.GetButton("throttleUp"))
        {
            forklift.setThrottleInput(1f);
        }
        else if(MogaInput.GetButton("throttleDown"))
        {
            forklift.setThrottleInput(-1f);
        }

        forklift.setSteerInput(MogaInput.GetAxis("Horizontal"));
        fork.setForkMoveDirection(-MogaInput.GetAxis("LookVertical"));

        brakeForklift(MogaInput.GetButton("brake0") || MogaInput.GetButton("brake1") || MogaInput.GetButton("brake2"));

        // Right gives -π/2 and left gives +π/2. Because of the else-if, only one rotation happens
        // per frame.
        if (MogaInput.GetButtonDown("camR") || MogaInput.GetButtonDown("camR1"))
        {
            camFollower.rotate(-Mathf.PI / 2f);
        }
        else if (MogaInput.GetButtonDown("camL") || MogaInput.GetButtonDown("camL1"))
        {
            camFollower.rotate(Mathf.PI / 2f);
        }
    }

    void handleTouch()
    {
        // The joysticks and the wheel are read every frame, even when there are no touches.
        forklift.setThrottleInput(throttleJoystick.getValue());
        forklift.setSteerInput(controlWheel.getRotation());
        fork.setForkMoveDirection(forkJoystick.getValue());
        // Brake is true only while some finger both started on the brake button and is still on
        // it. Sliding off releases the brake, and with no such finger the brake is released after
        // the loop.
        bool brake = false;
        for(int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Vector2 touchPos = Input.GetTouch(i).position;
            if(touch.phase == TouchPhase.Began)
            {
                // The camera buttons act on touch-down, whereas the options button needs the touch
                // to start and end on it.
                if(camLeftBtn.HitTest(touchPos))
                {
                    camFollower.rotate(Mathf.PI / 2f);
                }
                else if(camRightBtn.HitTest(touchPos))
                {
                    camFollower.rotate(-Mathf.PI / 2f);
                }
                _touchBeganAtMap[touch.fingerId] = touchPos;
            }
            // A finger already down when the handler started has no Began: it counts from here.
            if(!_touchBeganAtMap.ContainsKey(touch.fingerId))
            {
                _touchBeganAtMap[touch.fingerId] = touchPos;
            }
            Vector2 touchBeganAt = _touchBeganAtMap[touch.fingerId];
            if (brakeBtn.HitTest(touchBeganAt) && brakeBtn.HitTest(touchPos))
            {
                brake = true;
            }
            // Removing the entry on release means a reused fingerId starts with a fresh start
            // point.
            if(touch.phase == TouchPhase.Ended)
            {
                if(optionsBtn.HitTest(touchPos) && optionsBtn.HitTest(touchBeganAt))
                {
                    gameController.openOptionsPanel();
                }
                // Every ended touch is offered as a swipe, including touches on buttons.
                handleSwipe(touchPos, touchBeganAt);
                _touchBeganAtMap.Remove(touch.fingerId);
            }
        }
        brakeForklift(brake);

    }
    private void handleSwipe(Vector2 touch, Vector2 touchBeganAt)
    {
        // Touches that start on the steering wheel count as steering, not swipes.
        if (steeringWheel.getWheelRect().Contains(touchBeganAt))
        {
            return;
        }
        Vector2 viewOrigin = new Vector2(Screen.width / 2, Screen.height / 2);

        // Only touches starting in the middle half of the screen count. On a 1920x1080 screen the
        // origin is (960, 540), so the start must be within 480 px horizontally and 270 px
        // vertically of it.
        if (Mathf.Abs(touchBeganAt.x - viewOrigin.x) < viewOrigin.x / 2f &&
            Mathf.Abs(touchBeganAt.y - viewOrigin.y) < viewOrigin.y / 2f)
        {
            // Lengths are in inches through Screen.dpi. At 320 dpi, a move of 160 px right and 40
            // px up gives 0.5 and 0.125. That is over 0.3 and mostly horizontal, so the camera
            // rotates +π/2.
            float xLength = Mathf.Abs(touch.x - touchBeganAt.x) / Screen.dpi;
            float yLength = Mathf.Abs(touch.y - touchBeganAt.y) / Screen.dpi;

            float xDiff = (touch.x - touchBeganAt.x);
            float swipeMin = 0.3f;
            if (xLength > swipeMin && xLength > yLength)
            {
                if (xDiff > 0)
                {
                    camFollower.rotate(Mathf.PI / 2f);
                }
                else
                {
                    camFollower.rotate(-Mathf.PI / 2f);
                }
            }
        }
    }

    void handleKeyboard()
    {
        forklift.setThrottleInput(Input.GetAxis("Vertical"));
        forklift.setSteerInput(Input.GetAxis("Horizontal"));

        // K gives fork direction 1 and M gives -1, with K winning if both are held. With neither
        // key held the direction is 0, so fork movement stops on release.
        if(Input.GetKey(KeyCode.K))
        {
            fork.setForkMoveDirection(1f);
        }
        else if(Input.GetKey(KeyCode.M))
        {
            fork.setForkMoveDirection(-1f);
        }
        else
        {
            fork.setForkMoveDirection(0);
        }

        // E and Q are separate ifs, so pressing both in one frame applies both rotations.
        if(Input.GetKeyDown(KeyCode.E))
        {
            camFollower.rotate(-Mathf.PI / 2f);
        }
        if(Input.GetKeyDown(KeyCode.Q))
        {
            camFollower.rotate(Mathf.PI / 2f);
        }

        brakeForklift(Input.GetKey(KeyCode.Space));
        if(Input.GetKeyDown(KeyCode.R))
        {
            resetForklift();
        }

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        // G, H and J spawn a random pallet through the Game found by tag. H then moves it to its
        // wanted exit, and J to the fork's position and rotation.
        if(Input.GetKeyDown(KeyCode.G))
        {
            GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().SpawnRandomPallet();
        }
        if(Input.GetKeyDown(KeyCode.H))
        {
            GameObject pallet = GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().SpawnRandomPallet();
            pallet.transform.position = pallet.GetComponent<Pallet>().getWantedExit().transform.position;
        }
        if(Input.GetKeyDown(KeyCode.J))
        {
            GameObject pallet = GameObject.FindGameObjectWithTag("GameController").GetComponent<Game>().SpawnRandomPallet();
            pallet.transform.position = fork.transform.position;
            pallet.transform.rotation = fork.transform.rotation;
        }
        // In this mode the mouse only reaches the options button.
        if(Input.GetMouseButtonDown(0))
        {
            Vector3 clickPos = Input.mousePosition;
            if(optionsBtn.HitTest(clickPos))
            {
                gameController.openOptionsPanel();
            }
        }
    }
}
