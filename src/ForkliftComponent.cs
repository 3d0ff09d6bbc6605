/*
 * Drives the forklift from throttle, steering and brake inputs set by outside code each frame.
 * Update turns the smoothed throttle into a damped engine value, divides it by a wheel-speed term
 * to get motor torque for all four wheels, picks brake torque from the inputs and eases the
 * steering wheels toward the target angle. Wheel speed then feeds the steering animation, engine
 * sound and camera height. It also resets the vehicle after four seconds tipped over, plays a
 * rate-limited collision sound, lays skidmarks per wheel and follows the global sfx mute.
 */
using UnityEngine;
using AssemblyCSharp;

public class ForkliftComponent : MonoBehaviour {
    
    public WheelCollider SteerLeftWheel;
    public WheelCollider SteerRightWheel;
    public WheelCollider NonSteerLeftWheel;
    public WheelCollider NonSteerRightWheel;

    public ForkComponent fork;

    public Transform ShadowProjector;
    public Transform ResetPos;

    public bool InvertSteering;

    private float _engineRPM; // Ignores gears - RPM * motorTorque.

    private float _wheelRPM; // Gathered from the generated torque of the engine (_engineRPM).

    // Tweaks.
    public float motorTorque = 25.0f;
    public float maxMotorSpeed = 40.0f;
    public float motorDampning = 0.8f;

    public float breakTorque = 50;
    public float maxBreakTorque = 100;
    public float rollBreakTorque = 10;

    public float maxWheelRPM = 250;
    public float wheelRPMTorqueDampMult = 0.01f;

    public float maxSteerAngle = 60;
    public float steerSpeed = 1;

    public float skidmarkThreshold = 0.5f;

    public AudioSource engineAudio;
    public AudioSource collisionAudio;

    public GUIText debugText;

    public Skidmarks skidmarks;

    /// <summary>
    /// One strip id per wheel, in the order NonSteerLeft, NonSteerRight, SteerLeft, SteerRight; -1
    /// means the next mark starts a new strip.
    /// </summary>
    private int[] _skidmarkIDs = new int[4];


    // Input.
    private float _throttleInput;
    private float _steerInput;

    private bool _brakeInput;

    // Animations
    private AnimationState _animState;

    private float _timeSinceLastSkidmark;

    private float _lastCollisionSoundAt;

    private float stuckTime;


    public void setThrottleInput(float throttle)
    {
        // Squaring while keeping the sign softens small inputs: 0.5 becomes 0.25. The lerp then
        // smooths by 10 * deltaTime per call, so the method is meant to run once per frame.
        throttle *= Mathf.Abs(throttle);
        throttle = Mathf.Clamp(throttle, -1, 1);

        _throttleInput = Mathf.Lerp(_throttleInput, throttle, 10.0f * Time.deltaTime);
    }

    public void setSteerInput(float steer)
    {
        _steerInput = steer;
    }

    public void setBrakeInput(bool brake)
    {
        _brakeInput = brake;
    }

    // Use this for initialization
    void Start () 
    {

        _skidmarkIDs[0] = -1;
        _skidmarkIDs[1] = -1;
        _skidmarkIDs[2] = -1;
        _skidmarkIDs[3] = -1;

        rigidbody.centerOfMass += new Vector3(0, -0.7f, 0); // -0.7f Lowers the centerOfMass near the ground.

        // Initialize animations.
        foreach (AnimationState state in animation) 
        {
            _animState = state;
            _animState.speed = 0;
        }

        onSfxMute(Persistent.getInstance().getSfxMuted());
    }

    private void onSfxMute(bool muted)
    {
        if (muted)
        {
            engineAudio.Stop();
        }
        else
        {
            engineAudio.Play();
        }
    }
    
    private void OnEnable()
    {
        Messenger2<bool>.AddListener(Persistent.SFX_MUTE, new Callback<bool>(onSfxMute));
    }

    private void OnDisable()
    {
        Messenger2<bool>.RemoveListener(Persistent.SFX_MUTE, new Callback<bool>(onSfxMute));
    }


    private void OnCollisionEnter(Collision collision)
    {
        bool hitSelf = false;

        // See if we hit our own geometry.
        foreach (ContactPoint contact in collision.contacts)
        {
            // Contacts on this body's own "wheel_collider" geometry mark the hit as self-contact,
            // which stays silent.
            if (contact.thisCollider.gameObject.tag == "wheel_collider")
            {
                hitSelf = true;
                break;
            }
        }

        // On Android, the hit.point.y <= 0.05f doesn't always yield the correct
        // result, therefore I'm trying to check if we're hitting ourselves.
        if (collision.relativeVelocity.magnitude > 2.0f && 
            !hitSelf && 
            !Persistent.getInstance().getSfxMuted() && 
            Time.time - _lastCollisionSoundAt > 1.0f)
        {
            collisionAudio.Play();

            _lastCollisionSoundAt = Time.time;
        }
    }

    private void OnCollisionExit(Collision collisionInfo)
    {
    }

    public void resetForklift( )
    {
        Rigidbody rbd = GetComponent<Rigidbody>();
        rbd.MovePosition(ResetPos.position);
        // (0, 1, 0, 0) is a 180 degree turn about the y axis.
        rbd.MoveRotation(new Quaternion(0, 1, 0, 0));
        rbd.angularVelocity = new Vector3();
        rbd.velocity = new Vector3();

    }

    // Update is called once per frame
    void Update()
    {
        /**
         *  Reset forklift if we get stuck.
         * */
        if (transform.up.y < 0.5f) // If this is small, we are upset.
        {
            stuckTime += Time.deltaTime;
        }
        else if (transform.up.y > 0.5f)
        {
            stuckTime = 0;
        }

        if (stuckTime > 4)
        {
            resetForklift();
            stuckTime = 0;
        }
        // Done.

        // The shadow should follow the forklift.
        ShadowProjector.position = transform.position + new Vector3(1.25f, 5.0f, -1.25f);

        ShadowProjector.LookAt(transform, transform.forward);

        // Wheel/engine RPM stuff
        _wheelRPM = ((SteerLeftWheel.rpm + SteerRightWheel.rpm) / 2.0f) * 1f;

        // Engine RPM is calculated based on the desired throttle input. This differs from
        // WheelRPM which is calculated based on the Wheel's RPM.
        float torque = motorTorque * _throttleInput;
        // Example with full throttle, motorTorque 25 and deltaTime 0.02: each frame adds 15, the
        // clamp caps it at 40 and damping by 0.8 leaves 32, so the value settles at 32; the step,
        // and thus the result, depends on frame time.
        _engineRPM += torque * Time.deltaTime * 30;

        // Braking zeroes the engine value and applies full brake torque; near-zero throttle
        // applies the normal brake, otherwise a light roll brake, halved on the non-steering
        // wheels.
        if (_brakeInput)
        {
            _engineRPM = 0;

            SteerLeftWheel.brakeTorque = maxBreakTorque;
            SteerRightWheel.brakeTorque = maxBreakTorque;
            NonSteerLeftWheel.brakeTorque = maxBreakTorque;
            NonSteerRightWheel.brakeTorque = maxBreakTorque;
        }
        else if (Mathf.Abs(_throttleInput) < 0.1f)
        {
            SteerLeftWheel.brakeTorque = breakTorque;
            SteerRightWheel.brakeTorque = breakTorque;
            NonSteerLeftWheel.brakeTorque = breakTorque;
            NonSteerRightWheel.brakeTorque = breakTorque;
        }
        else
        {
            // Roll-breaking while throttle is applied.
            SteerLeftWheel.brakeTorque = rollBreakTorque;
            SteerRightWheel.brakeTorque = rollBreakTorque;
            NonSteerLeftWheel.brakeTorque = rollBreakTorque / 2;
            NonSteerRightWheel.brakeTorque = rollBreakTorque / 2;
        }

        if (_engineRPM > maxMotorSpeed)
        {
            _engineRPM = maxMotorSpeed;
        }
        else if (_engineRPM < -maxMotorSpeed)
        {
            _engineRPM = -maxMotorSpeed;
        }

        _engineRPM *= motorDampning;

        // Torque falls as the wheels speed up: with engine value 32, 0 wheel RPM gives 32 / 1.45 ≈
        // 22 and 250 RPM gives 32 / 3.95 ≈ 8.1.
        float calcMotorTorque = (_engineRPM) / (Mathf.Abs(_wheelRPM) * wheelRPMTorqueDampMult + 1.45f);

        SteerLeftWheel.motorTorque = calcMotorTorque;
        SteerRightWheel.motorTorque = calcMotorTorque;
        NonSteerRightWheel.motorTorque = calcMotorTorque;
        NonSteerLeftWheel.motorTorque = calcMotorTorque;

        float steerAngle = maxSteerAngle * _steerInput;

        if (InvertSteering)
        {
            steerAngle *= -1;
        }

        // Each wheel closes steerSpeed * deltaTime of the remaining gap to the target angle per
        // frame.
        SteerLeftWheel.steerAngle += ((steerAngle - SteerLeftWheel.steerAngle) * steerSpeed) * Time.deltaTime;
        SteerRightWheel.steerAngle += ((steerAngle - SteerRightWheel.steerAngle) * steerSpeed) * Time.deltaTime;


        // Animation states.
        _animState.normalizedTime = 0.5f - SteerLeftWheel.steerAngle / maxSteerAngle * 0.5f;

        if (debugText)
            debugText.text = "_wheelRPM: " + _wheelRPM + ", Throttle: " + _throttleInput + " " + _animState.normalizedTime;

        // Sounds.
        float newPitch = Mathf.Clamp(Mathf.Abs(_wheelRPM / 500f) + 1f, 0.1f, 2.5f);
        float newVolume = Mathf.Clamp(Mathf.Abs(_wheelRPM / 600f), 0, 1f);


        // Engine sound.
        engineAudio.pitch = Mathf.Lerp(audio.pitch, newPitch, Time.deltaTime * 5f);
        engineAudio.volume = Mathf.Lerp(audio.volume, newVolume, Time.deltaTime * 5f);

        // Camera angle.
        float dynCamHeight = Mathf.Clamp(_wheelRPM / 250, 0f, 2);
        SmoothCameraAdvanced.LookAtOffset = new Vector3(0, 2.2f + dynCamHeight, 0);


        // Handle skidmarks (this is only badass).
        _timeSinceLastSkidmark += Time.deltaTime;

        if (_timeSinceLastSkidmark > 0.1f)
        {
            handleSkidmarks(NonSteerLeftWheel, 0);
            handleSkidmarks(NonSteerRightWheel, 1);
            handleSkidmarks(SteerLeftWheel, 2);
            handleSkidmarks(SteerRightWheel, 3);

            _timeSinceLastSkidmark = 0;
        }
    }

    public void setWantedPallet(Pallet pallet)
    {
        fork.setWantedPallet(pallet);
    }

    private void handleSkidmarks(WheelCollider wheel, int skidIndex)
    {
        WheelHit hit;
        if (wheel.GetGroundHit(out hit))
        {
            // Calculate skid amount
            float sidewaysSkid = Mathf.Abs(hit.sidewaysSlip);
            float forwardSkid = Mathf.Abs(hit.forwardSlip);

            if (sidewaysSkid > skidmarkThreshold || forwardSkid > skidmarkThreshold)
            {
                // Example: threshold 0.5 and a slip of 1.0 give 0.5 * 1.0 / 0.5 = 1.0; a slip just
                // over the threshold gives about 0.5.
                float intensity = 0.5f * Mathf.Max(sidewaysSkid, forwardSkid) / skidmarkThreshold;

                // Passing the wheel's previous id extends that strip; the returned id is kept for
                // the next sample.
                int mark = skidmarks.AddSkidMark(hit.point, hit.normal, intensity, 0.25f, _skidmarkIDs[skidIndex]);

                _skidmarkIDs[skidIndex] = mark;
            }
            else
            {
                // Otherwise reset skidmark id, the wheel didn't skid at all...
                _skidmarkIDs[skidIndex] = -1;
            }
        }
        else
        {
            // The wheel isn't on the ground.. reset skidmark id.
            _skidmarkIDs[skidIndex] = -1;
        }
    }
}
