/*
 * Places an on-screen steering wheel model, offset from its parent by the screen's aspect ratio
 * and sized by screen class, and records the screen rectangle it covers. Update turns touches
 * inside that rectangle into a wheel angle by tracking how each touch's angle around the wheel
 * changes. The angle is clamped to half a turn either way and, on touch devices, eases back toward
 * zero while untouched. getRotation exposes the angle as a steering value from -1 to 1.
 */
using System;
using UnityEngine;

public class ControlWheel : MonoBehaviour {

    public Transform steeringWheelModel;
    public Texture2D aTexture;
    public Camera GUICamera;

    private Rect _wheelRect;
    private Rect _debugRect;
    /// <summary>
    /// Wheel angle in radians, kept between -PI and PI by Update.
    /// </summary>
    private float _rotation;
    private float _lastAngle;
    private bool _hasTouch;
    
    /// <summary>
    /// Touches nearer the centre than half this, 52.5 pixels, do not turn the wheel.
    /// </summary>
    private float _wheelRadius = 105;

    // Use this for initialization
    void Start () {
        _hasTouch = Input.multiTouchEnabled;
        
        float scale = 1;
        float spaceY = 1;

        if (Helper.isLargeScreen())
        {
            spaceY = 1.14f;
            scale = 0.7f;
        }

        var t = steeringWheelModel.parent.transform.localPosition;
        float screenRatio = (float)Screen.width / Screen.height;
        print(Screen.width + "/" + Screen.height);
        print(screenRatio);
        // For a 16:9 screen the ratio is about 1.78, giving x = -0.87 and y = -0.23; a large screen pushes
        // these out by 1.14 and shrinks the wheel to 0.7.
        t.x = -screenRatio * 0.49f * spaceY;
        t.y = -screenRatio * 0.13f * spaceY;
        steeringWheelModel.parent.transform.localPosition = t;
        steeringWheelModel.parent.transform.localScale = new Vector3(scale, scale, scale);


        Vector3 wheelPos = GUICamera.WorldToScreenPoint (steeringWheelModel.position);
        print("wheelPos" + wheelPos);
        // The rectangle is a square centred on the wheel's projected position, in screen
        // coordinates with the origin at the bottom left, matching Touch.position.
        float wheelScreenPixelSize = (Helper.getScreenSizePixels() / 3.7f) * scale;
        _wheelRect = new Rect ();
        _wheelRect.x = wheelPos.x - wheelScreenPixelSize / 2;
        _wheelRect.y = wheelPos.y - wheelScreenPixelSize / 2;
        _wheelRect.width = wheelScreenPixelSize;
        _wheelRect.height = wheelScreenPixelSize;

        print (_wheelRect);
        _debugRect = new Rect ();
        _debugRect.x = wheelPos.x - wheelScreenPixelSize / 2;
        // Same square with y flipped to the top-left origin used by GUI drawing.
        _debugRect.y = Screen.height - wheelPos.y - wheelScreenPixelSize / 2;
        _debugRect.width = wheelScreenPixelSize;
        _debugRect.height = wheelScreenPixelSize;

        if (!_hasTouch) {
            // Without multi-touch the wheel starts at a random angle of up to 3 radians either
            // way; Update changes it only through touches in the rectangle.
            _rotation = UnityEngine.Random.Range(-3f, 3f);
            updateWheelKnob();
        }
    }

    public Rect getWheelRect(){
        return _wheelRect;
    }

    public float getRotation() {
        // Negated so a counter-clockwise turn gives a negative value: _rotation = PI/2 returns
        // -0.5.
        return -Mathf.Clamp(_rotation / Mathf.PI, -1f, 1f);
    }

    void Update () {
        bool hadTouch = false;
        for (int i = 0; i < Input.touchCount; i++) {
            Touch t = Input.GetTouch(i);

            if (_wheelRect.Contains(t.position)) {
                hadTouch = true;
                // Treats this object's position as a fraction of the screen to get the touch
                // position relative to the wheel centre in pixels.
                Vector2 localTouch = new Vector2(t.position.x - transform.position.x * Screen.width, t.position.y - transform.position.y * Screen.height);
                float newAngle = Mathf.Atan2(localTouch.y, localTouch.x);
                if (t.phase == TouchPhase.Began) {}
                else if (t.phase == TouchPhase.Moved) {
                    if (localTouch.magnitude > _wheelRadius / 2) {
                        float angleDif = newAngle - _lastAngle;
                        // Wraps the change across the -PI/PI seam: going from -3.0 to 3.0 is 6.0,
                        // which becomes 6.0 - 2PI, about -0.28.
                        if (angleDif > Mathf.PI) angleDif -= Mathf.PI * 2;
                        else if (angleDif < -Mathf.PI) angleDif = Mathf.PI * 2 + angleDif;
                        // Limits a single touch to half a radian per frame so one jump cannot spin
                        // the wheel far.
                        angleDif = Mathf.Clamp(angleDif, -0.5f, 0.5f);
                        _rotation += angleDif;
                    }
                }
                else if (t.phase == TouchPhase.Ended) {}
                
                // Updated in every phase, so the first Moved step measures from where the touch
                // began.
                _lastAngle = newAngle;
                if (_rotation > Mathf.PI) {
                    _rotation = Mathf.PI;
                } else if (_rotation < -Mathf.PI) {
                    _rotation = -Mathf.PI;
                }
                updateWheelKnob();
            }
        }

        if (!hadTouch && _hasTouch) {
            // Eases back 5% per frame, so after 60 untouched frames about 5% of the angle remains.
            _rotation *= 0.95f;
            updateWheelKnob();
        }
    }

    private void updateWheelKnob () {
        steeringWheelModel.localRotation = Quaternion.Euler(new Vector3(0, 0, _rotation * Mathf.Rad2Deg));
    }
}
