using UnityEngine;

public class MeshDeformer : MonoBehaviour {


    public MeshDeformer()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
