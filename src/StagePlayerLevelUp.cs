/*
 * Shows the player level-up popup. init collects the three reward slots into parallel lists, looks
 * up or creates the effect objects once, and registers as a listener. Each time the popup opens,
 * it plays a sound and fills the reward slots for the current player level. It also sets the level
 * text and starts a coroutine that shows the level-up effect and then, 1.3 seconds later, the
 * sub-UI panel. Pressing Confirm, or disabling the object, hides those effects and stops the
 * sound. Confirm also closes the popup, clears the level-up flag in OngoingGameDataMgr and reports
 * "No" to the caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RennoTro;
using UnityEngine.UI;
using ZenvoMex;
using static ZenvoMex.HttpNetwork;

public class StagePlayerLevelUp : Stage, IListener
{
    private Text PlayerLevelText;
    private Text Title;

    //effect 
    private GameObject SubUiLevelup;
    private GameObject LevelUpEffect;
    private GameObject WhiteOutEffect;

    /// <summary>
    /// These five lists are parallel: entries at the same index (0 to 2) make up one reward slot.
    /// </summary>
    List<GameObject> m_RewardObject = new List<GameObject>();
    List<Image> m_RewardFrame = new List<Image>();
    List<Image> m_RewardIcon = new List<Image>();
    List<Text> m_RewardName = new List<Text>();
    List<Text> m_RewaedCount = new List<Text>();

    public Text sp_txt_Info { get; set; }
    public Image sp_img_RewardFrame1 { get; set; }
    public Image sp_img_RewardFrame2 { get; set; }
    public Image sp_img_RewardFrame3 { get; set; }

    public Image sp_img_RewardIcon1 { get; set; }
    public Image sp_img_RewardIcon2 { get; set; }
    public Image sp_img_RewardIcon3 { get; set; }

    public Text sp_txt_RewardName1 { get; set; }
    public Text sp_txt_RewardName2 { get; set; }
    public Text sp_txt_RewardName3 { get; set; }

    public Text sp_txt_RewardCount1 { get; set; }
    public Text sp_txt_RewardCount2 { get; set; }
    public Text sp_txt_RewardCount3 { get; set; }

    public Text sp_txt_BtnTitle { get; set; }

    public override void init()
    {
        // Slots are added in the order 1, 2, 3 to every list, because LevelUpReward indexes all
        // five lists together.
        m_RewardObject.Add(sp_img_RewardFrame1.transform.gameObject);
        m_RewardObject.Add(sp_img_RewardFrame2.transform.gameObject);
        m_RewardObject.Add(sp_img_RewardFrame3.transform.gameObject);

        m_RewardFrame.Add(sp_img_RewardFrame1);
        m_RewardFrame.Add(sp_img_RewardFrame2);
        m_RewardFrame.Add(sp_img_RewardFrame3);

        m_RewardIcon.Add(sp_img_RewardIcon1);
        m_RewardIcon.Add(sp_img_RewardIcon2);
        m_RewardIcon.Add(sp_img_RewardIcon3);

        m_RewardName.Add(sp_txt_RewardName1);
        m_RewardName.Add(sp_txt_RewardName2);
        m_RewardName.Add(sp_txt_RewardName3);

        m_RewaedCount.Add(sp_txt_RewardCount1);
        m_RewaedCount.Add(sp_txt_RewardCount2);
        m_RewaedCount.Add(sp_txt_RewardCount3);

        // FirstInit runs only after the slot lists are filled, and it needs the sp_ properties
        // already assigned.
        FirstInit();
        MonoSingleton<ListenerManager>.instance.AddListener(this);
    }

    public override void OnPopupOpened(System.Collections.Hashtable hash, System.Action<string> callback)
    {
        // The callback is stored so the Confirm button can report back when the popup closes.
        PopupCallback = callback;

        SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "TeamLevelUp");
        LevelUpReward();

        // Message 11211 is formatted with the current player level.
        PlayerLevelText.text =  LocalizationMgr.GetMessage(11211,MonoSingleton<PlayerData>.instance.PlayerLevel);
        StartCoroutine(EffectController());
        RennoTro.BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    protected override void setVariable()
    {
    }

    bool IListener.HandleEvent(string eventName, object data)
    {
        return true;
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Confirm":
                // Effects and sound are stopped before the popup is closed.
                Clear();
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
				MonoSingleton<OngoingGameDataMgr>.instance.LevelupPopupOpen = false;
                if (PopupCallback != null)
                {
                    // Confirm always reports "No" to the opener.
                    PopupCallback("No");
                }
                break;
        }
    }

    void OnDisable()
    {
        // Also clears on disable, so the effects and sound stop even when the popup is hidden
        // without pressing Confirm.
        Clear();
    }

    void Clear()
    {
        // SubUiLevelup stays null until FirstInit runs, and the other three effects are assigned
        // in that same call.
        if (SubUiLevelup != null)
        {
            SubUiLevelup.SetActive(false);
            LevelUpEffect.SetActive(false);
            WhiteOutEffect.SetActive(false);
            SoundMgr.StopSoundsByName(ESOUND_TYPE.UI, "TeamLevelUp");
        }
    }

    void FirstInit()
    {
        // GameObject.Find returns null when no object has that name, and then the .transform
        // access throws a NullReferenceException, so the canvas must exist before init.
        SubUiLevelup = GameObject.Find("d10_SubUIPopupCanvas").transform.FindChild("SubUIPlayerLevelUp").gameObject;
        WhiteOutEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_white_out",Vector3.zero, Vector3.one);
        // Creates a separate instance of the prefab and hides it until EffectController activates
        // it.
        LevelUpEffect = Instantiate(MonoSingleton<ObjectMgr>.instance.GetObject("UI_team_levelup"), Vector3.zero, Quaternion.identity);
        LevelUpEffect.SetActive(false);
        WhiteOutEffect.SetActive(false);

        // The next two lines position and scale the effect's parent transform, not the effect
        // itself.
        Radical.SetParent(LevelUpEffect, new GameObject("PlayerLevelUpEffect"));
        LevelUpEffect.transform.parent.localPosition = new Vector3(-0.54f, -2.52f, 0);
        LevelUpEffect.transform.parent.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        PlayerLevelText = SubUiLevelup.transform.FindChild("Text_Level").GetComponent<Text>();
        Title = SubUiLevelup.transform.FindChild("Text_Title").GetComponent<Text>();
        // Places the panel at a fixed local offset of (4, 4).
        SubUiLevelup.transform.localPosition = new Vector3(4f, 4f, 0f);
        Title.text = LocalizationMgr.GetMessage(11214);
        sp_txt_Info.text = LocalizationMgr.GetMessage(11212);
        sp_txt_BtnTitle.text = LocalizationMgr.GetMessage(11216);
    }

    /// <summary>
    /// The effect appears first and the text panel follows 1.3 seconds later.
    /// </summary>
    IEnumerator EffectController()
    {
        LevelUpEffect.SetActive(true);
        yield return new WaitForSeconds(1.3f);
        SubUiLevelup.SetActive(true);
    }

    /// <summary>
    /// Fills the reward slots with the rewards listed for the current player level.
    /// </summary>
    private void LevelUpReward()
    {
        List<PlayerLevelUpRewardInfo> RewardList = MonoSingleton<PlayerLevelUpInfoTableMgr>.instance.GetPlayerLevelUpRewardList(MonoSingleton<PlayerData>.instance.PlayerLevel);
        // Hides the unused trailing slots. For example, one reward leaves slot 0 for the second
        // loop and hides slots 1 and 2.
        for (int i = RewardList.Count; i < m_RewardObject.Count; i++)
        {
            m_RewardObject[i].SetActive(false);
        }

        for (int i=0;i< RewardList.Count; i++)
        {
            ItemInfo ItemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(RewardList[i].ItemId);
            m_RewardObject[i].SetActive(true);
            // The item grade sets the frame and name colours through the lobby handler. The name
            // text is assigned afterwards.
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(ItemData.Grade, m_RewardFrame[i], m_RewardName[i]);
            m_RewardName[i].text = ItemData.Name;
            // With no icon the slot keeps whatever sprite it showed before.
            if (ItemData.Icon != null)
            {
                m_RewardIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(ItemData.Icon);
            }
            // Message 10216 is formatted with the reward's quantity.
            m_RewaedCount[i].text = LocalizationMgr.GetMessage(10216, RewardList[i].Number);
        }
    }
}
