using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using RennoTro;
using UnityEngine;

// Puts the engine, the player's saved data and the game's static state back to a fresh start.
public static class TestEnv
{
	public const string FirstLaunch = "wait 8\ntap Button_OK\nwait 1\ntype sp_obj_InputField 20\ntap sp_btn_Confirm\n";
	// The run result's OK, then the mystery boxes that the run picked up opened and closed.
	public const string ResultOK = "tap Button_OK\nwait 6\ntap sp_btn_ConfirmBtn\n";

	public static GameServer Server { get; private set; }

	// keepData keeps the player's saved data, as a relaunch on the same device does.
	public static void Reset(bool keepData = false)
	{
		EngineLoop.Reset();
		Application.isQuitting = false;
		if (!keepData)
		{
			string data = Path.Combine(Path.GetTempPath(), "runner-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("RUNNER_DATA_PATH", data);
		}
		BuildUI.Instance = null;
		UIBuilderMgr.DicUIBuilders.Clear();
	}

	// Starts the stand-in game server in this process, once, on a free loopback port.
	public static void StartServer()
	{
		if (Server == null)
		{
			int port = FreePort();
			Server = new GameServer();
			Server.Start(port);
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
		}
	}

	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// Starts the game as player/Program.cs does, signed in as playerId, and answers the terms and age popups
	// as a player does, until the lobby is up with the popups it opens on entry. The account, made here when
	// the server has none, has cleared its tutorial quests, as a returning player's account has.
	public static void BootToLobby(string playerId)
	{
		StartServer();
		Account account = Server.Accounts.Find(a => a.PlatformId == playerId);
		if (account == null)
		{
			account = new Account(Server.Tables, Server.NewUserId()) { PlatformId = playerId, UserCode = Handlers.TesterCode(playerId) };
			Server.Accounts.Add(account);
		}
		foreach (CustomNetwork.Questinfo quest in account.Quests.Where(q => Tables.S(Server.Tables.Row("Quest", "Id", q.q), "Type") == "Tutorial"))
		{
			quest.r = 1;
		}
		Environment.SetEnvironmentVariable("RUNNER_PLAYER_ID", playerId);
		Program.Start();
		EngineConsole.Run(new StringReader(FirstLaunch));
		RunUntil(() => StageMgr.instance.CurStageName == "StageLobby", 30f);
		EngineLoop.RunFor(1f);
	}

	public static void RunUntil(Func<bool> done, float maxSeconds)
	{
		for (float t = 0f; !done() && t < maxSeconds; t += Time.unscaledDeltaTime)
		{
			EngineLoop.Step();
		}
	}
}
