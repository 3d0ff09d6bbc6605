using UnityEngine;
using AssemblyCSharp;
public class Pallet : MonoBehaviour {
	
	public PersonalityType personality;
    public GameObject speechPrefab;
	public bool isOnFork;
    public GameObject wantedExit;
	public float age;
	public int damage;

    public const float MAX_SPEECH_INTERVAL = 10f;
    public const float MIN_STORAGE_TIME = 25f;
    public const float MAX_STORAGE_TIME = 60f;

    public const int STATUS_ON_FORK = 1;
    public const int STATUS_IN_STORAGE = 2;
    public const int STATUS_AT_EXIT = 3;
    public const int STATUS_AT_ENTRY = 4;

    public enum PersonalityType
    {
        angry,
        polite,
        retarded,
        swedish
    };
    public enum SpeechType
    {
        damage,
        dropoff,
        approach,
        impatient,
        pickupStart
    };

    private float _impatientTimeCount = -1;
    private string _palletID = "not_set";
    private int _status = -1;
    private int _numApproachingSpeeches;
    private float _lastSpeechAt = -15f;
    public float timeSinceOnFork = 999f;
    private int _palletType = 0;
    private GameObject _forklift;

	void Start()
	{
        rigidbody.centerOfMass += new Vector3(0, -0.3f, 0); // make the COM lower to avoid palets flipping over
        _forklift = GameObject.Find("forklift");
        age = 0;
        _status = STATUS_AT_ENTRY;
	}


    public void onReachingExit()
    {
        invokeSpeech(SpeechType.dropoff, 0.2f);
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.relativeVelocity.magnitude > 2.75f)
        {
            damage += (int)collision.relativeVelocity.magnitude;
            if (!Persistent.getInstance().getSfxMuted())
            {
                audio.Play();
            }
            invokeSpeech(SpeechType.damage, 0.25f);
        }
    }

    private void invokeSpeech(SpeechType speechType, float probability)
    {
        if (Time.time - _lastSpeechAt > MAX_SPEECH_INTERVAL && Random.Range(0f, 1f) < probability)
        {
            string speech = PalletSpeech.getSpeech(personality, speechType);
            if (speech != null)
            {
                GameObject speechObject = (GameObject)Instantiate(speechPrefab);
                speechObject.GetComponent<SpeechBubble>().setText(speech);
                speechObject.GetComponent<SpeechBubble>().animIn();
                speechObject.transform.parent = transform;
                speechObject.transform.localPosition = new Vector3(0, 1f, 0);
                _lastSpeechAt = Time.time;
            }
            else
            {
                print("Error missing speech : " + speechType + " , " + personality);
            }
        }
    }
    // Cleared once a physics step, before its stay callbacks, so a contact other than the fork can't clear it.
    void FixedUpdate()
    {
        isOnFork = false;
    }
    /// <summary>
    /// Raises the collision stay event.
    /// </summary>
    /// <param name="collision">Collision.</param>
    void OnCollisionStay(Collision collision)
    {
        foreach(ContactPoint point in collision.contacts)
        {
            if(point.otherCollider.gameObject.tag == "fork")
            {
                if(timeSinceOnFork > 2)
                {
                    if(point.point.y < transform.position.y + 0.2f)
                    {
                        invokeSpeech(SpeechType.pickupStart, 0.1f);
                    }
                }
                if(_impatientTimeCount < 0)
                {
                    _impatientTimeCount = 1;
                }
                isOnFork = true;
                timeSinceOnFork = 0;

            }
        }
    }

    /// <summary>
    /// Sets the wanted exit unity object.
    /// </summary>
    /// <param name="wantedExit">Wanted exit.</param>
    public void setWantedExit(GameObject wantedExit)
    {
        this.wantedExit = wantedExit;
    }
    /// <summary>
    /// Gets the wanted exit unity object.
    /// </summary>
    /// <returns>The wanted exit.</returns>
    public GameObject getWantedExit()
    {
        return wantedExit;
    }
    /// <summary>
    /// Sets the pallet status.
    /// </summary>
    /// <param name="newStatus">Status.</param>
    public void setPalletStatus(int newStatus)
    {
        _status = newStatus;
    }
    /// <summary>
    /// Gets the pallet status.
    /// </summary>
    /// <returns>The pallet status.</returns>
    public int getPalletStatus()
    {
        if(isOnFork)
        {
            return STATUS_ON_FORK;
        }
        return this._status;

    }
    /// <summary>
    /// Returns , since how long ago, this pallet was on the fork.
    /// </summary>
    /// <returns>The since on fork.</returns>
    public float getTimeSinceOnFork()
    {
        return timeSinceOnFork;
    }
    /// <summary>
    /// Sets the ID.
    /// </summary>
    /// <param name="id">Id.</param>
    public void setID(string id)
    {
        _palletID = id;
    }
    /// <summary>
    /// Gets the ID.
    /// </summary>
    /// <returns>The ID.</returns>
    public string getID()
    {
        return _palletID;
    }
    /// <summary>
    /// Gets the type ID.
    /// </summary>
    /// <returns>The type ID.</returns>
    public int getTypeID()
    {
        return _palletType;
    }
    /// <summary>
    /// Sets the type ID.
    /// </summary>
    /// <param name="palletType">Pallet type.</param>
    public void setTypeID(int palletType)
    {
        _palletType = palletType;
    }

	void Update()
	{
        if(!isOnFork)
        {
            timeSinceOnFork += Time.deltaTime;
        }
        age += Time.deltaTime;
        if (_impatientTimeCount > 0 && timeSinceOnFork < 1)
        {
            _impatientTimeCount += Time.deltaTime;
            if(_impatientTimeCount > MIN_STORAGE_TIME)
            {
                invokeSpeech(SpeechType.impatient, 0.25f);
                _impatientTimeCount = 0;
            }
        }
        if (_numApproachingSpeeches < 1)
        {
            float dist = (_forklift.transform.position - transform.position).sqrMagnitude;
            if (dist < 16f)
            {
                invokeSpeech(SpeechType.approach, 0.1f);
                _numApproachingSpeeches++;
            }
        }
        if(transform.up.y < 0.1f)
        {
            print("Pallet upside down, removing...");
            Messenger2<Pallet>.Invoke(Game.EVENT_PALLET_BROKEN, this);
        }
	}

}
