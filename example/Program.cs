/*
 * Runs the game headless from a text script: each input line gives a frame count and the inputs
 * held for those frames, and each line produces one line describing what is visible. Main sets the
 * mobile flag from the command line and points player prefs at a file, then runs over standard
 * input and output. Run parses each line into key names, axis values and touch points, passes them
 * to Host.SetInput once, and steps Host for the given number of frames. Screen then looks up
 * objects by name and reports the scene, time, highlighted menu items, level icons, options
 * values, player state and music. Reading stops at end of input or as soon as Host.quit is set,
 * which can happen partway through a line's frames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The engine's part: loads the title, then for each input line holds its inputs for its frames
/// and prints what the screen shows.
/// </summary>
public static class Program
{
	public static void Main (string[] args)
	{
		// The flag is set when "--mobile" appears anywhere among the arguments.
		TimeScript.mobile = Array.IndexOf(args, "--mobile") >= 0;
		Host.UsePrefsFile("playerprefs.txt");
		Run(Console.In, Console.Out);
	}

	/// <summary>
	/// A line: a frame count, then what is held for those frames, split by commas: key names as
	/// Unity names them ("w", "mouse 1"), a mouse axis with a value ("Mouse X=2"), or a touch
	/// ("touch 0 150 115": finger id and screen point).
	/// </summary>
	public static void Run (TextReader input, TextWriter output)
	{
		// Register runs before Load so that "title" is already known. Register ignores repeat
		// calls, so calling Run more than once does not register the scenes twice.
		Scenes.Register();
		Host.Load("title");
		string line;
		while (!Host.quit && (line = input.ReadLine()) != null)
		{
			// Appending a space before splitting into at most two parts means parts[1] always
			// exists. For example, "30" becomes ["30", ""], so a bare count holds nothing for 30
			// frames.
			string[] parts = (line.Trim() + " ").Split(new[] { ' ' }, 2);
			int frames;
			// A blank line also ends up here, because its first part is "".
			if (!int.TryParse(parts[0], out frames))
			{
				Console.Error.WriteLine("Skipped \"" + line + "\": a line is a frame count, then what is held, separated by commas.");
				continue;
			}
			List<string> keys = new List<string>();
			Dictionary<string, float> axes = new Dictionary<string, float>();
			Dictionary<int, Vector2> touches = new Dictionary<int, Vector2>();
			// Doubled and trailing commas produce empty entries, and those are dropped.
			foreach (string item in parts[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] words = item.Trim().Split(' ');
				if (words[0] == "touch")
				{
					// "touch 0 150 115" puts finger 0 at (150, 115). A repeated finger id keeps
					// its last point, and a touch with missing or non-numeric parts throws out of
					// Run.
					touches[int.Parse(words[1])] = new Vector2(Number(words[2]), Number(words[3]));
				}
				else if (item.Contains("="))
				{
					// "Mouse X=2" sets axis "Mouse X" to 2. If the same axis appears again, the
					// later value wins.
					axes[item.Split('=')[0].Trim()] = Number(item.Split('=')[1]);
				}
				else if (item.Trim() != "")
				{
					// Any other item is a key name. Duplicates are kept.
					keys.Add(item.Trim());
				}
			}
			// The inputs are set once, so they stay held unchanged through every frame of this
			// line.
			Host.SetInput(keys, axes, touches);
			// Checking quit on each frame stops stepping as soon as something quits.
			for (int i = 0; i < frames && !Host.quit; i++)
			{
				Host.Step();
			}
			// One screen line is written per parsed line, even when quit came partway through its
			// frames.
			output.WriteLine(Screen());
		}
	}

	static float Number (string text)
	{
		// The invariant culture makes "1.5" parse the same way on any machine locale.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static string Format (float value)
	{
		// Gives two decimals with a dot, so 3.14159 becomes "3.14".
		return value.ToString("0.00", CultureInfo.InvariantCulture);
	}

	static bool Shows (string name)
	{
		GameObject g = GameObject.Find(name);
		// An object counts as shown only if Find returns it, which requires it to be active, and
		// its renderer is enabled.
		return g != null && g.GetComponent<Renderer>().enabled;
	}

	/// <summary>
	/// One line of what the screen shows.
	/// </summary>
	public static string Screen ()
	{
		List<string> shown = new List<string> { Host.sceneName, "time " + Format(TimeScript.currentTime) };
		foreach (OUYAMenuSet set in OUYAMenus.sets)
		{
			// Only active sets are checked, and null sets are skipped.
			OUYAMenuItem item = set == null || !set.activeMenu ? null : set.menuItems.Find(i => i.highlighted);
			if (item != null)
			{
				shown.Add("menu " + set.menuName + " > " + item.buttonName);
			}
		}
		GameObject strip = GameObject.Find("LevelStrip");
		OUYAMenuScroller scroller = strip == null ? null : strip.GetComponent<OUYAMenuScroller>();
		if (scroller != null && scroller.menuSet.activeMenu)
		{
			// Lists the texture names on the strip's icons, in slot order.
			shown.Add("icons " + string.Join(" ", Array.ConvertAll(scroller.levelSelectIcons, r => r.material.mainTexture.name)));
		}
		GameObject options = GameObject.Find("Menu_OPTIONS");
		OUYASettingsDisplay display = options == null ? null : options.GetComponent<OUYASettingsDisplay>();
		if (display != null && display.settingsMenu.activeMenu)
		{
			shown.Add(display.muteText.text + ", " + display.invertXText.text + ", " + display.invertYText.text + ", screen size " + Format(display.screenSizeSlider.localPosition.x) + ", sensitivity " + Format(display.sensitivitySlider.localPosition.x));
		}
		GameObject player = GameObject.Find("Player");
		if (player != null)
		{
			string message = GameObject.Find("MessageText").GetComponent<TextMesh>().text;
			shown.Add("player " + player.transform.position + (player.GetComponent<PlayerScript>().paused ? " paused" : ""));
			shown.Add("camera " + GameObject.Find("Main Camera").transform.position);
			// An empty message is left out of the line.
			if (message != "")
			{
				shown.Add("message \"" + message + "\"");
			}
			shown.Add("past selves " + GameObject.Find("_History").GetComponent<History>().pastSelves.Count);
			shown.Add("rewind overlay " + (Shows("RewindOverlay") ? "on" : "off"));
			shown.Add("fade " + (Shows("FadePlane") ? "on" : "off"));
		}
		GameObject musicObject = GameObject.Find("Music");
		AudioSource music = musicObject == null ? null : musicObject.GetComponent<AudioSource>();
		if (music != null && music.clip != null)
		{
			shown.Add("music " + music.clip.name + " volume " + music.volume.ToString(CultureInfo.InvariantCulture));
		}
		// The parts are joined with " | ", with the scene name and time always first.
		return string.Join(" | ", shown);
	}
}
