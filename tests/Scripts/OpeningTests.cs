/*
 * Runs the Opening scene on a fresh data folder. After 2.4 s the splash is fully shown, the logo
 * faded out and the icon visible; 0.2 s later MainScene is active and the Opening object is gone.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Scripts
{
	// The first scene: Opening fades its logos in and out over 2.5 s, then loads MainScene.
	[Collection("Game")]
	public class OpeningTests : IDisposable
	{
		/// <summary>
		/// The folder is unique to this test instance, so no other test's saved data is read here.
		/// </summary>
		readonly string _dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

		public void Dispose()
		{
			Player.Reset();
			if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
		}

		[Fact]
		public void FadesInTheSplashThenLoadsMainScene()
		{
			Player.Reset();
			Player.SetDataPaths(_dir, _dir);
			Player.RegisterScene("Opening", () => new GameObject("Opening").AddComponent<Opening>());
			Player.RegisterScene("MainScene", () => new GameObject("ProjectRoot"));
			Player.LoadScene("Opening");
			Opening opening = Player.FindAll<Opening>().Single();
			Assert.Equal(0f, opening.Splash.alpha);

			Player.RunSeconds(2.4f);
			Assert.Equal("Opening", SceneManager.GetActiveScene().name);
			Assert.Equal(1f, opening.Splash.alpha);
			Assert.Equal(0f, opening.MelsatraLogo.color.a);
			Assert.Equal(1f, opening.BottomIcon.color.a);

			Player.RunSeconds(0.2f);
			Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
			// Unity's overloaded == reports a destroyed object as null, so this shows the Opening
			// went with its scene.
			Assert.True(opening == null);
		}
	}
}
