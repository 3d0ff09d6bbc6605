using UnityEngine;

public class StorageAreaComponent : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
	}
    /// <summary>
    /// Update this instance.
    /// </summary>
	void Update () {
	   
	}
}
