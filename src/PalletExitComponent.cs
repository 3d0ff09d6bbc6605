/*
 * Marks a pallet exit and hands delivered pallets over to the game. A pallet entering the trigger
 * whose wanted exit lies within 1 unit of this object switches on the active material and is
 * notified once. Leaving restores the original material. Any pallet staying inside that has been
 * off the fork for more than 2 seconds, and isn't already at an exit, is marked STATUS_AT_EXIT;
 * the renderer is then hidden and EVENT_PALLET_EXIT is sent.
 */
using UnityEngine;

public class PalletExitComponent : MonoBehaviour {

    public Material activeMat;
    public int difficulty;

    private Material _inActiveMat;
    private bool _haveNotifiedPallet = false;

	// Use this for initialization
	void Start () {
        _inActiveMat = renderer.material;
	}
	
    void OnTriggerEnter(Collider other)
    {
        Pallet pallet = other.gameObject.GetComponent<Pallet>();

        if(pallet != null)
        {
            // This compares squared distance; for example, an offset of (0.6, 0, 0.6) gives 0.72,
            // which is under 1, so it matches.
            if ((pallet.getWantedExit().transform.position - gameObject.transform.position).sqrMagnitude < 1)
            {
                renderer.material = activeMat;
                if (!_haveNotifiedPallet)
                {
                    pallet.onReachingExit();
                    _haveNotifiedPallet = true;
                }
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        Pallet pallet = other.gameObject.GetComponent<Pallet>();

        if(pallet != null)
        {
            if ((pallet.getWantedExit().transform.position - gameObject.transform.position).sqrMagnitude < 1)
            {
                renderer.material = _inActiveMat;
                _haveNotifiedPallet = false;
            }
        }
    }
    void OnTriggerStay(Collider other)
    {
        Pallet pallet = other.gameObject.GetComponent<Pallet>();

        if(pallet != null)
        {
            // Unlike enter and exit, this check does not test the pallet's wanted exit.
            if(pallet.getTimeSinceOnFork() > 2 && pallet.getPalletStatus() != Pallet.STATUS_AT_EXIT)
            {
                _haveNotifiedPallet = false;
                renderer.material = _inActiveMat;
                renderer.enabled = false;
                pallet.setPalletStatus(Pallet.STATUS_AT_EXIT);
                Messenger2<Pallet>.Invoke(Game.EVENT_PALLET_EXIT, pallet);
            }
        }
    }
    /// <summary>
    /// Update this instance.
    /// </summary>
	void Update () {
	    
	}
}
