using UnityEngine;
using System;

/// <summary>
/// Persistent singleton playing the background music in a loop: one music at a time, its volume
/// lowered outside play, silent while the music option is off.
/// </summary>
public class MainMusicManager : MonoBehaviour_CustomBase {

	[Serializable]
	public class BackgroundMusic {
		public AudioClip clip;
		public float volume = 1f;
	}

	public static MainMusicManager manager = null;

	/// <summary>Plays the music; its own AudioSource when not set.</summary>
	public AudioSource audioSource = null;
	/// <summary>Fraction of the volume kept by DecreaseTemporarilyVolume.</summary>
	public float temporaryVolumeFraction = 0.3f;

	protected BackgroundMusic currentMusic = null;
	protected float volumeFactor = 1f;

	protected void Awake() {
		// The first instance survives scene loads; a later one removes its component, as
		// WallBreaker_LevelsManager does.
		if (manager == null) {
			manager = this;
			DontDestroyOnLoad(gameObject);
			if (audioSource == null) {
				audioSource = GetComponent<AudioSource>();
				if (audioSource == null) {
					audioSource = gameObject.AddComponent<AudioSource>();
				}
			}
			audioSource.loop = true;
		} else {
			Destroy(this);
		}
	}

	/// <summary>Switches to that music at once, at its own volume; the one already playing goes on without restart.</summary>
	public void LoadNewMusicNow(BackgroundMusic music) {
		if (music == currentMusic && audioSource.isPlaying) {
			return;
		}
		currentMusic = music;
		volumeFactor = 1f;
		audioSource.Stop();
		audioSource.clip = music.clip;
		ApplyVolume();
		audioSource.Play();
	}

	public void DecreaseTemporarilyVolume() {
		volumeFactor = temporaryVolumeFraction;
		ApplyVolume();
	}

	public void RestoreVolume() {
		volumeFactor = 1f;
		ApplyVolume();
	}

	protected void Update() {
		ApplyVolume();
	}

	protected void ApplyVolume() {
		if (currentMusic != null) {
			audioSource.volume = OptionsManager.manager.isMusicOn ? currentMusic.volume * volumeFactor : 0f;
		}
	}
}
