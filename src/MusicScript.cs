using UnityEngine;

/// <summary>
/// The one music player kept across scenes: it plays the track of TimeScript.musicIndex at
/// TimeScript.volume, silent while muted.
/// </summary>
public class MusicScript : MonoBehaviour
{
	public AudioClip[] tracks;

	void Start ()
	{
		// A scene that brings its own music object while one already plays loses the new one.
		if (TimeScript.musicExists)
		{
			enabled = false;
			Destroy(gameObject);
			return;
		}

		TimeScript.musicExists = true;
		DontDestroyOnLoad(gameObject);
	}

	void Update ()
	{
		AudioSource source = GetComponent<AudioSource>();

		if (source.clip != tracks[TimeScript.musicIndex])
		{
			source.clip = tracks[TimeScript.musicIndex];
			source.Play();
		}

		if (TimeScript.mute)
		{
			source.volume = 0;
		}
		else
		{
			source.volume = TimeScript.volume;
		}
	}
}
