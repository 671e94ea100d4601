using System;
using System.IO;
using System.Linq;
using UnityEngine;

// Drives the game's screens from the console as a player does, for an account set up on the in-process server.
public static class ScreenTest
{
	// A new account with these goods, on the server before its first login (which adds the first attendance reward).
	public static Account NewAccount(string name, long coin, long cash)
	{
		TestEnv.Reset();
		TestEnv.StartServer();
		Account account = new Account(TestEnv.Server.Tables, TestEnv.Server.NewUserId()) { PlatformId = name + "-" + Guid.NewGuid().ToString("N"), Coin = coin, Cash = cash };
		lock (TestEnv.Server.Accounts)
			TestEnv.Server.Accounts.Add(account);
		return account;
	}

	// Signs in as the account, closes the attendance popup and runs the commands.
	public static void Boot(Account account, string commands)
	{
		TestEnv.BootToLobby(account.PlatformId);
		Run("tap Close\nwait 1\n" + commands);
	}

	public static void Run(string commands)
	{
		EngineConsole.Run(new StringReader(commands + "\n"));
	}

	// Taps the last active object of that name as `screen` lists them: the one on the popup on top.
	public static void TapTop(string name)
	{
		int count = UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name && t.gameObject.activeInHierarchy);
		Run("tap " + name + "#" + count);
	}

	public static string PopupText()
	{
		return UnityEngine.Object.FindObjectOfType<StageBasicPopup>().sp_txt_text.text;
	}
}
