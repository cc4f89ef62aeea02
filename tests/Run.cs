/*
 * Test driver that resets shared game state, loads a scene and advances the host frame by frame.
 * Each input call replaces the whole held input before stepping, so keys, axes or touches stay
 * held only for that call's frames. The accessors read the player, the active menu and the level
 * clock from the live scene.
 */
using System.Collections.Generic;
using UnityEngine;

// The engine's scene, the game's statics and the saved settings are shared.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the example does: its scenes, the engine's frame step and held inputs.
/// </summary>
public static class Run
{
	public static void Scene (string name, bool mobile = false)
	{
		Reset(mobile);
		TimeScript.currentLevel = name;
		Host.Load(name);
		// Running one frame after the load means each test starts with a frame already played in
		// the new scene.
		Frames(1);
	}

	public static void Reset (bool mobile = false)
	{
		Scenes.Register();
		Host.Reset();
		OUYAMenus.sets.Clear();
		OuyaSDK.requests.Clear();
		TimeScript.musicExists = false;
		TimeScript.mute = false;
		TimeScript.mobile = mobile;
		TimeScript.currentTime = 0;
		TimeScript.musicIndex = 0;
	}

	public static void Frames (int count, params string[] keys)
	{
		Host.SetInput(keys, new Dictionary<string, float>(), new Dictionary<int, Vector2>());
		Step(count);
	}

	public static void Seconds (float seconds, params string[] keys)
	{
		// Assumes 60 frames a second and truncates, so 1.01 seconds gives (int)60.6 = 60 frames.
		Frames((int)(seconds * 60), keys);
	}

	/// <summary>
	/// One frame with the key down, one with it up.
	/// </summary>
	public static void Press (params string[] keys)
	{
		foreach (string key in keys)
		{
			Frames(1, key);
			Frames(1);
		}
	}

	public static void Axis (int count, string axis, float value)
	{
		Host.SetInput(new string[0], new Dictionary<string, float> { { axis, value } }, new Dictionary<int, Vector2>());
		Step(count);
	}

	public static void Touch (int count, params Vector2[] fingers)
	{
		Dictionary<int, Vector2> touches = new Dictionary<int, Vector2>();
		for (int i = 0; i < fingers.Length; i++)
		{
			// The argument position becomes the touch id, so the first finger is id 0.
			touches[i] = fingers[i];
		}
		Host.SetInput(new string[0], new Dictionary<string, float>(), touches);
		Step(count);
	}

	static void Step (int count)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Step();
		}
	}

	public static T Get<T> (string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public static Vector3 Player { get { return GameObject.Find("Player").transform.position; } }

	public static PlayerScript Script { get { return Get<PlayerScript>("Player"); } }

	public static string Menu
	{
		get
		{
			OUYAMenuSet set = OUYAMenus.sets.Find(s => s != null && s.activeMenu);
			// Formats the active set as name, '>', then the highlighted item's button name, for
			// example TOP>PLAY, and returns null when no set is active.
			return set == null ? null : set.menuName + ">" + set.menuItems.Find(i => i.highlighted).buttonName;
		}
	}

	/// <summary>
	/// Level time is counted from zeroTime rather than from the raw clock.
	/// </summary>
	public static float Time { get { return TimeScript.currentTime - TimeScript.zeroTime; } }
}
