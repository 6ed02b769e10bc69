/*
 * Coroutine that waits the given number of real seconds, unaffected by Time.timeScale, checking
 * once per frame.
 */
using System.Collections;
using UnityEngine;

public static class CoroutineUtils
{
	public static IEnumerator WaitForUnscaledSeconds(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
	}
}
