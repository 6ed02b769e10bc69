/*
 * Carries the car id of one car selection list entry.
 */
using UnityEngine;

public class CarSelectionScrollViewItem : MonoBehaviour {
	public int objectId;
}
