/*
 * Shows a confirmation popup for boasting to friends. OnPopupOpened reads the friend list,
 * template id and value from the hash, builds a message naming every friend, and re-enables both
 * buttons. Confirm disables the buttons and sends a game message through PlayerDataMgr. On success
 * it stores the friend count and, for each friend, the platform id and the local time in
 * PlayerPrefs. Cancel or close first dismisses a toast that sits on top, then closes this popup
 * and reports "No". init stores SetClearUI in the static m_ClearUIHandler, so other code can raise
 * a toast whose "No" result clears the list and closes the current popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RennoTro;
using static ZenvoMex.HttpNetwork;
using ZenvoMex;
using UnityEngine.UI;


public class StagePopupBoast : Stage
{
    /// <summary>
    /// Passed unchanged to SendKaKaoGameMessage together with the friend list.
    /// </summary>
    private int id;
    private long value;

    private List<PlayerData.UserFriend> m_FriendsList = new List<PlayerData.UserFriend>();

    //UI
    public Text sp_txt_MainInfo { get; set; }

    public Text sp_txt_CancleBtnTitle { get; set; }
    public Text sp_txt_ConfirmBtnTitle { get; set; }

    public GameObject sp_obj_Complate { get; set; }
    public Text sp_txt_ComplateInfo { get; set; }

    public Button sp_btn_Cancel { get; set; }
    public Button sp_btn_Confirm { get; set; }

    public delegate void ClearUI();
    /// <summary>
    /// Static, so it points at SetClearUI of whichever instance ran init last.
    /// </summary>
    public static ClearUI m_ClearUIHandler;

    void SetClearUI()
    {
        // Prevents a second toast from stacking on top of an existing one.
        if (MonoSingleton<StageMgr>.instance.CurPopupName != "StageToast")
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageToast",
                            RennoTro.UTIL.Hash("TextInfo", LocalizationMgr.GetMessage(12342), "LocalPosition", new Vector3(-2.9f, 65.5f, 0)),
                            (str) =>
                            {
                                // Only the "No" result clears the friend list and closes the
                                // current popup.
                                if (str == "No")
                                {
                                    m_FriendsList.Clear();
                                    MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                                }
                            }, false);
        }
    }

    public override void init()
    {

        m_ClearUIHandler = SetClearUI;

        sp_txt_CancleBtnTitle.text = LocalizationMgr.GetMessage((int)MsgID.boast_cancel);
        sp_txt_ConfirmBtnTitle.text = LocalizationMgr.GetMessage(11210);
        sp_txt_ComplateInfo.text = LocalizationMgr.GetMessage(11215);
    }

    public override void OnPopupOpened(System.Collections.Hashtable hash, System.Action<string> callback)
    {
        // Each key is optional. A missing key keeps the value from an earlier opening.
        if (hash.ContainsKey("FriendsInfo"))
        {
            // These are unboxing casts: "Value" must hold a boxed long (a boxed int throws
            // InvalidCastException), and the same holds for "TemplateId" with int.
            m_FriendsList = (List<PlayerData.UserFriend>)hash["FriendsInfo"];
        }
        if (hash.ContainsKey("TemplateId"))
        {
            id = (int)hash["TemplateId"];
        }
        if (hash.ContainsKey("Value"))
        {
            value = (long)hash["Value"];
        }

        SettingUI();
        // Both buttons are re-enabled on every opening, because Confirm disables them and its
        // callback does not enable them again.
        sp_btn_Cancel.interactable = true;
        sp_btn_Confirm.interactable = true;

        RennoTro.BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    protected override void setVariable()
    {
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Close":
            case "sp_btn_Cancel":
                // When a toast is on top it is closed first, so the following close removes this
                // popup.
                if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageToast")
                {
                    MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                }
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);


                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
            case "sp_btn_Confirm":
                {
                    // With an empty or null list nothing is sent and both buttons stay enabled.
                    if (m_FriendsList == null || m_FriendsList.Count <= 0)
                    {
                        return;
                    }
                    sp_btn_Cancel.interactable = false;
                    sp_btn_Confirm.interactable = false;
                    MonoSingleton<PlayerDataMgr>.instance.SendKaKaoGameMessage(m_FriendsList, id, value,
                        (Packet packet, bool success) =>
                        {
                            if(success)
                            {
                                // The stored count is overwritten with this batch's size, and each
                                // friend gets keys suffixed with their platform id.
                                PlayerPrefs.SetInt("BoastKakaoCount", m_FriendsList.Count);
                                for (int i = 0; i < m_FriendsList.Count; i++)
                                {
                                    PlayerPrefs.SetString("BoastKakao_PlatID_" + m_FriendsList[i].PlatformId, m_FriendsList[i].PlatformId);
                                    // DateTime.Now.ToString() uses the current culture's format,
                                    // so the stored text depends on device settings.
                                    PlayerPrefs.SetString("BoastKakao_Time_" + m_FriendsList[i].PlatformId, System.DateTime.Now.ToString());

                                }
                            }
                        }
                        );

                    break;
                }

        }
    }  

    void SettingUI()
    {
        string nameTxt = string.Empty;

        // For friends A and B, this builds message 11208 for A, a comma, then message 11208 for B.
        // That text and the count 2 are then passed to message 12341.
        for (int i = 0; i < m_FriendsList.Count; i++)
        {
            nameTxt += LocalizationMgr.GetMessage(11208, m_FriendsList[i].NickName);
            if (i + 1 < m_FriendsList.Count)
            {
                nameTxt += ",";
            }
        }
        sp_txt_MainInfo.text = LocalizationMgr.GetMessage(12341, nameTxt, m_FriendsList.Count);
    }
}
