using System;
using System.IO;
using QUARENEX.Managers;
using UnityEngine;
using Xunit;

namespace Tests.Scripts
{
	// The music and sound volumes, saved in PlayerPrefs as the settings panel saves them, come back
	// on the next start.
	[Collection("Game")]
	public class SoundManagerTests : IDisposable
	{
		readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public void Dispose()
		{
			Player.Reset();
			if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
		}

		SoundManager Start()
		{
			Player.Reset();
			Player.SetDataPaths(_dir, _dir);
			var soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
			// A new start: the audio categories are at full volume until Init.
			soundManager.MusicVolume = 1f;
			soundManager.SoundVolume = 1f;
			soundManager.Init();
			return soundManager;
		}

		[Fact]
		public void VolumesSurviveANewStart()
		{
			SoundManager soundManager = Start();
			Assert.Equal(1f, soundManager.MusicVolume);
			PlayerPrefs.SetFloat("music_volume", 0.25f);
			PlayerPrefs.SetFloat("sound_volume", 0.5f);
			Application.Quit();

			soundManager = Start();
			Assert.Equal(0.25f, soundManager.MusicVolume);
			Assert.Equal(0.5f, soundManager.SoundVolume);
			soundManager.Pause();
			Assert.Equal(0.01f, soundManager.MusicVolume);
			soundManager.Resume();
			Assert.Equal(0.25f, soundManager.MusicVolume);
		}
	}
}
