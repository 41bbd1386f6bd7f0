using UnityEngine;

/// <summary>
/// Plays the game's sounds on one sfx source and the looping music on another. The sources are
/// added on first use, so a bare instance made by SingleMonoBehaviour works too.
/// </summary>
public class AudioManager : SingleMonoBehaviour<AudioManager>
{
	public AudioClip arrowClip;
	public AudioClip hitClip;
	public AudioClip mineClip;
	public AudioClip rocketClip;
	public AudioClip explosionSmallClip;
	public AudioClip swoosh1Clip;
	public AudioClip swoosh2Clip;
	public AudioClip buyClip;
	public AudioClip winClip;
	public AudioClip loseClip;
	public AudioClip buttonClickClip;
	public AudioClip musicClip;

	private AudioSource sfxSource;
	private AudioSource musicSource;
	private bool musicMute;

	public bool SfxMute { get; set; }

	public bool MusicMute
	{
		get { return musicMute; }
		set
		{
			musicMute = value;
			MusicSource.mute = value;
			PlayMusic();
		}
	}

	AudioSource SfxSource
	{
		get
		{
			if (sfxSource == null)
				sfxSource = gameObject.AddComponent<AudioSource>();
			return sfxSource;
		}
	}

	AudioSource MusicSource
	{
		get
		{
			if (musicSource == null)
				musicSource = gameObject.AddComponent<AudioSource>();
			return musicSource;
		}
	}

	void Start()
	{
		PlayMusic();
	}

	/// <summary>
	/// Starts the music loop if there is a clip, it is not muted and not already playing.
	/// </summary>
	void PlayMusic()
	{
		if (musicClip == null || musicMute || MusicSource.isPlaying)
			return;

		MusicSource.clip = musicClip;
		MusicSource.loop = true;
		MusicSource.Play();
	}

	void Play(AudioClip clip)
	{
		if (!SfxMute && clip != null)
			SfxSource.PlayOneShot(clip);
	}

	public void PlayArrow() { Play(arrowClip); }
	public void PlayHit() { Play(hitClip); }
	public void PlayMine() { Play(mineClip); }
	public void PlayRocket() { Play(rocketClip); }
	public void PlayExplosionSmall() { Play(explosionSmallClip); }
	public void PlaySwoosh1() { Play(swoosh1Clip); }
	public void PlaySwoosh2() { Play(swoosh2Clip); }
	public void PlayBuy() { Play(buyClip); }
	public void PlayWin() { Play(winClip); }
	public void PlayLose() { Play(loseClip); }
	public void PlayButtonClick() { Play(buttonClickClip); }

	public void StopAll(bool sfx, bool music)
	{
		if (sfx)
			SfxSource.Stop();

		if (music)
			MusicSource.Stop();
	}
}
