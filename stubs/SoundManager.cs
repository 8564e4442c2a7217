// Stand-in for the sound plug-in: remembers whether it is muted and the last sound played, and logs it.
using UnityEngine;

public static class SoundManager
{
	public static bool muted;
	public static string playing;

	public static void Mute(bool mute)
	{
		muted = mute;
		Debug.Log("Sound: " + (mute ? "muted" : "on"));
	}

	public static void PlaySFX(string name, bool loop = false)
	{
		playing = name;
		Debug.Log("Sound: " + name);
	}

	public static void StopSFX()
	{
		playing = null;
	}

	public static void StopMusicImmediately()
	{
		Debug.Log("Sound: music stopped");
	}
}
