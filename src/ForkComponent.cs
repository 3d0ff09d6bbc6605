/*
 * Moves the fork along a slightly tilted axis within height limits, driven by
 * setForkMoveDirection, and animates an indicator while the aim point lines up with the pallet
 * from setWantedPallet. Its looping sound swells while the fork moves and follows the global sfx
 * mute, read at Start and then updated through SFX_MUTE messages while enabled.
 */
using UnityEngine;
using AssemblyCSharp;

public class ForkComponent : MonoBehaviour 
{

    public float minUpPosition;

    public float maxUpPosition = 2.0f;

    public float forkSpeed = 1.0f;

    /// <summary>
    /// Mostly vertical with a small backward z component, so raising the fork also draws it
    /// slightly back.
    /// </summary>
    private Vector3 _moveVector = new Vector3(0, 1, -0.1f);

    private float _moveSpeed;

    public GameObject forkIndicator;

    public Transform aimPoint;

    private UVAnimator _indicatorAnimator;

    private Pallet _pallet;

    public ForkComponent() {}

	// Use this for initialization
	void Start () 
    {
        _indicatorAnimator = forkIndicator.GetComponent<UVAnimator>();
        _indicatorAnimator.enabled = false;
        
        onSfxMute(Persistent.getInstance().getSfxMuted());
	}
    
    public void setForkMoveDirection(float dir)
    {
        _moveSpeed = dir;
    }

    public void setWantedPallet(Pallet pallet)
    {
        _pallet = pallet;
    }
    
    private void onSfxMute(bool muted)
    {
        if (muted)
        {
            audio.Stop();
        }
        else
        {
            audio.Play();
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
	
    private float audioVol = 0f;

	// Update is called once per frame
	void Update () 
    {
        Vector3 lastPos = transform.localPosition;
        bool forkMoved = false;

        if (Mathf.Abs(_moveSpeed) > 0.01f)
        {
            transform.localPosition += (_moveSpeed * _moveVector) * forkSpeed * Time.deltaTime;

            // A step that would leave the range is undone entirely rather than clamped, so the
            // fork halts up to one frame's step short of the limit and the sound ramps down.
            if (transform.localPosition.y > maxUpPosition)
            {
                transform.localPosition = lastPos;
            }
            else if (transform.localPosition.y < minUpPosition)
            {
                transform.localPosition = lastPos;
            }
            else
            {
                forkMoved = true;
            }
        }

        // Animate the indicator when the fork is lined up with the wanted pallet.
        if (_pallet != null)
        {
            Vector3 palletPos = _pallet.transform.position;
            Vector3 aimPointPos = aimPoint.transform.position;

            // Aligned when the pallet's height plus 0.1 is within 0.085 of the aim point and the
            // horizontal gap is under 0.5; with no pallet set the indicator keeps its last state.
            float heightDiff = palletPos.y + 0.1f - aimPointPos.y;

            float x = palletPos.x - aimPointPos.x;
            float z = palletPos.z - aimPointPos.z;

            float distDiff = Mathf.Sqrt(x * x + z * z);

            if (Mathf.Abs(heightDiff) < 0.085f && distDiff < 0.5f)
            {
                _indicatorAnimator.enabled = true;
            }
            else
            {
                _indicatorAnimator.enabled = false;
            }
        }

        // Adjust audio volume based on whether we move the fork or not.
        if (forkMoved)
        {
            audioVol += 7.0f * Time.deltaTime;
        }
        else
        {
            audioVol -= 9.0f * Time.deltaTime;
        }

        // Rising at 7 per second, silence reaches the 0.75 cap in about 0.11 s; falling at 9 per
        // second it fades out in about 0.08 s.
        audioVol = Mathf.Clamp(audioVol, 0, 0.75f);

        audio.volume = audioVol;
	}
}
