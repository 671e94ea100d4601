using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using RennoTro;
using UnityEngine;

// Puts the engine, the player's saved data and the game's static state back to a fresh start.
public static class TestEnv
{
	static GameServer server;

	public static void Reset()
	{
		EngineLoop.Reset();
		Application.isQuitting = false;
		string data = Path.Combine(Path.GetTempPath(), "runner-tests-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("RUNNER_DATA_PATH", data);
		BuildUI.Instance = null;
		UIBuilderMgr.DicUIBuilders.Clear();
	}

	// Starts the stand-in game server in this process, once, on a free loopback port.
	public static void StartServer()
	{
		if (server == null)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server = new GameServer();
			server.Start(port);
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
		}
	}

	public static void RunUntil(Func<bool> done, float maxSeconds)
	{
		for (float t = 0f; !done() && t < maxSeconds; t += Time.unscaledDeltaTime)
		{
			EngineLoop.Step();
		}
	}
}
