/*
 * Unit tests for how PlayerMoment interpolates and compares recorded moments, plus two
 * title-screen calls: activating a menu set and loading level completion from saved prefs. The
 * moment tests build their inputs with the Moment helper. A test calls Host.Reset (directly or
 * through Run.Scene) before it creates any GameObject, because engine objects live in shared host
 * state.
 */
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// animationTime is set equal to time, and the look direction is always forward, so each test
	/// changes only the fields it checks.
	/// </summary>
	static PlayerMoment Moment (float time, Vector3 position, string animation, GameObject parent = null)
	{
		return new PlayerMoment { time = time, position = position, lookDirection = Vector3.forward, animation = animation, animationTime = time, parentObj = parent };
	}

	[Fact]
	public void InterpolateWithinOneParentBlendsPositionAndClipTime ()
	{
		PlayerMoment a = Moment(2, new Vector3(0, 0, 0), "run");
		a.coveredEyes = true;
		// Time 3 is halfway from 2 to 4, so position (0,0,0)→(4,0,2) gives (2,0,1) and
		// animationTime 2→4 gives 3, while coveredEyes is taken from the earlier moment.
		PlayerMoment mid = a.Interpolate(Moment(4, new Vector3(4, 0, 2), "run"), 3);
		Assert.Equal(new Vector3(2, 0, 1), mid.position);
		Assert.Equal(3, mid.animationTime, 4);
		Assert.True(mid.coveredEyes);

		// Another clip next: the earlier clip goes on by the time elapsed.
		PlayerMoment turn = a.Interpolate(Moment(4, Vector3.zero, "idle"), 3.5f);
		Assert.Equal("run", turn.animation);
		// The run clip stood at animationTime 2 at time 2, so 1.5 seconds later it reads 3.5
		// rather than blending toward the idle clip.
		Assert.Equal(3.5f, turn.animationTime, 4);
	}

	[Fact]
	public void InterpolateAcrossParentsGoesThroughWorldSpace ()
	{
		Host.Reset();
		GameObject platform = new GameObject();
		platform.transform.position = new Vector3(10, 0, 0);
		PlayerMoment onPlatform = Moment(0, new Vector3(1, 0, 0), "run", platform);
		PlayerMoment onGround = Moment(1, new Vector3(13, 0, 0), "run");

		// The platform at x 10 puts local (1,0,0) at world 11, and halfway to world 13 is 12,
		// which reads as local 2 on the platform, the earlier moment's parent.
		Assert.Equal(new Vector3(2, 0, 0), onPlatform.Interpolate(onGround, 0.5f).position);
		// Reversed, world 13 to platform-local 1 (world 11) meets at world 12, given in world
		// space because the earlier moment has no parent.
		Assert.Equal(new Vector3(12, 0, 0), onGround.Interpolate(Moment(2, new Vector3(1, 0, 0), "run", platform), 1.5f).position);
	}

	[Fact]
	public void RecordingRulesCompareEyesAndParentApartFromMovement ()
	{
		PlayerMoment a = Moment(0, Vector3.zero, "idle");
		PlayerMoment moved = Moment(1, Vector3.forward, "run");
		// Position and clip differ, yet the moments still count as the same; the move is reported
		// separately by HasMoved.
		Assert.True(a.SameAsOther(moved));
		Assert.True(a.HasMoved(moved));

		PlayerMoment turned = Moment(1, Vector3.zero, "idle");
		turned.lookDirection = Vector3.right;
		// A change of look direction alone counts as movement.
		Assert.True(a.HasMoved(turned));

		PlayerMoment covered = Moment(1, Vector3.zero, "hide");
		covered.coveredEyes = true;
		Assert.False(a.SameAsOther(covered));
		// Covering the eyes makes the moments differ but is not movement.
		Assert.False(a.HasMoved(covered));
		Host.Reset();
		// A moment with any parent object differs from one with none.
		Assert.False(a.SameAsOther(Moment(0, Vector3.zero, "idle", new GameObject())));
	}

	[Fact]
	public void SetActiveMenuShowsOneSetAndResetsItsHighlight ()
	{
		Run.Scene("title");
		Run.Press("down");
		OUYAMenuSet top = OUYAMenus.sets.Find(s => s.menuName == "TOP");
		OUYAMenuSet options = OUYAMenus.sets.Find(s => s.menuName == "OPTIONS");
		options.menuItems[3].highlighted = true;

		OUYAMenus.SetActiveMenu("OPTIONS");
		Assert.Equal(new[] { "OPTIONS" }, OUYAMenus.sets.FindAll(s => s.activeMenu).ConvertAll(s => s.menuName));
		Assert.Equal(new[] { "SCREENSIZEUP" }, options.menuItems.FindAll(i => i.highlighted).ConvertAll(i => i.buttonName));
		Assert.All(options.menuItems, i => Assert.Equal(2, i.inputWait));

		// A set without resetOnActivate keeps its highlight; an unknown name shows no set.
		top.resetOnActivate = false;
		OUYAMenus.SetActiveMenu("TOP");
		Assert.Equal("TOP>OPTIONS", Run.Menu);
		OUYAMenus.SetActiveMenu("NOSUCHMENU");
		Assert.Null(Run.Menu);
	}

	[Fact]
	public void LoadLevelDataReadsTheDonePref ()
	{
		Run.Scene("title");
		LevelInfoScriptThing[] levels = Run.Get<TitleScript>("Main Camera").levels;
		PlayerPrefs.SetString("story_done", "true");
		PlayerPrefs.SetString("level1_done", "false");
		levels[2].completed = true;

		Run.Get<TitleScript>("Main Camera").Delme_LoadLevelData();
		Assert.True(levels[0].completed);
		Assert.False(levels[1].completed);
		Assert.False(levels[2].completed);
	}
}
