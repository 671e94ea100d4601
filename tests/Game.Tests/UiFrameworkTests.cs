/*
 * Tests the game's UI and event framework on objects built inside each test: stage and popup
 * switching on StageMgr, listener order in ListenerManager, and singleton parenting. xUnit makes a
 * new instance for each test. Its constructor resets the environment and subscribes collect to the
 * log, so that test's errors and exceptions are gathered, and Dispose unsubscribes it. Views are
 * built from JSON by ViewLoader and registered with BuildUI as prefabs. Popups are driven by
 * stepping the engine and by console taps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RennoTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiFrameworkTests : IDisposable
{
	/// <summary>
	/// Filled by collect only while this instance is subscribed, so it holds only this test's
	/// errors.
	/// </summary>
	readonly List<string> errors = new List<string>();

	public UiFrameworkTests()
	{
		TestEnv.Reset();
		Application.logMessageReceived += collect;
	}

	public void Dispose()
	{
		Application.logMessageReceived -= collect;
	}

	void collect(string text, string trace, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception)
		{
			errors.Add(text);
		}
	}

	// A view kept as a resource: active itself under an inactive holder, so it wakes only when built.
	static void AddView(string name, string json)
	{
		GameObject holder = new GameObject("Views");
		holder.SetActive(false);
		// Inserts "active":false right after the opening brace so the view is built inactive;
		// "{"name":"X"}" becomes "{"active":false,"name":"X"}". Leading whitespace is trimmed
		// first so that index 1 follows the brace.
		GameObject view = ViewLoader.Build("{\"active\":false," + json.TrimStart().Substring(1));
		view.transform.SetParent(holder.transform, false);
		// Activated only once it is under the inactive holder, so it stays inactive in the
		// hierarchy and does not wake until a copy is built from it.
		view.SetActive(true);
		BuildUI.Instance.AddToDicUIPrefabs(name, view);
	}

	[Fact]
	public void StageOpensAPopupOverItAndItsButtonClosesItWithAnAnswer()
	{
		AddView("StageHome", "{\"name\":\"StageHome\",\"components\":[{\"type\":\"RennoTro.Stage\",\"stageName\":\"\"}]}");
		AddView("StageBasicPopup", File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "ui.unity3d", "StageBasicPopup.prefab.json")));
		// The popup canvas starts at sorting order -999. It must rise to 11 while the popup is
		// open and fall back to -999 after the popup closes.
		Canvas canvas = BuildUI.Instance.CreateCanvas("d11_SubUIPopupCanvas", RenderMode.ScreenSpaceCamera, null, -999, CanvasScaler.ScaleMode.ScaleWithScreenSize, new Vector2(720f, 1280f), CanvasScaler.ScreenMatchMode.MatchWidthOrHeight, 1f);
		StageMgr stages = StageMgr.instance;

		stages.SetCurStage("StageHome");
		TestEnv.RunUntil(() => stages.CurStageName == "StageHome" && stages.IsEndPopupOpen(), 2f);
		GameObject home = stages.GetStageObj("StageHome");
		Assert.True(home.activeInHierarchy);

		string answer = null;
		// The callback records the popup's answer; OK on a one-button popup must give Yes.
		stages.OpenPopup("StageBasicPopup", new Hashtable { { "Type", "OneBtn" }, { "Text", "Hello" } }, s => answer = s);
		Func<StageBasicPopup> popup = () => stages.GetStageObj("StageBasicPopup").GetComponent<StageBasicPopup>();
		TestEnv.RunUntil(() => stages.GetStageObj("StageBasicPopup") != null && popup().sp_txt_text.text == "Hello", 2f);
		Assert.Equal("StageBasicPopup", stages.CurPopupName);
		Assert.Same(canvas.transform, popup().transform.parent);
		Assert.Equal("Hello", popup().sp_txt_text.text);
		Assert.Equal(11, canvas.sortingOrder);
		// Opening the popup must not hide the stage underneath it.
		Assert.True(home.activeInHierarchy);

		EngineConsole.Run(new StringReader("tap Button_OK"));
		TestEnv.RunUntil(() => stages.IsEndPopupOpen(), 2f);
		Assert.Equal("Yes", answer);
		Assert.False(popup().gameObject.activeSelf);
		Assert.Equal(-999, canvas.sortingOrder);
		Assert.Equal(string.Empty, stages.CurPopupName);
		Assert.Equal("StageHome", stages.CurStageOrPopup);
		Assert.True(home.activeInHierarchy);
		Assert.Empty(errors);
	}

	class Heard : MonoBehaviour, IListener
	{
		public List<string> log;

		public bool HandleEvent(string eventName, object data)
		{
			log.Add(name + ":" + eventName);
			return true;
		}
	}

	[Fact]
	public void ListenersHearInPriorityOrderAndDestroyedOnesAreSkipped()
	{
		List<string> log = new List<string>();
		// gone and first share priority 0, but gone is destroyed before the event is sent. The log
		// must therefore read first, then second at priority 1, then late at priority 2.
		foreach (var (name, priority) in new[] { ("late", 2), ("gone", 0), ("first", 0), ("second", 1) })
		{
			Heard listener = new GameObject(name).AddComponent<Heard>();
			listener.log = log;
			ListenerManager.instance.AddListener(listener, priority);
		}
		UnityEngine.Object.Destroy(GameObject.Find("gone"));
		// Destroy takes effect only at the end of a frame, so one step is needed before the
		// destroyed listener is gone.
		EngineLoop.Step();

		ListenerManager.instance.SendDirectEvent("Ping");
		Assert.Equal(new[] { "first:Ping", "second:Ping", "late:Ping" }, log);
	}

	[Fact]
	public void SingletonsLiveUnderTheSingletonRootAndDestroyingItResetsThem()
	{
		StageMgr first = StageMgr.instance;
		GameObject root = GameObject.Find("Singleton");
		Assert.Same(root.transform, first.transform.parent);

		// After the root is destroyed and one frame passes, the next access to instance must
		// create a new StageMgr under a new Singleton root.
		UnityEngine.Object.Destroy(root);
		EngineLoop.Step();
		Assert.NotSame(first, StageMgr.instance);
		Assert.Equal("Singleton", StageMgr.instance.transform.parent.name);
	}
}
