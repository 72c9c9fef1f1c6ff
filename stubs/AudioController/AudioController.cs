// Stand-in for the Audio Toolkit's AudioController: keeps the category volumes and plays nothing.
using System.Collections.Generic;

public static class AudioController
{
	static readonly Dictionary<string, float> _categoryVolumes = new Dictionary<string, float>();

	public static void Play(string audioID)
	{
	}

	public static void Stop(string audioID)
	{
	}

	// Nothing is ever playing.
	public static bool IsPlaying(string audioID)
	{
		return false;
	}

	public static void PlayMusic(string audioID, float volume, float delay, float startTime)
	{
	}

	public static void StopMusic()
	{
	}

	public static void PlayMusicPlaylist(string playlistName)
	{
	}

	// A category that was never set is at full volume.
	public static float GetCategoryVolume(string name)
	{
		float volume;
		return _categoryVolumes.TryGetValue(name, out volume) ? volume : 1f;
	}

	public static void SetCategoryVolume(string name, float volume)
	{
		_categoryVolumes[name] = volume;
	}
}
