/*
 * Plays music and ambient tracks picked at random by style, fading both sources out and in
 * together. UI panel changes drive the switches: PlayAutomatic chooses menu or room music,
 * SwitchTo skips a style already playing, and SwitchToCoroutine waits for the fade-out before
 * fading the new pair in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Alchemy;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : Singleton<AudioManager>
{
	[SerializeField]
	List<Track> playlist;
	[SerializeField]
	List<Track> ambient;
	[Space(10) ,SerializeField]
	AudioSource musicSource, ambientSource;

	MusicStyle currentStyle;

	void Start()
	{
		UIManager.uiChangedAction += PlayAutomatic;
		StartCoroutine(PlayCoroutine(SelectClip(MusicStyle.Menu)));
	}

	public void PlayAutomatic(Panel oldPanel, Panel newPanel)
	{
		if (newPanel == Panel.MainMenu)
		{
			// Returning to the menu restarts menu music directly, without SwitchTo's same-style
			// check; SelectClip then records Menu as currentStyle.
			if (oldPanel == Panel.Pause || oldPanel == Panel.Dead || oldPanel == Panel.None || oldPanel == Panel.Ending)
			{
				StartCoroutine(SwitchToCoroutine(MusicStyle.Menu));
			}
		}
		else
		{
			if (oldPanel == Panel.Difficulty || oldPanel == Panel.MainMenu)
			{
				if (newPanel == Panel.InGame)
				{
					SwitchTo(GameManager.Instance.currentRoom.style);
				}
			}
		}
	}

	public void SwitchTo(MusicStyle style)
	{
		if (style != currentStyle)
		{
			currentStyle = style;
			StartCoroutine(SwitchToCoroutine(style));
		}
	}

	IEnumerator Stop()
	{
		while (musicSource.volume > 0.05f)
		{
			// Each frame keeps 1 - 5*deltaTime of the volume; at 60 fps full volume falls below
			// 0.05 in about 35 frames, roughly 0.6 s.
			float value = Mathf.Lerp(musicSource.volume, 0, Time.deltaTime * 5);
			musicSource.volume = ambientSource.volume = value;

			yield return null;
		}
		ambientSource.Stop();

		musicSource.Stop();
	}

	IEnumerator SwitchToCoroutine(MusicStyle style)
	{
		yield return StartCoroutine(Stop());
		StartCoroutine(PlayCoroutine(SelectClip(style), SelectAmbient(style)));
	}

	IEnumerator PlayCoroutine(AudioClip clip, AudioClip ambient = null)
	{
		musicSource.volume = 0;
		ambientSource.volume = 0;

		Play(clip, ambient);

		while (musicSource.volume < 0.95f)
		{
			float value = Mathf.Lerp(musicSource.volume, 1, Time.deltaTime * 5);
			musicSource.volume = ambientSource.volume = value;

			yield return null;
		}

		// The fade loop stops at 0.95, so both sources are snapped to full volume here.
		ambientSource.volume = 1;
		musicSource.volume = 1;
	}

	AudioClip SelectClip(MusicStyle style)
	{
		List<Track> tracks = playlist.FindAll(t => t.style == style);

		if (tracks.Count > 0)
		{
			// Also records the style, which keeps SwitchTo's comparison in step when menu music is
			// chosen without going through it.
			currentStyle = style;
			return tracks[Random.Range(0, tracks.Count)].clip;
		}

		Debug.LogError("There is no track of type " + style.ToString() + " in playlist!");
		return null;
	}

	AudioClip SelectAmbient(MusicStyle style)
	{
		List<Track> tracks = ambient.FindAll(t => t.style == style);

		if (tracks.Count > 0) return tracks[Random.Range(0, tracks.Count)].clip;

		return null;
	}

	public void PlayFromStyle(MusicStyle style)
	{
		Play(SelectClip(style), SelectAmbient(style));
	}

	public void Play(AudioClip clip, AudioClip ambient = null)
	{
		musicSource.clip = clip;
		musicSource.Play();

		// A null ambient leaves ambientSource as it was, and after a fade-out that means stopped.
		if (ambient)
		{
			ambientSource.clip = ambient;
			ambientSource.Play();
		}
	}
}
