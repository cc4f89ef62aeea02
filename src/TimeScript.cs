using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Shared state that lasts across scenes; currentTime drives the particle and sky scripts.
/// </summary>
public static class TimeScript
{
	public static float zeroTime;
	public static float currentTime;

	public static float currentDelta;

	public static bool playing;

	public static bool timeLerp;

	public static int musicIndex = 0;

	public static string currentLevel;

	public static bool musicExists = false;

	public static float rewindSpeed = 1;

	public static float volume = 1;

	public static bool mute = false;

	public static bool demo = false;

	public static bool mobile = false;
}
