/*
 * Describes one camera control binding, serialized for the Unity inspector: a target, an optional
 * mouse axis, an optional key and a step size. Value turns the current input into a per-frame
 * amount, reading the mouse axis first and falling back to the key only when the axis gives
 * nothing, so a caller can read Value once per frame and apply it to the chosen target.
 */
using System;
using UnityEngine;

// ReSharper disable InconsistentNaming

[Serializable]
public class CameraControl
{
    #region properties

    [SerializeField]
    private MouseCodeEnum mouseCode;

    [SerializeField]
    private KeyCode keyCode;

    /// <summary>
    /// Stays Distance whenever a constructor does not set it, including the parameterless one.
    /// </summary>
    [SerializeField]
    private TargetEnum target = TargetEnum.Distance;

    [SerializeField]
    private float stepSize = 1.0f;
    #endregion //properties

    #region Constructors
    public CameraControl()
    {
        this.stepSize = 1f;
    }

    public CameraControl(TargetEnum argTarget, KeyCode argKeyCode, float argStepSize)
    {
        this.target = argTarget;
        this.keyCode = argKeyCode;
        this.stepSize = argStepSize;
    }

    public CameraControl(TargetEnum argTarget, MouseCodeEnum argMouseCode, float argStepSize)
    {
        this.target = argTarget;
        this.mouseCode = argMouseCode;
        this.stepSize = argStepSize;
    }

    public CameraControl(TargetEnum argTarget, KeyCode argKeyCode, MouseCodeEnum argMouseCode, float argStepSize)
    {
        this.target = argTarget;
        this.keyCode = argKeyCode;
        this.mouseCode = argMouseCode;
        this.stepSize = argStepSize;
    }
    #endregion

    #region Methods and Properties

    public TargetEnum Target
    {
        get
        {
            return this.target;
        }
        set
        {
            this.target = value;
        }
    }

    public float StepSize
    {
        get
        {
            return this.stepSize;
        }
        set
        {
            this.stepSize = value;
        }
    }

    public MouseCodeEnum MouseCode
    {
        get
        {
            return this.mouseCode;
        }
        set
        {
            this.mouseCode = value;
        }
    }

    public KeyCode KeyCode
    {
        get
        {
            return this.keyCode;
        }
        set
        {
            this.keyCode = value;
        }
    }

    /// <summary>
    /// True on every frame the key is held, not only on the frame it goes down.
    /// </summary>
    public bool IsPressed
    {
        get
        {
            return Input.GetKey(this.keyCode);
        }
    }

    public float Value
    {
        get
        {
            float returnValue = 0;

            // Any mouse code not matched below leaves the value at zero, so only the key can drive
            // it.
            switch(this.mouseCode)
            {
                case MouseCodeEnum.ScrollWheel:
                    //invert the ScrollWheel so that scrolling down moves camera backwards.
                    returnValue = -Input.GetAxis("Mouse ScrollWheel") * this.StepSize * 100 * Time.deltaTime;
                    break;

                case MouseCodeEnum.X:
                    // Mouse axes are scaled by 100 and the frame time: an axis reading of 0.5 with
                    // step 1 at 0.02 s per frame gives 0.5 * 1 * 100 * 0.02 = 1.
                    returnValue = Input.GetAxis("Mouse X") * this.StepSize * 100 * Time.deltaTime;
                    break;

                case MouseCodeEnum.Y:
                    returnValue = Input.GetAxis("Mouse Y") * this.StepSize * 100 * Time.deltaTime;
                    break;
            }
         
            // The key is used only when the mouse gave exactly zero, moves only in the positive
            // direction and has no factor of 100: step 1 at 0.02 s gives 0.02.
            if(returnValue == 0 && this.IsPressed == true)
            {
                returnValue = StepSize * Time.deltaTime;
            }

            return returnValue;
        }
    }
    #endregion
            
}
