/*
 * Checks that a console swipe over the character screen moves it to another character.
 */
using System;
using System.IO;
using RennoTro;
using UnityEngine;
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

		// The index must differ from the one shown before the swipe.
		EngineConsole.Run(new StringReader("swipe left\nwait 1\n"));
		Assert.NotEqual(shown, screen.characterIndex);
	}
}
