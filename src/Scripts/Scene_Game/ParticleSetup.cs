/*
 * Puts the object's TrailRenderer on the ArenaObjects sorting layer at order 0 when it starts.
 */
using UnityEngine;

public class ParticleSetup : MonoBehaviour
{
    void Start()
	{
		GetComponent<TrailRenderer>().sortingLayerName = "ArenaObjects";
		GetComponent<TrailRenderer>().sortingOrder = 0;
	}
}
