/*
 * Integration tests that drive the title and story scenes through Run presses. They check the
 * active menu, saved prefs, the camera viewport, the loaded scene name, billing requests and the
 * music source. Each test opens its scene with Run.Scene, which resets the shared statics first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void TitleMenuMovesAndOpensMenusWithoutReusingThePress ()
	{
		Run.Scene("title");
		Assert.Equal("TOP>PLAY", Run.Menu);
		// Two downs from PLAY reach ABOUT, and return opens it.
		Run.Press("down", "down", "return");
		// ABOUT's only item leads back to TOP: the opening press did not take it.
		Assert.Equal("ABOUT>TOP", Run.Menu);
		Run.Press("return");
		// Two idle frames pass after returning to TOP, the same count as the inputWait that
		// SetActiveMenu gives each item.
		Run.Frames(2);
		Assert.Equal("TOP>PLAY", Run.Menu);
		// Five downs from PLAY reach the last TOP item, and choosing it quits.
		Run.Press("down", "down", "down", "down", "down", "return");
		Assert.True(Host.quit);
	}

	[Fact]
	public void LevelSelectShowsProgressAndLoadsTheFirstLevelNotDone ()
	{
		Run.Scene("title");
		PlayerPrefs.SetString("story_done", "true");
		Run.Press("return");
		// With story done, level select opens on level1, the first level not done.
		Assert.Equal("LEVELSELECT>LOADLEVEL_level1", Run.Menu);
		OUYAMenuScroller strip = Run.Get<OUYAMenuScroller>("LevelStrip");
		Assert.Equal(new[] { "story_icon", "level1_iconDim", "level2_iconDim" }, strip.levelSelectIcons.Select(r => r.material.mainTexture.name));
		Run.Seconds(1);
		// After a second the strip rests at x -3 with level1, the second entry, highlighted.
		Assert.Equal(-3, strip.transform.localPosition.x, 0.01f);

		Run.Press("return");
		Assert.Equal("level1", Host.sceneName);
		Assert.Equal("level1", TimeScript.currentLevel);
	}

	[Fact]
	public void OptionsChangeSettingsWithinTheirRangesAndShowThem ()
	{
		Run.Scene("title");
		Run.Press("down", "return", "down");
		// Twenty-one presses on this options item drive ScreenScale down to -0.5, which shows as a
		// centered half-width viewport (x 0.25, width 0.5).
		for (int i = 0; i < 21; i++)
		{
			Run.Press("return");
		}
		Assert.Equal(-0.5f, PlayerPrefs.GetFloat("ScreenScale"));
		Assert.Equal(0.25f, Camera.main.rect.x);
		Assert.Equal(0.5f, Camera.main.rect.width);

		Run.Press("down");
		// Ten presses raise sensitivity to 5 on one item, and ten on the next lower it to 0.2, so
		// both ends are reached.
		for (int i = 0; i < 10; i++)
		{
			Run.Press("return");
		}
		Assert.Equal(5, PlayerPrefs.GetFloat("mouseSensitivity"));
		Run.Press("down");
		for (int i = 0; i < 10; i++)
		{
			Run.Press("return");
		}
		Assert.Equal(0.2f, PlayerPrefs.GetFloat("mouseSensitivity"));

		// Toggles music, invert X and invert Y once each.
		Run.Press("down", "return", "down", "return", "down", "return");
		OUYASettingsDisplay display = Run.Get<OUYASettingsDisplay>("Menu_OPTIONS");
		Assert.Equal(new[] { "Music: Off", "Invert X: On", "Invert Y: On" }, new[] { display.muteText.text, display.invertXText.text, display.invertYText.text });
		Assert.Equal(0, display.screenSizeSlider.localPosition.x, 0.001f);
		Assert.Equal(0.04f, display.sensitivitySlider.localPosition.x, 0.001f);

		// The item after the settings opens the input rebind scene.
		Run.Press("down", "return");
		Assert.Equal("SinputRebind", Host.sceneName);
	}

	[Fact]
	public void ClearDataMarksEveryLevelNotDone ()
	{
		Run.Scene("title");
		foreach (string level in new[] { "story", "level1", "level2" })
		{
			PlayerPrefs.SetString(level + "_done", "true");
		}
		// Down to OPTIONS, open it, then eight downs to the clear-data entry.
		Run.Press("down", "return", "down", "down", "down", "down", "down", "down", "down", "down", "return");
		Assert.Equal("CLEARDATA>CLEARDATANOW", Run.Menu);
		Run.Press("return");
		Assert.Equal("TOP>PLAY", Run.Menu);
		Assert.Equal("false", PlayerPrefs.GetString("level2_done"));

		Run.Frames(2);
		Run.Press("return");
		// Reopening level select now shows every icon dimmed.
		Assert.All(Run.Get<OUYAMenuScroller>("LevelStrip").levelSelectIcons, r => Assert.EndsWith("_iconDim", r.material.mainTexture.name));
	}

	[Fact]
	public void BuyAsksTheBillingForTheUnlockAndGoesBack ()
	{
		Run.Scene("title");
		Run.Press("down", "down", "down", "return");
		Assert.Equal("BUY>BUYNOW", Run.Menu);
		Run.Press("return");
		Assert.Equal("TOP>PLAY", Run.Menu);
		// Exactly one billing request is made, and its product id ends in _fullgameunlock.
		Assert.EndsWith("_fullgameunlock", Assert.Single(OuyaSDK.requests));
	}

	[Fact]
	public void StoryShowsSlidesThenMarksItselfDoneAndMovesOn ()
	{
		Run.Scene("story");
		GameObject[] slides = Run.Get<StoryScript>("Story").slides;
		Run.Press("return");
		// One return advances to the second slide only.
		Assert.Equal(new[] { false, true, false }, slides.Select(s => s.GetComponent<Renderer>().enabled));
		// A mouse click also advances, and leaving the last slide loads level1 and saves
		// story_done.
		Run.Press("mouse 0", "return");
		Assert.Equal("level1", Host.sceneName);
		Assert.Equal("true", PlayerPrefs.GetString("story_done"));

		Run.Scene("story");
		// Backspace skips to level1 without saving story_done, and currentLevel still reads story.
		Run.Press("backspace");
		Assert.Equal("level1", Host.sceneName);
		Assert.Equal("", PlayerPrefs.GetString("story_done"));
		Assert.Equal("story", TimeScript.currentLevel);
	}

	[Fact]
	public void ScreenBorderCameraClearsForThreeFramesAndOutlivesALoad ()
	{
		Run.Scene("title");
		ScreenScalerBGCam border = Run.Get<ScreenScalerBGCam>("New Game Object");
		Run.Frames(3);
		Assert.True(border.GetComponent<Camera>().enabled);
		Run.Frames(1);
		Assert.False(border.GetComponent<Camera>().enabled);

		// The border object survives loading story and enables its camera again for the new scene.
		Application.LoadLevel("story");
		Run.Frames(2);
		Assert.True(border != null);
		Assert.True(border.GetComponent<Camera>().enabled);
	}

	[Fact]
	public void OneMusicObjectPlaysTheLevelTrackAndMutes ()
	{
		Run.Scene("title");
		AudioSource music = Run.Get<AudioSource>("Music");
		Assert.Equal("track0", music.clip.name);
		Application.LoadLevel("level2");
		Run.Frames(2);
		// Loading level2 switches the same source to track1.
		Assert.Equal("track1", music.clip.name);
		Assert.True(music.isPlaying);

		Application.LoadLevel("title");
		Run.Frames(2);
		// Returning to title keeps the one Music object instead of adding a second.
		Assert.Same(music, Run.Get<AudioSource>("Music"));
		// Eight moves in OPTIONS reach the music toggle, whose presses set the volume to 0 and
		// then back to 1.
		Run.Press("down", "return", "down", "down", "down", "down", "down", "down", "return");
		Assert.Equal(0, music.volume);
		Run.Press("return");
		Assert.Equal(1, music.volume);
	}
}
