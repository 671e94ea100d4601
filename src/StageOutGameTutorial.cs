/*
 * Runs the out-of-game tutorial lobby stage. On init it clears a stored relay item id, turns
 * multi-touch off, puts the character model at its lobby position and registers with
 * ListenerManager. It then either shows a one-button popup that quits the app, when TutorialMgr
 * reports a server error, or broadcasts the tutorial start event. Button clicks are routed by
 * GameObject name: they open or close the shop, character and guide popups and send tutorial
 * events. The character model moves between two positions depending on whether a popup covers the
 * lobby, and GachaFirstClick keeps the draw-open and skill-up buttons from firing twice.
 */
using UnityEngine;
using RennoTro;
using UnityEngine.UI;

public class StageOutGameTutorial : Stage,IListener 
{
    /// <summary>
    /// Set by the first click on either sp_obj_DrawOpen02 or sp_obj_CharacterSkillBtn, so any later
    /// click on either of them returns early. Only sp_obj_ShopCloseBtn clears it.
    /// </summary>
    private bool GachaFirstClick;

    /// <summary>
    /// Character position while a popup is open, 144 units below LobbyCharacterPos (the origin).
    /// The model is reset to LobbyCharacterPos when a popup closes.
    /// </summary>
    private Vector3 PopupOpenCharacterPos = new Vector3(0, -144, 0);
    private Vector3 LobbyCharacterPos = Vector3.zero;

    //UI
    public GameObject sp_obj_Tutorial { get; set; }
    public Text sp_txt_tutorialTextBox { get; set; }
    public GameObject sp_obj_ShopHand { get; set; }
    public GameObject sp_obj_ShopBtn { get; set; }
    public GameObject sp_obj_tutorial_Image_Balloon { get; set; }
    public GameObject sp_obj_tutorial_Image_Jake01 { get; set; }
    public GameObject sp_obj_tutorial_Image_Jake02 { get; set; }
    public GameObject sp_obj_tutorial_Image_Jake03 { get; set; }
    public GameObject sp_obj_ShopDraw { get; set; }
    public GameObject sp_obj_ShopDrawNonClick { get; set; }
    public GameObject sp_obj_DrawOpen01 { get; set; }
    public GameObject sp_obj_DrawOpen02 { get; set; }
    public GameObject sp_obj_DrawHand { get; set; }
    public GameObject sp_obj_ShopCloseBtn { get; set; }
    public GameObject sp_obj_ShopCloseHand { get; set; }
    public GameObject sp_obj_CharacterBtn { get; set; }
    public GameObject sp_obj_CharacterNonClickBtn { get; set; }
    public GameObject sp_obj_CharacterHand { get; set; }
    public GameObject sp_obj_FinnBtn { get; set; }
    public GameObject sp_obj_CharacterSkill { get; set; }
    public GameObject sp_obj_CharacterSkillBtn { get; set; }
    public GameObject sp_obj_CharacterSkillHand { get; set; }
    public GameObject sp_obj_CharacterPos { get; set; }
    public GameObject sp_obj_ShopBtnNonClick { get; set; }
    public GameObject sp_obj_GuideIcon { get; set; }
    public GameObject sp_obj_NonClickGuideBtn { get; set; }
    public GameObject sp_obj_GuideLine { get; set; }
    public GameObject sp_obj_GuideHand { get; set; }
    
    /// <summary>
    /// Accepts every event and does nothing with it, returning true for any name.
    /// </summary>
    bool IListener.HandleEvent( string eventName, object data )
    {
        return true;
    }

    public override void init()
    {
        PlayerPrefs.SetString("Relay_PlayedItemId", string.Empty);
        // Multi-touch is switched off here, while OnEnable switches it back on whenever the object
        // becomes active.
        Input.multiTouchEnabled = false;

        sp_obj_CharacterPos.transform.localPosition = LobbyCharacterPos;
        
        // Registration happens before the start event is sent below.
        MonoSingleton<ListenerManager>.instance.AddListener(this);

        if (MonoSingleton<TutorialMgr>.instance.GetTutorialServerError())
        {
            // Hides the tutorial stage so only the error popup is visible. The popup callback
            // quits the application whatever string it receives.
            gameObject.SetActive(false);
            string message = LocalizationMgr.GetMessage(-1);

            MonoSingleton<StageMgr>.instance.OpenPopup(
                "StageBasicPopup",
                RennoTro.UTIL.Hash("Type", "OneBtn", "Text", message),
                (str) =>
                {
                    Application.Quit();
                }, false);
        }
        else
        {
            // The event name is used exactly as spelled, so listeners must match this string.
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("OutCameTutorialStart");
        }

		RennoTro.BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        // When this unshown helper returns true, the click is consumed and no case below runs.
        if (EnsureButtonIsBlockedByTutorial(go)) return;

        switch (go.name)
        {
            case "sp_obj_ShopBtn":
                // Ignores the click if the shop is already the current popup, so it is never
                // opened twice.
                if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageShop")
                {
                    return;
                }
                MonoSingleton<StageMgr>.instance.OpenPopup("StageShop",
                    RennoTro.UTIL.Hash("Type", "Draw"),
                    ( str ) =>
                    {
                    }, false);
                MonoSingleton<ListenerManager>.instance.SendDirectEvent("OutGameShopOpenClick");
                // Moves the character down only after the shop popup has been requested.
                sp_obj_CharacterPos.transform.localPosition = PopupOpenCharacterPos;
                break;

            case "sp_obj_ShopDraw":
                //뽑기 버튼
               
                MonoSingleton<ListenerManager>.instance.SendDirectEvent("TutorialGachaBtnClick");
                break;

            case "sp_obj_DrawOpen02"://뽑기 버튼
                {
                    // The flag is checked before it is set, so only the first click sends
                    // TutorialBtnClick and closes the popup.
                    if (GachaFirstClick) return;
                    GachaFirstClick = true;
                    MonoSingleton<ListenerManager>.instance.SendDirectEvent("TutorialBtnClick");
                    // Closes the shop popup and returns the character to the lobby position.
                    MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                    sp_obj_CharacterPos.transform.localPosition = LobbyCharacterPos;

                    break;
                }

            case "sp_obj_ShopCloseBtn":
                {
                    // Clearing the flag lets the draw-open and skill-up buttons fire once more.
                    GachaFirstClick = false;
                    MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                    MonoSingleton<ListenerManager>.instance.SendDirectEvent("TutorialBtnClick");

                    sp_obj_CharacterPos.transform.localPosition = LobbyCharacterPos;

                    break;
                }


            case "sp_obj_CharacterBtn":
                {
                    // Opens the character setup popup with no parameters and an empty callback.
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageSetCharacter", null,
                    (str) =>
                    {
                    }, false);

                    sp_obj_CharacterPos.transform.localPosition = PopupOpenCharacterPos;
                    break;
                }
   
            case "sp_obj_CharacterSkillBtn":
                {
                    // Shares GachaFirstClick with the draw-open button, so a click on either one
                    // blocks the other until the shop close button resets it.
                    if (GachaFirstClick) return;
                    GachaFirstClick = true;
                    MonoSingleton<ListenerManager>.instance.SendDirectEvent("TutorialCharacterSkillUp");
                    break;
                }
            case "sp_obj_GuideIcon":
                {
                    // The guide icon is disabled before the guide quest popup opens, so a second
                    // click cannot open it again. Nothing in this class re-enables it.
                    sp_obj_GuideIcon.GetComponent<Button>().interactable = false;
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageGuideQuest", null,
                    (str) =>
                    {
                    }, false);
                    sp_obj_CharacterPos.transform.localPosition = PopupOpenCharacterPos;
                    break;
                }


        }
    }

    /// <summary>
    /// Unity calls this each time the object is enabled.
    /// </summary>
    void OnEnable()
    {
        Input.multiTouchEnabled = true;
    }
}
