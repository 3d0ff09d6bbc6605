using UnityEngine;

public class WheelAlightment : MonoBehaviour 
{
    public WheelCollider CorrespondingCollider;
    
    public GameObject SlipPrefab;

    public float RotationValue;

	// Use this for initialization
	void Start () 
    {
        
	}

	// Update is called once per frame
	void Update () {
        if (CorrespondingCollider == null) print(this);
        transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(RotationValue, CorrespondingCollider.steerAngle, 0);

        // Here comes the rotation...
        RotationValue += CorrespondingCollider.rpm * 6 * Time.deltaTime;
	}
}
