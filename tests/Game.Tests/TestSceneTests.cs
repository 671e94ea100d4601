/*
 * Starts the game's own integration test scenes and two scroll tester scenes through
 * Program.Start. The tests check the exit codes, the recorded results and the objects left on
 * screen. RunIntegrationScene serves a folder of sheet files over HTTP on a free loopback port and
 * points GOOGLE_DOCS_URL at it. It runs the scene's IntegrationTestRunner to the end, then
 * restores the static table settings the scenes change. The patch tests serve either the shipped
 * sheets or a copy with one Config value edited. The out-game test also starts the in-process game
 * server and registers a tester device through environment variables.
 */
using System;
using System.IO;
using RennoTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's own test scenes, started by name as player/Program.cs starts them.
public class TestSceneTests
{
	// Runs the scene's integration tests, with the tables' Google Docs stand-in serving sheets, and gives the exit code.
	static int RunIntegrationScene(string scene, string sheets)
	{
		// Reset first so each scene starts from fresh engine state and a fresh saved-data folder.
		TestEnv.Reset();
		int port = TestEnv.FreePort();
		GoogleDocs docs = new GoogleDocs(sheets);
		docs.Start(port);
		Environment.SetEnvironmentVariable("GOOGLE_DOCS_URL", "http://127.0.0.1:" + port + "/");
		try
		{
			Program.Start(scene);
			// The tests below expect 0 from RunToEnd when all of the scene's checks pass and 1
			// when one fails.
			return UnityEngine.Object.FindObjectOfType<IntegrationTestRunner>().RunToEnd();
		}
		finally
		{
			// Stopped in finally so the listener on the port does not outlive a scene that throws.
			docs.Stop();
			// the scenes leave the tables read from Google Docs as CSV (UTIL is internal to the game)
			typeof(GameDefine).Assembly.GetType("RennoTro.UTIL").GetField("downloadGoogleDocsDirectly").SetValue(null, -1);
			// Restored in finally as well, so later tests in this process read the bundled tables
			// as JSON again.
			GameDefine.isTableEncodedAsJson = true;
		}
	}

	/// <summary>
	/// The folder of shipped sheet files, one JSON file per sheet, served unchanged to the patch
	/// scene.
	/// </summary>
	static string Sheets { get { return Path.Combine(Application.streamingAssetsPath, "googledatatable.unity3d"); } }

	[Fact]
	public void PatchSceneLoadsTheBundlesAndFindsTheGoogleSheetsLikeTheBundledOnes()
	{
		Assert.Equal(0, RunIntegrationScene("MakePatchIntegrationTestingScene", Sheets));
		Assert.True(IntegrationTest.Results["EnsureABLoadingIsOkay"]);
		Assert.True(IntegrationTest.Results["EnsureGoogleABIsWellMade"]);
	}

	[Fact]
	public void AGoogleSheetThatDiffersFromTheBundleFailsThePatchScene()
	{
		// Every shipped sheet is copied into a uniquely named temp folder, so the edit below
		// leaves the shipped files and other tests untouched.
		string sheets = Path.Combine(Path.GetTempPath(), "runner-sheets-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(sheets);
		foreach (string file in Directory.GetFiles(Sheets))
		{
			File.Copy(file, Path.Combine(sheets, Path.GetFileName(file)));
		}
		string config = Path.Combine(sheets, "Config.json");
		// Changes MaxPlayerLevel from 3 to 4 by exact text replacement. The pattern must match the
		// file's compact JSON text, or the copy stays identical to the bundle.
		File.WriteAllText(config, File.ReadAllText(config).Replace("\"Key\":\"MaxPlayerLevel\",\"Value\":3", "\"Key\":\"MaxPlayerLevel\",\"Value\":4"));

		// Bundle loading still passes, but the sheet comparison must fail, which gives exit code
		// 1.
		Assert.Equal(1, RunIntegrationScene("MakePatchIntegrationTestingScene", sheets));
		Assert.True(IntegrationTest.Results["EnsureABLoadingIsOkay"]);
		Assert.False(IntegrationTest.Results["EnsureGoogleABIsWellMade"]);
	}

	[Fact]
	public void OutGameSceneRunsTheServerContractAsATester()
	{
		TestEnv.StartServer();
		Environment.SetEnvironmentVariable("RUNNER_DEVICE_ID", "scene-tester");
		// Both variables are cleared in finally so later boots do not run as this tester device.
		Environment.SetEnvironmentVariable("GAME_SERVER_TESTERS", "scene-tester:3");
		try
		{
			Assert.Equal(0, RunIntegrationScene("OutGameIntegrationTestingScene", Sheets));
		}
		finally
		{
			Environment.SetEnvironmentVariable("RUNNER_DEVICE_ID", null);
			Environment.SetEnvironmentVariable("GAME_SERVER_TESTERS", null);
		}
		Assert.True(IntegrationTest.Results["EnsureServerCommunicationIsOkay"]);
		Account account = TestEnv.Server.Accounts.Find(a => a.PlatformId == "scene-tester");
		// The scene's run must leave the tester account on the server with the nickname unittest.
		Assert.Equal("unittest", account.NickName);
	}

	[Fact]
	public void ABundleThatFailsToLoadHoldsBackTheLoadersNotice()
	{
		TestEnv.Reset();
		bool notified = false;
		// not marked as built in, the sound bundle is read from the empty patch folder
		LoadDataMgr.instance.Load_Sound = LoadDataMgr.enumLoadData.LoadData_Start;
		LoadDataMgr.instance.notifyLoaded += () => notified = true;
		// Waits for the sound step to fall back to None, then steps once more so that a notice
		// sent a frame later would still be caught.
		TestEnv.RunUntil(() => LoadDataMgr.instance.Load_Sound == LoadDataMgr.enumLoadData.None, 5f);
		EngineLoop.Step();
		Assert.False(notified);
	}

	[Fact]
	public void LoopScrollTesterColoursItsCellsScrollsToTheIndexAndDeletesATappedCell()
	{
		TestEnv.Reset();
		Program.Start("LoopScrollTestScene1");
		EngineConsole.Run(new StringReader("wait 1\n"));
		GameObject cell = GameObject.Find("Cell 15");
		Assert.Equal("Cell 15", cell.GetComponent<DynamicScrollItemTester>()._txt.text);
		// Cell 15 must show its own name and the rainbow colour at 15/50, which is 0.3.
		// GameObject.Find sees only active objects, so Cell 0 must not be active.
		Assert.Equal(ScrollIndexCallback1.Rainbow(15 / 50f), cell.GetComponent<Image>().color);
		Assert.Null(GameObject.Find("Cell 0"));

		// The tap is expected to delete Cell 18, and eight swipes then scroll to the end. Cell 28
		// must then exist and Cell 29 must not.
		EngineConsole.Run(new StringReader("tap Cell 18\n" + string.Concat(System.Linq.Enumerable.Repeat("swipe up sp_obj_ItemMail\n", 8))));
		Assert.NotNull(GameObject.Find("Cell 28"));
		Assert.Null(GameObject.Find("Cell 29"));
	}

	[Fact]
	public void DynamicScrollTesterRecyclesItsCellsAsTheListScrolls()
	{
		TestEnv.Reset();
		Program.Start("DynamicScrollTestScene");
		EngineConsole.Run(new StringReader("wait 1\nswipe up sp_obj_ItemMail\n"));
		Transform holder = GameObject.Find("sp_obj_ItemMailHolder").transform;
		string[] texts = Array.ConvertAll(holder.GetComponentsInChildren<DynamicScrollItemTester>(), c => c._txt.text);
		// After one swipe, the six cells under the holder have been reused. In child order the
		// first two now show 6 and 7, while the rest still show 2 to 5.
		Assert.Equal(new[] { "6", "7", "2", "3", "4", "5" }, texts);
	}
}
