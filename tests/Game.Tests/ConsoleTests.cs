using System;
using System.Collections.Generic;
using System.IO;
using RennoTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The console as a player drives the game's screens with it.
public class ConsoleTests
{
	[Fact]
	public void SwipeOverTheCharacterScreenDragsItToTheNextCharacter()
	{
		TestEnv.Reset();
		TestEnv.BootToLobby("drag-" + Guid.NewGuid().ToString("N"));
		EngineConsole.Run(new StringReader("tap Close\ntap Button_Character\nwait 2\n"));
		StageSetCharacter screen = UnityEngine.Object.FindObjectOfType<StageSetCharacter>();
		int shown = screen.characterIndex;

		EngineConsole.Run(new StringReader("swipe left\nwait 1\n"));
		Assert.NotEqual(shown, screen.characterIndex);
	}

	[Fact]
	public void WhatATapHandlerThrowsIsLoggedAndTheNextCommandRuns()
	{
		TestEnv.Reset();
		TestEnv.BootToLobby("throw-" + Guid.NewGuid().ToString("N"));
		Button broken = new GameObject("Button_Broken").AddComponent<Button>();
		broken.onClick.AddListener(() => { throw new InvalidOperationException("broken handler"); });
		var logged = new List<string>();
		Application.LogCallback collect = (text, trace, type) => { if (type == LogType.Exception) logged.Add(text); };
		Application.logMessageReceived += collect;
		try
		{
			EngineConsole.Run(new StringReader("tap Close\ntap Button_Broken\ntap Button_Quest\nwait 1\n"));
		}
		finally
		{
			Application.logMessageReceived -= collect;
		}

		Assert.Contains(logged, text => text.Contains("broken handler"));
		Assert.Equal("StageQuest", StageMgr.instance.CurPopupName);
	}
}
