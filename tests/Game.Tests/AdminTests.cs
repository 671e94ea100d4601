using System;
using System.IO;
using System.Linq;
using RennoTro;
using UnityEngine;
using Xunit;
using ZenvoMex;

// The admin helper as a tester opens it: ten taps on the options' sound-effect button, then its OnGUI button.
public class AdminTests
{
	static readonly string OpenHelper = "tap Close\ntap Button_Option\nwait 2\n" + string.Concat(Enumerable.Repeat("tap Button_SoundSFX\n", 10))
		+ "wait 1\ntap Open Admin Helper\nwait 2\n";

	[Fact]
	public void TesterNamedByTheServerSettingAddsCashThroughTheHelpersRow()
	{
		Account account = Boot("tester", 4);
		EngineConsole.Run(new StringReader(OpenHelper));
		Assert.Equal("StageAdminHelper", StageMgr.instance.CurPopupName);

		// the ninth row is +1000 cash
		EngineConsole.Run(new StringReader("tap Button#9\nwait 2\n"));
		Assert.Equal(1000, account.Cash);
		Assert.Equal(1000, PlayerData.instance.Cash);
	}

	[Fact]
	public void NormalAccountOpensNothingAndItsDirectAdminRequestsAreRefused()
	{
		Account account = Boot("normal", 0);
		EngineConsole.Run(new StringReader(OpenHelper));
		Assert.Equal("StageOption", StageMgr.instance.CurPopupName);
		Assert.False(AdminHelper.isValid);

		HttpNetwork.Packet check = null, refused = null;
		ServerManager.Network.CheckUserCode(p => check = p);
		TestEnv.RunUntil(() => check != null, 1f);
		Assert.Equal(0, ((CustomNetwork.CommonPacket)check).su);
		ServerManager.Network.UpdateUserData(1000000, 1000, 5, p => refused = p);
		TestEnv.RunUntil(() => refused != null, 1f);
		Assert.NotEqual(0, refused.ERROR);
		Assert.Equal(0, account.Cash);
	}

	// Boots a new account to the lobby; a usercode above 0 names it in GAME_SERVER_TESTERS, as a tester's launch does.
	static Account Boot(string playerId, int userCode)
	{
		TestEnv.Reset();
		playerId += "-" + Guid.NewGuid().ToString("N");
		Environment.SetEnvironmentVariable("GAME_SERVER_TESTERS", userCode > 0 ? "other:3," + playerId + ":" + userCode : null);
		TestEnv.BootToLobby(playerId);
		return TestEnv.Server.Accounts.Find(a => a.PlatformId == playerId);
	}
}
