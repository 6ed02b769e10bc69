/*
 * A singleton that plays sound effects and looping music from clips under Resources "Audio". Each
 * needs its PlayerPrefs flag to equal 1, and GetInt returns 0 for a missing key, so nothing plays
 * until the flags are set.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : SingletonBase<AudioManager>
{
	public string basicMusicFile = "MenuMusic";
	public AudioMixer audioMixer;

	private AudioSource _fxSource;
	private AudioSource _musicSource;

	protected override void OnAwake()
	{
		base.OnAwake();
		audioMixer = Resources.Load<AudioMixer>("Audio/MainMixer");
		_fxSource = gameObject.AddComponent<AudioSource>();
		_musicSource = gameObject.AddComponent<AudioSource>();
		_musicSource.loop = true;
	}

	public AudioClip GetAudioClip(string name)
	{
		return Resources.Load<AudioClip>("Audio/" + name);
	}

	public void FXPlayOneShot(string clipName)
	{
		FXPlayOneShot(clipName, 1f, 1f, 0f);
	}

	public void FXPlayOneShot(string clipName, bool randomizePitch)
	{
		FXPlayOneShot(clipName, 1f, 1f, randomizePitch ? 0.05f : 0f);
	}

	public void FXPlayOneShot(string clipName, float volume, float pitch, float pitchVariance)
	{
		if (PlayerPrefs.GetInt("SoundFXEnabled") != 1)
		{
			return;
		}
		// With randomizePitch the variance is 0.05, so the pitch lands between 0.95 and 1.05.
		_fxSource.pitch = pitch + Random.Range(-pitchVariance, pitchVariance);
		_fxSource.PlayOneShot(GetAudioClip(clipName), volume);
	}

	public void PlayRandomFXOneShot(string[] clipNames, float volume, float pitch, float pitchVariance)
	{
		// clipNames must not be empty; the integer Random.Range excludes its upper bound, so every
		// index can be picked.
		FXPlayOneShot(clipNames[Random.Range(0, clipNames.Length)], volume, pitch, pitchVariance);
	}

	public void ChangeMusic(string musicFile)
	{
		// A request for the clip that is already loaded leaves playback untouched; with music
		// disabled, the new clip is loaded but not started.
		if (_musicSource.clip != null && _musicSource.clip.name == musicFile)
		{
			return;
		}
		_musicSource.Stop();
		_musicSource.clip = GetAudioClip(musicFile);
		if (PlayerPrefs.GetInt("MusicEnabled") == 1)
		{
			_musicSource.Play();
		}
	}

	public void UnMuteFX()
	{
		_fxSource.mute = false;
	}
}
