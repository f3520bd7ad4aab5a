/*
 * Puts this object's trail renderer on the ArenaObjects sorting layer at order 0 on start.
 */
using UnityEngine;

public class ParticleSetup : MonoBehaviour {

	void Start () {
        GetComponent<TrailRenderer>().sortingLayerName = "ArenaObjects";
        GetComponent<TrailRenderer>().sortingOrder = 0;
    }
	
}
