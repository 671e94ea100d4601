/*
 * Builds every scene in code instead of from scene files. Start maps each scene name to a builder
 * method, loads the first scene and steps the engine loop once. Main then either hands control to
 * an integration test runner that the loaded scene created, or reads console input until it ends.
 * Builders create cameras, canvases and views, reading each view from a prefab JSON file under the
 * streaming assets folder. The scroll test scenes also load a cell prefab from the ui.unity3d
 * bundle and give it to the tester view.
 */
using System;
using System.IO;
using RennoTro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: what Unity does at launch. It registers the scenes the game loads by name, each placing
// the objects its scene holds, loads SplashScene and runs the frame loop, driven by the console.
public static class Program
{
	/// <summary>
	/// These views are placed in this order on the main camera's canvas at sorting order 0, so each
	/// later one becomes a later sibling of the earlier ones.
	/// </summary>
	static readonly string[] SplashStages = { "StageCI", "StageBI", "StageBlind", "StageLoadingIndicator" };
	/// <summary>
	/// These popups go on the sub UI camera's d11 canvas (sorting order 11); the d10 canvas of the
	/// same camera is created empty.
	/// </summary>
	static readonly string[] SplashPopups = { "StageBasicPopup", "StageTermsOfUse", "StageAgePopup", "StageToast", "StageWebView" };

	// The argument names the first scene; a scene of integration tests runs them and exits 1 when one fails.
	public static int Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "SplashScene");
		// Only the two integration test scenes create an IntegrationTestRunner, so finding one
		// decides between test mode and the interactive console.
		IntegrationTestRunner tests = UnityEngine.Object.FindObjectOfType<IntegrationTestRunner>();
		if (tests != null)
		{
			return tests.RunToEnd();
		}
		// Reads commands from standard input until it ends; Quit then runs, and the process exits
		// with 0.
		EngineConsole.Run(Console.In);
		EngineConsole.Quit();
		return 0;
	}

	public static void Start(string firstScene = "SplashScene")
	{
		SceneManager.RegisterScene("SplashScene", BuildSplashScene);
		SceneManager.RegisterScene("ReLoginScene", () => new GameObject("ReLogin").AddComponent<ReLogin>());
		SceneManager.RegisterScene("MakePatchIntegrationTestingScene", () => new GameObject("TestRunner").AddComponent<IntegrationTestRunner>());
		SceneManager.RegisterScene("OutGameIntegrationTestingScene", BuildOutGameIntegrationTestingScene);
		SceneManager.RegisterScene("DynamicScrollTestScene", () => BuildScrollTestScene("DynamicScrollTester", "ScrollTesterCell"));
		// Registers LoopScrollTestScene1 to LoopScrollTestScene3, paired with the cells
		// ScrollTesterCell1 to ScrollTesterCell3.
		for (int n = 1; n <= 3; n++)
		{
			// The cell name is copied into a per-iteration variable so each lambda keeps its own
			// name. Capturing n instead would give every scene n's final value, 4.
			string cell = "ScrollTesterCell" + n;
			SceneManager.RegisterScene("LoopScrollTestScene" + n, () => BuildScrollTestScene("LoopScrollTester", cell));
		}
		SceneManager.LoadScene(firstScene);
		// Steps the loop once right after the load, before Main searches the new scene or starts
		// the console.
		EngineLoop.Step();
	}

	static void BuildOutGameIntegrationTestingScene()
	{
		new GameObject("KakaoTester").AddComponent<KakaoTester>();
		new GameObject("TestRunner").AddComponent<IntegrationTestRunner>();
	}

	static void BuildSplashScene()
	{
		// Singleton carries DontDestroyOnLoadComp, so it can outlive a scene change; this check
		// keeps a second one from being made when the splash scene is built again.
		if (GameObject.Find("Singleton") == null)
		{
			new GameObject("Singleton").AddComponent<DontDestroyOnLoadComp>();
		}
		Camera main = new GameObject("Main Camera").AddComponent<Camera>();
		// The tag lets Camera.main find this camera.
		main.tag = "MainCamera";
		Camera subUI = new GameObject("d3_SubUICamera").AddComponent<Camera>();
		// The camera becomes a child of CharacterCamera; false keeps its local transform rather
		// than its world one.
		new GameObject("Camera").AddComponent<Camera>().transform.SetParent(new GameObject("CharacterCamera").transform, false);
		// Active_CharacterController finds this empty object by name and parents the character and
		// buddy models to it.
		new GameObject("CharacterParent");
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("UINotificationMgr").AddComponent<UINotificationMgr>();

		// The stage views go on the main camera's canvas at order 0, and the popups on the sub UI
		// camera's canvas at order 11.
		Transform stages = NewCanvas("Canvas", main, 0);
		Transform popups = NewCanvas("d11_SubUIPopupCanvas", subUI, 11);
		NewCanvas("d10_SubUIPopupCanvas", subUI, 10);
		foreach (string name in SplashStages)
		{
			PlaceView(name, stages);
		}
		foreach (string name in SplashPopups)
		{
			PlaceView(name, popups);
		}

		GameObject builders = new GameObject("UIBuilder");
		// The builders are added while the object is inactive, so none of their Awake calls run
		// yet. Reactivating it wakes all three together, with only UIBuilderInit left enabled.
		builders.SetActive(false);
		builders.AddComponent<UIBuilderInit>();
		builders.AddComponent<UIBuilderOutGame>().enabled = false;
		builders.AddComponent<UIBuilderInGame>().enabled = false;
		builders.SetActive(true);
	}

	// A scroll tester on a canvas, making its cells from the cell view.
	static void BuildScrollTestScene(string tester, string cell)
	{
		Camera main = new GameObject("Main Camera").AddComponent<Camera>();
		main.tag = "MainCamera";
		new GameObject("EventSystem").AddComponent<EventSystem>();
		GameObject view = PlaceView(tester, NewCanvas("Canvas", main, 0));
		// Loads the bundle file on each call and takes the cell prefab from it by name.
		GameObject item = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "ui.unity3d")).LoadAsset<GameObject>(cell);
		// A view without a LoopScrollTester is treated as a DynamicScrollTester.
		LoopScrollTester loop = view.GetComponent<LoopScrollTester>();
		if (loop != null)
		{
			loop._item = item;
		}
		else
		{
			view.GetComponent<DynamicScrollTester>()._item = item;
		}
	}

	static Transform NewCanvas(string name, Camera camera, int sortingOrder)
	{
		Canvas canvas = new GameObject(name).AddComponent<Canvas>();
		// ScreenSpaceCamera draws the canvas through the given camera; a higher sortingOrder draws
		// over lower ones.
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = camera;
		canvas.sortingOrder = sortingOrder;
		return canvas.transform;
	}

	static GameObject PlaceView(string name, Transform parent)
	{
		// For example, the view StageCI is read from ui.unity3d/StageCI.prefab.json under the
		// streaming assets path.
		string path = Path.Combine(Application.streamingAssetsPath, "ui.unity3d", name + ".prefab.json");
		GameObject view = ViewLoader.Build(File.ReadAllText(path));
		// false keeps the view's local layout instead of its world position when it is parented.
		view.transform.SetParent(parent, false);
		return view;
	}
}
