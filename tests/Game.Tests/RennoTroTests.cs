/*
 * Unit checks of the rotation helper and the scene fade, each test starting from `TestEnv.Reset`
 * in the constructor. The assembly attribute runs all test classes one at a time, so tests sharing
 * the game's static singletons and the engine loop never overlap.
 */
using System;
using RennoTro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RennoTroTests
{
	public RennoTroTests()
	{
		TestEnv.Reset();
	}

	[Fact]
	public void RotPosFromZeroRotatesLikeTheQuaternion()
	{
		Quaternion q = Quaternion.Euler(30f, 45f, 60f);
		Vector3 v = new Vector3(1f, 2f, 3f);
		Vector3 expected = q * v;
		Vector3 got = UMath.RotPosFromZero(v, q);
		// The 1e-4 tolerance allows for float rounding.
		Assert.True((got - expected).magnitude < 1e-4f, got + " vs " + expected);
	}

	[Fact]
	public void SceneFadeInOutFadesToClearThenCallsBackAndHides()
	{
		GameObject go = new GameObject("Fade");
		GUITexture texture = go.AddComponent<GUITexture>();
		texture.color = Color.black;
		SceneFadeInOut fade = go.AddComponent<SceneFadeInOut>();
		// Adding `SceneFadeInOut` sets the texture to cover the whole screen.
		Assert.Equal(new Rect(0f, 0f, Screen.width, Screen.height), texture.pixelInset);

		int calls = 0;
		fade._callback = () => calls++;
		fade.sceneStarting = true;
		int frames = 0;
		// The 200-frame cap ends the loop if the fade never hides its object.
		while (go.activeSelf && frames < 200)
		{
			EngineLoop.Step();
			frames++;
		}

		// alpha 0.95^n drops to 0.05 after 59 frames of 1/30 s at fadeSpeed 1.5
		Assert.Equal(59, frames);
		Assert.Equal(1, calls);
		Assert.False(texture.enabled);
		Assert.Equal(Color.clear, texture.color);
	}
}
