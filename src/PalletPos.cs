using UnityEngine;

public class PalletPos : MonoBehaviour {

	public int difficulty;


    /// <summary>
    /// Identifies a slot by its position with each coordinate truncated toward zero: (3.7, 0.2,
    /// -1.9) gives "3,0,-1".
    /// </summary>
    public string getSerializedID()
    {
        return string.Empty + (int)transform.position.x + "," + (int)transform.position.y + "," + (int)transform.position.z;
    }

}
