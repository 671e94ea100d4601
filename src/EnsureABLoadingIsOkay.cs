/*
 * Integration test for asset bundle patch loading. When patch files are placed on SA for offline
 * mode, it registers the Object, Sprite and UI patch files as built in, starts loading all three,
 * and passes once the loader reports completion. Otherwise it passes at once.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

[IntegrationTest.SucceedWithAssertions]
[IntegrationTest.Timeout(60)]
[IntegrationTest.DynamicTest("MakePatchIntegrationTestingScene")]
public class EnsureABLoadingIsOkay : MonoBehaviour
{
	void Start()
	{
		if (!GameDefine.PlacePatchFileOnSAForOfflineMode)
		{
			Debug.Log("GameDefine.PlacePatchFileOnSAForOfflineMode is false");
			// With the flag off there is nothing to load, so the test passes here instead of
			// running until the 60-second timeout.
			IntegrationTest.Pass(gameObject);
			return;
		}

		// These are registered before the three load states are set to LoadData_Start below.
		MonoSingleton<DataMgr>.instance.ListPatchFileThatIsInSA_BecauseItIsBuiltInFile.Add(GameDefine.EnumPatchFile.Object);
		MonoSingleton<DataMgr>.instance.ListPatchFileThatIsInSA_BecauseItIsBuiltInFile.Add(GameDefine.EnumPatchFile.Sprite);
		MonoSingleton<DataMgr>.instance.ListPatchFileThatIsInSA_BecauseItIsBuiltInFile.Add(GameDefine.EnumPatchFile.UI);

		UTIL.downloadGoogleDocsDirectly = 0;// BM:서버 롤백  을 하고 에셋번들 체크 인테그레이션 테스팅 디펜드 관련의해서 꺼버림.
		MonoSingleton<LoadDataMgr>.instance.Load_UI = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.Load_Sprite = LoadDataMgr.enumLoadData.LoadData_Start;
		MonoSingleton<LoadDataMgr>.instance.Load_Object = LoadDataMgr.enumLoadData.LoadData_Start;

		// Pass is reached only through notifyLoaded, so if loading never completes the test runs
		// until its timeout.
		MonoSingleton<LoadDataMgr>.instance.notifyLoaded += () => {IntegrationTest.Pass(gameObject);};
	}
}
