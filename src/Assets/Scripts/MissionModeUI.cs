/*
 * Hides the mission popup on request.
 */
using UnityEngine;

public class MissionModeUI : MonoBehaviour
{
	public GameObject missionPopup;

	public void HideMissionPopup()
	{
		missionPopup.SetActive(false);
	}
}
