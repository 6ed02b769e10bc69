/*
 * Wraps Everyplay gameplay recording. It holds the metadata for the current recording and hands it
 * over when the recording stops.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EveryplayManager
{
	public bool TutorialOn;
	public EveryplayMetadata metadata = new EveryplayMetadata();

	public bool IsEnabled
	{
		// False until the flag is stored as 1, because GetInt returns 0 for a missing key.
		get { return PlayerPrefs.GetInt("EveryplayEnabled") == 1; }
	}

	public void Initialize()
	{
		ResetMetaData();
		Debug.Log("Everyplay: recording " + (Everyplay.IsRecordingSupported() ? "supported" : "not supported"));
	}

	public void ResetMetaData()
	{
		metadata = new EveryplayMetadata();
	}

	public void StopRecording()
	{
		if (!Everyplay.IsRecording())
		{
			return;
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Each public field of EveryplayMetadata is copied by name through reflection, and the
		// metadata is set before StopRecording ends the recording.
		foreach (FieldInfo field in typeof(EveryplayMetadata).GetFields())
		{
			data[field.Name] = field.GetValue(metadata);
		}
		Everyplay.SetMetadata(data);
		Everyplay.StopRecording();
	}

	public void StopRecording(float delay)
	{
		SingletonBase<GameManager>.Instance.StopEveryplayRecordingAfterDelay(delay);
	}
}
