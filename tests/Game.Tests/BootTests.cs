/*
 * Boots the client with Program.Start or TestEnv.BootToLobby against a freshly started test server
 * after TestEnv.Reset, then checks the first screens. These are the lobby's figures taken from the
 * server account, the age popup's check of its input, and the skipping of terms and age when
 * PlayerPrefs already hold them.
 */
using System;
using System.IO;
using System.Linq;
using RennoTro;
using UnityEngine;
using Xunit;

// The start as player/Program.cs runs it, answered as a player on the console answers it.
public class BootTests
{
	[Fact]
	public void FirstLaunchBootsToTheLobbyShowingThePlayerTheServerHolds()
	{
		TestEnv.Reset();
		TestEnv.StartServer();
		// These values are what the lobby must show: level 2, coin 12345 as "12,345", cash 67, and
		// stamina 3 as three of five active hearts.
		TestEnv.Server.Accounts.Add(new Account(TestEnv.Server.Tables, TestEnv.Server.NewUserId()) { PlatformId = "boot-test", Level = 2, Coin = 12345, Cash = 67, Stamina = 3, LastLogin = DateTime.Now });
		TestEnv.BootToLobby("boot-test");
		StageLobby lobby = UnityEngine.Object.FindObjectOfType<StageLobby>();

		Assert.Equal("StageLobby", StageMgr.instance.CurStageName);
		Assert.Equal("Lv.2", lobby.sp_txt_playerlevel.text);
		Assert.Equal("12,345", lobby.sp_txt_coin.text);
		Assert.Equal("67", lobby.sp_txt_cash.text);
		GameObject[] hearts = { lobby.sp_obj_Heart01, lobby.sp_obj_Heart02, lobby.sp_obj_Heart03, lobby.sp_obj_Heart04, lobby.sp_obj_Heart05 };
		Assert.Equal(3, hearts.Count(h => h.activeSelf));
	}

	[Fact]
	public void AgeOfZeroIsNotTaken()
	{
		TestEnv.Reset();
		TestEnv.StartServer();
		Program.Start();
		// The eight-second wait covers the start up to the terms popup, whose OK leads to the age
		// popup where 0 is typed.
		EngineConsole.Run(new StringReader("wait 8\ntap Button_OK\nwait 1\ntype sp_obj_InputField 0\ntap sp_btn_Confirm\nwait 1\n"));

		// An age of 0 leaves the popup open, its confirm button disabled and no Player_Age key
		// written.
		Assert.Equal("StageAgePopup", StageMgr.instance.CurStageOrPopup);
		Assert.False(UnityEngine.Object.FindObjectOfType<StageAgePopup>().sp_btn_Confirm.interactable);
		Assert.False(PlayerPrefs.HasKey("Player_Age"));
	}

	[Fact]
	public void LaterLaunchSkipsTermsAndAge()
	{
		TestEnv.Reset();
		TestEnv.StartServer();
		// Both keys present mark the terms as accepted and the age as given, as a later launch
		// finds them.
		PlayerPrefs.SetInt("TermsOfUse_show", 1);
		PlayerPrefs.SetInt("Player_Age", 20);
		Program.Start();
		bool asked = false;
		UIBuilderOutGame outGame = null;
		TestEnv.RunUntil(() =>
		{
			// asked is or-ed on every poll, so a popup seen only briefly during the 20-second wait
			// still counts.
			asked |= StageMgr.instance.CurStageOrPopup == "StageTermsOfUse" || StageMgr.instance.CurStageOrPopup == "StageAgePopup";
			outGame = UnityEngine.Object.FindObjectOfType<UIBuilderOutGame>();
			return outGame.outGameLoadingStep > UIBuilderOutGame.OutGameLoadingStep.PlatformLogin;
		}, 20f);

		Assert.False(asked);
		Assert.True(outGame.outGameLoadingStep > UIBuilderOutGame.OutGameLoadingStep.PlatformLogin);
	}
}
