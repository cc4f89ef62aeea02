/*
 * Plays level1 through keys, mouse axes, presses and touches, and checks movement, the camera,
 * rewinding, crystals and past selves, the button and door, the pause menu and the level change.
 * Small helpers look up the history, crystal, camera and message text by object name, and
 * TakeFirstCrystal brings play to the second run. Several tests chain on that state, so step
 * lengths matter: a shorter walk can leave the player short of a crystal or the button.
 */
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// Each getter searches again on every read, so it finds the object in whatever scene is loaded
	/// at the time.
	/// </summary>
	static History History { get { return Run.Get<History>("_History"); } }
	static CrystalScript Crystal { get { return Run.Get<CrystalScript>("crystal"); } }
	static Transform Camera { get { return GameObject.Find("Main Camera").transform; } }
	static string Message { get { return Run.Get<TextMesh>("MessageText").text; } }

	// Takes the first crystal and waits out the time lerp: the second run starts at (5, 1, 0).
	static void TakeFirstCrystal ()
	{
		// At three units a second, 1.8 seconds reaches the crystal; the quiet 1.4 seconds covers
		// the lerp, after which the clock is near zero.
		Run.Seconds(1.8f, "w");
		Run.Seconds(1.4f);
	}

	[Fact]
	public void MovementKeysWalkAtThreeUnitsASecond ()
	{
		Run.Scene("level1");
		Run.Seconds(1, "w");
		Assert.Equal(3, Run.Player.z, 1);
		// A y of 1 leaves the bottom of the controller's two-unit-tall box at y 0.
		Assert.Equal(1, Run.Player.y, 3);
		Assert.True(Run.Get<Animation>("animObj").IsPlaying("run"));
		Run.Frames(2);
		Assert.True(Run.Get<Animation>("animObj").IsPlaying("idle"));
	}

	[Fact]
	public void LookUsesSensitivityAndInvertAndZoomKeepsItsRange ()
	{
		Run.Scene("level1");
		Run.Axis(1, "Mouse X", 10);
		// Ten units of Mouse X turn the camera 1.5 degrees under the default settings.
		Assert.Equal(1.5f, Camera.eulerAngles.y, 2);

		// Options changed while paused apply on resume.
		Run.Press("escape");
		PlayerPrefs.SetFloat("mouseSensitivity", 2);
		PlayerPrefs.SetInt("invertX", 1);
		Run.Press("return");
		Run.Axis(1, "Mouse X", 10);
		// With sensitivity 2 and x inverted, the same input turns it minus 3 degrees: 1.5 - 3 =
		// -1.5, read back as 358.5.
		Assert.Equal(358.5f, Camera.eulerAngles.y, 2);

		Run.Seconds(2, "e");
		// Two seconds of e end at 8.5 units, the top of the zoom range; z returns it to 5.
		Assert.Equal(8.5f, Vector3.Distance(Camera.position, Run.Player), 3);
		Run.Press("z");
		Assert.Equal(5, Vector3.Distance(Camera.position, Run.Player), 3);
	}

	[Fact]
	public void CameraIsPulledInFrontOfAWall ()
	{
		Run.Scene("level1");
		Run.Seconds(1.5f, "w");
		Run.Seconds(1.67f, "d");
		// The door stands between the player at (5, 1, 4.5) and where the camera would be.
		Assert.Equal(new Vector3(5, 1, 4.5f), Run.Player);
		Assert.True(Camera.position.z > 3);
	}

	[Fact]
	public void CoveredEyesStopThePlayerAndBlindThePastSelf ()
	{
		Run.Scene("level1");
		Run.Seconds(2, "w", "space");
		// With space held, w does not move the player: z stays 0 while the hide animation plays.
		Assert.Equal(0, Run.Player.z, 3);
		Assert.True(Run.Get<Animation>("animObj").IsPlaying("hide"));
		TakeFirstCrystal();

		// Standing in front of the past self while its recording has the eyes covered.
		Run.Seconds(1, "w", "a");
		float time = Run.Time;
		Run.Seconds(0.3f);
		// The clock keeps running and no message shows, so the past self does not stop time here.
		Assert.True(Run.Time > time);
		Assert.Equal("", Message);
	}

	[Fact]
	public void RewindReplaysBackAndDropsTheFutureOnRelease ()
	{
		Run.Scene("level1");
		Run.Seconds(1, "w");
		Run.Seconds(0.25f, "mouse 1");
		// A quarter second of rewind takes the clock from 1 to about 0.5, twice normal speed, and
		// the player back to z 1.5, three units a second times 0.5.
		Assert.Equal(0.5f, Run.Time, 0.1f);
		Assert.Equal(1.5f, Run.Player.z, 0.2f);

		Run.Seconds(0.5f, "d");
		Run.Seconds(0.1f, "r");
		// The replay follows the new path, not the dropped one.
		Assert.True(Run.Player.x > 0.5f);
		Assert.Equal(1.5f, Run.Player.z, 0.2f);

		Run.Seconds(2, "r");
		// With no past self yet, rewinding beyond the start stops the clock at 0 with the player
		// at (0, 1, 0).
		Assert.Equal(0, Run.Time);
		Assert.Equal(new Vector3(0, 1, 0), Run.Player);

		Run.Seconds(3.5f, "s");
		Assert.Equal("Rewind: mouse 1 / r", Message);
	}

	[Fact]
	public void TakingACrystalMakesAPastSelfAndSendsTimeBack ()
	{
		Run.Scene("level1");
		Run.Seconds(1.8f, "w");
		AudioSource sound = Run.Get<AudioSource>("Player");
		Assert.True(sound.isPlaying);
		Assert.Same(Run.Script.crystalCollect, sound.clip);
		Assert.Single(History.pastSelves);
		// Taking the crystal pauses play and starts the time lerp, with the fade plane shown.
		Assert.True(Run.Script.paused && TimeScript.timeLerp);
		Assert.True(Run.Get<Renderer>("FadePlane").enabled);

		Run.Seconds(1.4f);
		Assert.False(Run.Script.paused);
		Assert.InRange(Run.Time, 0, 0.1f);
		Assert.Equal(new Vector3(5, 1, 0), Run.Player);
		// The crystal moves on to (5, 1, 6), both in its stored pos and its transform.
		Assert.Equal(new Vector3(5, 1, 6), Crystal.pos);
		Assert.Equal(new Vector3(5, 1, 6), Crystal.transform.position);
	}

	[Fact]
	public void PastSelfReplaysTheRunThenHoldsTheCrystalOnTheButton ()
	{
		Run.Scene("level1");
		TakeFirstCrystal();
		PastPlayer past = History.pastSelves[0];
		Run.Seconds(0.5f);
		Assert.Equal(0, past.transform.position.x, 3);
		// The past self retraces the first run: x 0 and z three times the clock, within 0.15.
		Assert.Equal(3 * Run.Time, past.transform.position.z, 0.15f);
		Assert.Same(past.roseMat, past.matObj.GetComponent<Renderer>().material);

		Run.Seconds(1.5f);
		// After two seconds it switches to the roseGhost material, holds the crystal, and the
		// button's first door is inactive.
		Assert.Same(past.roseGhost, past.matObj.GetComponent<Renderer>().material);
		Assert.True(past.animObj.GetComponent<Animation>().IsPlaying("crystalhold"));
		Assert.False(Run.Get<ButtonScript>("Button").doors[0].activeSelf);
	}

	[Fact]
	public void PastSelfSeeingThePlayerStopsTimeUntilRewind ()
	{
		Run.Scene("level1");
		Run.Seconds(2);
		TakeFirstCrystal();
		Run.Seconds(1, "w", "a");
		float time = Run.Time;
		Run.Seconds(0.5f);
		// Time is frozen: the clock is unchanged after half a second, the rewind prompt shows and
		// the alert plane is on; only a rewind moves the clock again.
		Assert.Equal(time, Run.Time);
		Assert.Equal("Rewind: mouse 1 / r", Message);
		Assert.True(History.pastSelves[0].alertPlane.GetComponent<Renderer>().enabled);

		Run.Seconds(0.3f, "mouse 1");
		Assert.True(Run.Time < time);
	}

	[Fact]
	public void RewindingPastZeroBecomesThePastSelf ()
	{
		Run.Scene("level1");
		TakeFirstCrystal();
		Run.Seconds(1.2f, "mouse 1");
		// Going below zero removes the past self and returns the crystal to id 0 at (0, 1, 6),
		// while the player is left at x 0 and z beyond 4.
		Assert.Empty(History.pastSelves);
		Assert.Equal(0, Crystal.crystalID);
		Assert.Equal(new Vector3(0, 1, 6), Crystal.pos);
		Assert.Equal(0, Run.Player.x, 3);
		Assert.True(Run.Player.z > 4);

		// Rewind held as the next time lerp ends: the fresh run has no moments yet, and the frame
		// still goes on to the look.
		Run.Seconds(0.5f, "w");
		Run.Seconds(1.6f, "r", "l");
		Assert.Equal(new Vector3(5, 1, 0), Run.Player);
		Assert.True(Camera.eulerAngles.y > 0);
	}

	[Fact]
	public void StandingOnTheButtonOpensItsDoor ()
	{
		Run.Scene("level1");
		GameObject door = Run.Get<ButtonScript>("Button").doors[0];
		Run.Seconds(1.6f, "w");
		// Walking 1.6 seconds reaches the button and hides the door; stepping back off shows it
		// again.
		Assert.False(door.activeSelf);
		Run.Seconds(0.5f, "s");
		Assert.True(door.activeSelf);
	}

	[Fact]
	public void TakingTheLastCrystalSavesAndLoadsTheNextLevel ()
	{
		Run.Scene("level1");
		TakeFirstCrystal();
		// The door opens once the past self stands on the button.
		Run.Seconds(4, "w");
		// Finishing level1 saves level1_done as the string "true", continueLevel as "level2" and
		// level2 as the int 1.
		Assert.Equal("true", PlayerPrefs.GetString("level1_done"));
		Assert.Equal("level2", PlayerPrefs.GetString("continueLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("level2"));

		Run.Seconds(2);
		// The load waits for the fade: two seconds after finishing, level1 is still loaded under
		// the fade plane; two more and level2 is, with TimeScript.currentLevel set to match.
		Assert.True(Run.Get<Renderer>("FadePlane").enabled);
		Assert.Equal("level1", Host.sceneName);
		Run.Seconds(2);
		Assert.Equal("level2", Host.sceneName);
		Assert.Equal("level2", TimeScript.currentLevel);
	}

	[Fact]
	public void PauseMenuResumesRestartsOpensOptionsAndQuits ()
	{
		Run.Scene("level1");
		Run.Seconds(0.5f, "w");
		Run.Press("escape");
		// The menu string pairs the open menu with its selected item, so escape opens the pause
		// menu on Resume.
		Assert.Equal("PAUSEMENU>RESUMEGAME", Run.Menu);
		float time = Run.Time;
		Run.Seconds(0.5f, "w");
		// While paused, the clock stays put and w does not take the player beyond the 1.5 reached
		// before.
		Assert.Equal(time, Run.Time);
		Assert.Equal(1.5f, Run.Player.z, 1);
		Run.Press("return");
		Assert.False(Run.Script.paused);
		Assert.Null(Run.Menu);

		Run.Frames(3);
		Run.Press("escape", "down", "return");
		Assert.Equal("PAUSEOPTIONS>SENSITIVITYUP", Run.Menu);
		// Five downs and return leave options and go back to the pause menu on Resume.
		Run.Press("down", "down", "down", "down", "down", "return");
		Assert.Equal("PAUSEMENU>RESUMEGAME", Run.Menu);
		Run.Frames(2);
		Run.Press("down", "down", "return");
		Run.Frames(1);
		// Two downs and return restart the level, putting the player back at the start one frame
		// later.
		Assert.Equal(new Vector3(0, 1, 0), Run.Player);

		Run.Frames(3);
		Run.Press("escape", "down", "down", "down", "return");
		// The fourth pause item loads the title scene.
		Assert.Equal("title", Host.sceneName);
	}

	[Fact]
	public void TouchControlsMoveLookPauseCoverAndRewind ()
	{
		Run.Scene("level1", true);
		Run.Touch(1, new Vector2(150, 115));
		Run.Touch(30, new Vector2(150, 140));
		Run.Touch(1);
		// The upward drag on the left side of the 800 x 480 screen walks the player about 1.5
		// units, half a second at walking speed.
		Assert.Equal(1.5f, Run.Player.z, 1);

		Run.Touch(1, new Vector2(400, 300));
		Run.Touch(1, new Vector2(500, 300));
		Run.Touch(1);
		// A 100 pixel drag to the right turns the camera 40 degrees.
		Assert.Equal(40, Camera.eulerAngles.y, 0);

		// Touches at x 734 act as buttons: y 198 covers the eyes, y 94 rewinds and y 428 pauses.
		Run.Touch(5, new Vector2(734, 198));
		Assert.True(Run.Get<Animation>("animObj").IsPlaying("hide"));
		float time = Run.Time;
		Run.Touch(10, new Vector2(734, 94));
		Assert.True(Run.Time < time);

		Run.Touch(1);
		Run.Touch(1, new Vector2(734, 428));
		Assert.True(Run.Script.paused);
		Assert.Equal("PAUSEMENU>RESUMEGAME", Run.Menu);
	}
}
