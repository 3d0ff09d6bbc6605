/*
 * Removes a non-looping particle effect's object once its system's duration has elapsed; looping
 * effects stay.
 */
using UnityEngine;  

public class AutoDestroyingParticleFx : MonoBehaviour {

    public AutoDestroyingParticleFx()
    {
    }


    private void Start()
    {
        ParticleSystem system = GetComponent<ParticleSystem>();

        if (!system.loop)
        {
            Destroy(gameObject, system.duration);
        }
    }
}
