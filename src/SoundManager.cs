/*
 * Plays background music through one AudioSource and effects through a pool of AudioSources,
 * loading clips by name from Resources. Awake stores the latest awoken instance for Shared, which
 * is null before then.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	private static SoundManager _shared;

	[SerializeField]
	private AudioSource bgm;
	[SerializeField]
	private AudioSource[] sfxList;

	private bool isOnSfx = true;
	private bool isOnBgm = true;
	private string lastSfxName = string.Empty;

	public static SoundManager Shared
	{
		get
		{
			return _shared;
		}
	}

	public void Awake()
	{
		_shared = this;
	}

	public void SetSfx(bool is_on)
	{
		isOnSfx = is_on;
	}

	public void SetBGM(bool is_on)
	{
		// Music stays on only if both the argument and the user's BgmOn setting are true;
		// SetBGM(true) with BgmOn false stops the track.
		isOnBgm = is_on && UserData.Shared.BgmOn;
		if (isOnBgm)
			bgm.Play();
		else
			bgm.Stop();
	}

	private void ResetLastSfxName()
	{
		lastSfxName = string.Empty;
	}

	public void PlaySFX(string name)
	{
		if (isOnSfx)
		{
			// skip the same sound requested again in a short time
			if (lastSfxName == name)
				return;

			lastSfxName = name;
			// Clears the remembered name after 0.03 seconds so the same effect can play again.
			Invoke("ResetLastSfxName", 0.03f);

			AudioClip clip = GetAudioClip("Sfx", name);
			if (clip != null)
			{
				// The first idle source takes the clip; when all are busy the effect is dropped.
				foreach (AudioSource source in sfxList)
				{
					if (!source.isPlaying)
					{
						source.clip = clip;
						source.Play();
						break;
					}
				}
			}
		}
	}

	public void PlayBGM(string name)
	{
		if (isOnBgm)
		{
			bgm.clip = GetAudioClip("BGM", name);
			if (bgm.clip != null)
				bgm.Play();
		}
	}

	public AudioClip GetAudioClip(string type, string name)
	{
		return Resources.Load<AudioClip>(string.Format("Sound/{0}/{1}", type, name));
	}
}
