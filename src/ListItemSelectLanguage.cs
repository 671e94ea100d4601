/// <summary>
/// Displays one selectable language entry. SyncItemData maps a language name to the enum, and
/// SetData shows its display name from the string config key LanguageNew_&lt;enum&gt;. Tapping the
/// background opens a Yes/No confirmation. On "Yes", the language is saved, the help SDK language
/// is updated and ReLoginScene is loaded, so the change takes effect through a fresh login.
/// </summary>
public class ListItemSelectLanguage : RennoTro.ListItem
{
	public UnityEngine.UI.Text sp_txt_Language { get; set; }

	public UnityEngine.GameObject sp_obj_ToggleOn { get; set; }

	public UnityEngine.GameObject sp_obj_ToggleOff { get; set; }

	private LocalizationMgr.ELanguage eLanguage;

	private StagePopupSelectLanguage.CallBack refreshCallback;

	public override void init()
	{
	}

	public override void OnListItemActivated()
	{
		SetData();
	}

	public override void OnBtnClickEvent(UnityEngine.GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch (go.name)
		{
		case "Image_Bg":
			RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.OpenPopup("StageBasicPopup", RennoTro.UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50048)), OnChangeLanguageConfirm);
			break;
		}
	}

	private void OnChangeLanguageConfirm(string str)
	{
		// Any other answer leaves the language unchanged.
		if (str == "Yes")
		{
			LocalizationMgr.SetselectedLanguage(eLanguage);
			NativeHelperContainer.helpshiftHelper.SetSDKLanguage(eLanguage);
			UnityEngine.SceneManagement.SceneManager.LoadScene("ReLoginScene");
		}
	}

	public void SyncItemData(string language, StagePopupSelectLanguage.CallBack callback)
	{
		refreshCallback = callback;
		// Names that are not members of ELanguage become None, so SetData then looks up
		// "LanguageNew_None".
		if (ZenvoMex.Utils.IsEnumParseName(typeof(LocalizationMgr.ELanguage), language))
		{
			eLanguage = (LocalizationMgr.ELanguage)(int)System.Enum.Parse(typeof(LocalizationMgr.ELanguage), language);
		}
		else
		{
			eLanguage = LocalizationMgr.ELanguage.None;
		}
	}

	private void SetData()
	{
		string stringConfigData = RennoTro.MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData(string.Format("LanguageNew_{0}", eLanguage.ToString()));
		// An empty config value leaves the existing label text in place.
		if (stringConfigData != string.Empty)
		{
			sp_txt_Language.text = stringConfigData;
		}
	}

	public void SetToggle(bool active)
	{
		// Exactly one of the on/off objects is active at a time.
		sp_obj_ToggleOn.SetActive(active);
		sp_obj_ToggleOff.SetActive(!active);
	}

	public LocalizationMgr.ELanguage GetLanguage()
	{
		return eLanguage;
	}
}
