/*
 * Raises KeyDown with OUYA_BUTTON_O on each Escape press; nothing is raised without subscribers.
 */
using System;
using UnityEngine;

public class InputManager : MonoBehaviour
{
	public enum Keys
	{
		OUYA_BUTTON_O
	}

	public static event Action<Keys> KeyDown;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && KeyDown != null)
		{
			KeyDown(Keys.OUYA_BUTTON_O);
		}
	}
}
