/*
 * Wraps the static AudioController behind instance methods. Volumes are stored per AudioController
 * category, "Music" and "Sound", so the two volume properties read and write the controller
 * directly and keep no copy of their own. Init loads saved volumes from PlayerPrefs, and PlayMusic
 * remembers the last track so that ResumeMusic can restart it. Pause and Resume are meant as a
 * pair, with Pause saving the volumes that Resume later restores.
 */
using System;
using UnityEngine;

namespace QUARENEX.Managers
{
	public class SoundManager : MonoBehaviour, IDisposable
	{
		private string _currentMusic;

		private float _orgMusicVolume;
		private float _orgSFXVolume;

		public SoundManager()
		{
		}

		public void Init()
		{
			// Both keys default to 1f when nothing is saved. This class only reads them and never
			// writes them back.
			this.MusicVolume = PlayerPrefs.GetFloat("music_volume", 1f);
			this.SoundVolume = PlayerPrefs.GetFloat("sound_volume", 1f);
		}

		public void PlayMusicPlaylist()
		{
			AudioController.PlayMusicPlaylist(null);
		}

		public void PlayMusic(string audioID)
		{
			// Asking for the track that is already current does nothing, so repeated calls do not
			// restart the music.
			if (this._currentMusic == audioID)
			{
				return;
			}
			this._currentMusic = audioID;
			AudioController.PlayMusic(audioID, 1f, 0f, 0f);
		}

		public void ResumeMusic()
		{
			// Replays whatever PlayMusic last stored, which is null if no track has been played
			// yet.
			AudioController.PlayMusic(this._currentMusic, 1f, 0f, 0f);
		}

		public void StopMusic()
		{
			AudioController.StopMusic();
		}

		public void Play(string audioID)
		{
			AudioController.Play(audioID);
		}

		public void Stop(string audioID)
		{
			AudioController.Stop(audioID);
		}

		public bool IsPlaying(string audioID)
		{
			return AudioController.IsPlaying(audioID);
		}

		public float SoundVolume
		{
			get
			{
				return AudioController.GetCategoryVolume("Sound");
			}
			set
			{
				AudioController.SetCategoryVolume("Sound", value);
			}
		}

		public float MusicVolume
		{
			get
			{
				return AudioController.GetCategoryVolume("Music");
			}
			set
			{
				AudioController.SetCategoryVolume("Music", value);
			}
		}

		/// <summary>
		/// The volumes drop to 0.01 rather than 0. Calling Pause twice in a row overwrites the
		/// saved values with 0.01, so a later Resume would keep the sound muted.
		/// </summary>
		public void Pause()
		{
			this._orgMusicVolume = this.MusicVolume;
			this._orgSFXVolume = this.SoundVolume;
			this.MusicVolume = 0.01f;
			this.SoundVolume = 0.01f;
		}

		/// <summary>
		/// If Resume is called with no earlier Pause, the saved fields are still 0f and both
		/// categories are set to silent.
		/// </summary>
		public void Resume()
		{
			this.MusicVolume = this._orgMusicVolume;
			this.SoundVolume = this._orgSFXVolume;
		}

		public void PlayButtonGeneral()
		{
			this.Play("SFX_button_general");
		}

		public void PlayButtonCollect()
		{
			this.Play("SFX_collect");
		}

		/// <summary>
		/// Uses the same clip as PlayButtonGeneral.
		/// </summary>
		public void PlayButtonClose()
		{
			this.Play("SFX_button_general");
		}

		/// <summary>
		/// Animation names not listed in the switch play nothing, and "Eat" is skipped when npcId
		/// is 2.
		/// </summary>
		public void PlayAnimationSound(string animationName, int npcId)
		{
			switch (animationName)
			{
				case "Happy":
					this.Play("SFX_character_happy");
					break;
				case "Fail":
				case "Sad":
					this.Play("SFX_character_sad");
					break;
				case "Eat":
					if (npcId != 2)
					{
						this.Play("SFX_eat");
					}
					break;
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
			}
		}
	}
}
