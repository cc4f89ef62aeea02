/*
 * Checks level1's visual effects against the game clock: the rewind overlay and the three effects
 * on the main camera, the sky, the particle systems and an object pinned a frame late. Each test
 * loads level1 afresh and asserts on components looked up by object name after stepping frames or
 * seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
	[Fact]
	public void RewindOverlayAndEffectsShowOnlyWhileTimeIsNotRunningForward ()
	{
		Run.Scene("level1");
		Renderer overlay = Run.Get<Renderer>("RewindOverlay");
		Mesh mesh = Run.Get<MeshFilter>("RewindOverlay").mesh;
		Behaviour[] effects = { Run.Get<CC_AnalogTV>("Main Camera"), Run.Get<CC_FastVignette>("Main Camera"), Run.Get<CC_RGBSplit>("Main Camera") };
		Run.Seconds(0.5f, "w");
		Assert.False(overlay.enabled);
		Assert.All(effects, e => Assert.False(e.enabled));
		// The first UV is kept so the overlay texture can be seen to scroll while rewinding: its x
		// must shrink and its y change.
		Vector2 uv = mesh.uv[0];

		Run.Frames(3, "mouse 1");
		Assert.True(overlay.enabled);
		Assert.True(mesh.uv[0].x < uv.x);
		Assert.NotEqual(uv.y, mesh.uv[0].y);
		Assert.All(effects, e => Assert.True(e.enabled));
		Assert.InRange(Run.Get<CC_RGBSplit>("Main Camera").amount, 2, 6);

		Run.Frames(2, "w");
		Assert.False(overlay.enabled);
		Assert.All(effects, e => Assert.False(e.enabled));
	}

	[Fact]
	public void SkyFollowsThePlayerAndTurnsWithGameTime ()
	{
		Run.Scene("level1");
		Run.Seconds(1, "w");
		Run.Frames(10, "mouse 1");
		Transform sky = GameObject.Find("Sky").transform;
		Assert.Equal(Run.Player, sky.position);
		// The sky's right axis must match a rotation of 270 degrees about x and twice the game
		// clock about z, so it follows TimeScript.currentTime rather than frames played.
		Assert.Equal(Quaternion.Euler(270, 0, TimeScript.currentTime * 2) * Vector3.right, sky.right);
	}

	[Fact]
	public void ParticlesDependOnGameTimeAloneAlsoAfterARewind ()
	{
		Run.Scene("level1");
		Run.Seconds(0.5f, "mouse 1");
		ParticleSystem sparkles = Run.Get<ParticleSystem>("Sparkles");
		Vector3[] atZero = sparkles.particles.Select(p => p.position).ToArray();
		Assert.Equal(5, atZero.Length);

		Run.Seconds(1, "w");
		Assert.NotEqual(atZero, sparkles.particles.Select(p => p.position));
		Run.Seconds(2, "mouse 1");
		// Two seconds of rewind reach back past the one second walked, so equal positions show the
		// sparkles depend on game time only.
		Assert.Equal(atZero, sparkles.particles.Select(p => p.position));
		Assert.Equal(TimeScript.currentTime, Run.Get<ParticleSystem>("Dust").time);
	}

	[Fact]
	public void WaitAFramePositionPinsItsObjectAfterTwoFrames ()
	{
		Run.Scene("level1");
		Transform marker = GameObject.Find("Marker").transform;
		marker.position = new Vector3(9, 9, 9);
		Run.Frames(1);
		// One frame after the move, the marker still holds the new position; only the second frame
		// sets it back to (2, 0, 2).
		Assert.Equal(new Vector3(9, 9, 9), marker.position);
		Run.Frames(1);
		Assert.Equal(new Vector3(2, 0, 2), marker.position);
	}
}
