/*
 * Runs a popup with two modes, chosen by the "Type" entry passed on opening: "Nickname" edits the
 * player's nickname, and any other value redeems a coupon code. OnPopupOpened stores the type and
 * calls SetData to switch panels and labels, while loop strips surrogate characters from both
 * input fields every frame. The confirm button validates the active field locally, then hands it
 * to PlayerDataMgr. Only a successful reply runs the stored callback and closes the popup; a
 * failed reply leaves it open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using RennoTro;

public class StagePopupTextField : Stage, IListener
{
    /// <summary>
    /// Parameterless callback taken from the "Callback" entry of the opening hashtable and run
    /// after a successful rename or coupon redemption.
    /// </summary>
    public delegate void CallBack();

    const string STR_MAX_NICKNAME_LENGTH = "MaxNickNameLength";
    const string STR_GLOBAL_MAX_NICKNAME_LENGTH = "GlobalMaxNickNameLength";

    public CallBack m_callback;
    public InputField InputField_NickName;
    public InputField InputField_Coupon;
    string m_popupType;
    string m_guidequstType;

    public Text sp_txt_Notice { get; set; }
    public GameObject sp_obj_NickName { get; set; }
    public Image sp_img_IconDia { get; set; }
    public Text sp_txt_CountDigit { get; set; }
    public GameObject sp_obj_NickChange { get; set; }
    public Text sp_txt_NeedChange { get; set; }
    public Text sp_txt_FirstChangeNick { get; set; }
    public Text sp_txt_ChangeNickname { get; set; }
    public Text sp_txt_InputFieldTitle { get; set; }
    public Text sp_txt_Placeholder { get; set; }
    public Text sp_txt_CouponPlaceholder { get; set; }
    public Text sp_txt_Confirm { get; set; }
    public GameObject sp_obj_Coupon { get; set; }
    public Text sp_txt_CouponCode { get; set; }

    public override void init()
    {
        // HandleEvent below returns true for every event, so registering adds no behaviour of its
        // own.
        MonoSingleton<ListenerManager>.instance.AddListener((IListener)this);
        // Each InputField is found as the parent of its displayed Text, so the prefab must keep
        // each Text as a direct child of its field.
        InputField_NickName = sp_txt_ChangeNickname.transform.parent.GetComponent<InputField>();
        InputField_Coupon = sp_txt_CouponCode.transform.parent.GetComponent<InputField>();
        InputField_NickName.contentType = InputField.ContentType.Name;
        sp_txt_FirstChangeNick.text = LocalizationMgr.GetMessage(50032);
    }

    public override void loop()
    {
        base.loop();

        // Runs every frame. Removing surrogate code units (\p{Cs}) strips characters outside the
        // Basic Multilingual Plane, which .NET stores as surrogate pairs: "ab😀" becomes "ab".
        // Empty fields are skipped, so their text is not reassigned.
        if (InputField_NickName != null)
            if (InputField_NickName.text != string.Empty)
            {
                string _sourece = InputField_NickName.text;
                string _result = Regex.Replace(_sourece, @"\p{Cs}", string.Empty);
                InputField_NickName.text = _result;
            }

        if (InputField_Coupon != null)
            if (InputField_Coupon.text != string.Empty)
            {
                string _sourece = InputField_Coupon.text;
                string _result = Regex.Replace(_sourece, @"\p{Cs}", string.Empty);
                InputField_Coupon.text = _result;
            }
    }     

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        PopupCallback = callback;

        // SetData runs as soon as the type is known, before the callback and guide-quest entries
        // are read; without a "Type" entry the panels keep their previous state.
        if (hash.ContainsKey("Type"))
        {
            m_popupType = hash["Type"] as string;
            SetData();
        }

        if (hash.ContainsKey("Callback"))
            m_callback = hash["Callback"] as CallBack;

        // Reset on every opening so a guide-quest tag from an earlier opening does not carry over
        // when the new hashtable lacks one.
        m_guidequstType = string.Empty;
        if(hash.ContainsKey("GuideQuest"))
        {
            m_guidequstType = hash["GuideQuest"] as string;
        }

        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            // Closing reports "Yes" to PopupCallback, while m_callback is not run.
            case "Button_Close":
                {
                    MonoSingleton<StageMgr>.instance.CloseCurPopup();

                    if (PopupCallback != null)
                        PopupCallback("Yes");
                }
                break;

            case "Button_Confirm":
                {
                    // Spaces are removed first. Then every character that is not an ASCII letter
                    // or digit becomes "!", so one Contains check catches any disallowed
                    // character: "Kim_ 1" becomes "Kim_1", then "Kim!1", and is rejected. A
                    // literal "!" is also replaced by "!", so it is rejected too.
                    var nicknameNoSpaces = sp_txt_ChangeNickname.text.Replace(" ",string.Empty);
                    var marked = Regex.Replace(nicknameNoSpaces, "[^0-9a-zA-Z]", "!");

                    var Maxlength = MonoSingleton<ConfigTableMgr>.instance.GetConfigData(STR_GLOBAL_MAX_NICKNAME_LENGTH);

                    // Checks run in a fixed order, and each failure shows a one-button message and
                    // returns: invalid characters, unchanged name, empty name, length out of
                    // range, prohibited word. Only a name that passes all five reaches the server.
                    if (m_popupType == "Nickname")
                    {
                        var minLength = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MinNickNameLength");
                        var FinalNickLenth = nicknameNoSpaces.Length;

                        if (marked.Contains("!"))
                        {                            
                            // Dismissing this message clears both the displayed text and the
                            // InputField so the user starts over.
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50095)), (str) =>                            {
                                sp_txt_ChangeNickname.text = string.Empty;
                                InputField_NickName.text = string.Empty;
                            });

                            return;
                        }

                                               
                        // Compared after space removal, so a typed "Kim 1" matches a stored
                        // "Kim1".
                        if (nicknameNoSpaces == MonoSingleton<PlayerData>.instance.m_NickName)
                        {
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(-108)), (str) =>
                            {


                            });

                            return;
                        }

                        // An empty string passes the character check because it contains no "!",
                        // so emptiness needs this separate test.
                        if (nicknameNoSpaces == string.Empty)
                        {
                            string str_ = LocalizationMgr.GetMessage(-106);
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", str_), (str) =>
                            {
                                
                            });

                            return;
                        }

                        // Length counts UTF-16 code units of the space-free name, and both bounds
                        // are inclusive: with a minimum of 2 and a maximum of 10, lengths 2
                        // through 10 pass.
                        if (FinalNickLenth < minLength || FinalNickLenth > Maxlength)
                        {
                            string str_ = LocalizationMgr.GetMessage(50043);
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", str_), (str) =>
                            {
                                

                            });

                            return;
                        }

                        if (MonoSingleton<ProhibitedNickNameTableMgr>.instance.GetStringContains(nicknameNoSpaces))
                        {
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50076)), (str) =>
                            {                                

                            });

                            return;
                        }

                        // The space-free name is what gets sent, not the typed text.
                        MonoSingleton<PlayerDataMgr>.instance.SetNickName(nicknameNoSpaces, 2, (packet, success) =>
                        {
                            if (success)
                            {
                                // Only a popup opened with GuideQuest "ChangeNickName" counts the
                                // rename toward quest progress, once per success.
                                if( m_guidequstType.Equals("ChangeNickName") )
                                {
                                    MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.ChangeNickName, 1);
                                }

                                // Refreshes the panel from the updated PlayerData, including the
                                // first-change versus cost display, before the opener's callback
                                // runs and the popup closes.
                                SetData();
                                if (m_callback != null)
                                    m_callback();
                                MonoSingleton<StageMgr>.instance.CloseCurPopup();
                            }
                        });
                    }                    
                    else
                    {
                        // Coupon codes get the same test: spaces are ignored, any other
                        // non-alphanumeric character raises the error, and dismissing it clears
                        // both fields.
                        if (Regex.Replace(sp_txt_CouponCode.text.Replace(" ", string.Empty), "[^0-9a-zA-Z]", "!").Contains("!"))
                        {
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50095)), (str) =>
                            {
                                sp_txt_CouponCode.text = string.Empty;
                                InputField_Coupon.text = string.Empty;
                            });

                            return;
                        }

                        // The emptiness test runs on the raw text, spaces included, after the
                        // character test, which an empty code passes.
                        if (sp_txt_CouponCode.text == string.Empty)
                        {
                            string str_ = LocalizationMgr.GetMessage(-205);
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", str_), (str) =>
                            {                                

                            });

                            return;
                        }

                        // The code is sent exactly as displayed, spaces included, and the reply
                        // packet is read as CustomNetwork.CouponReward.
                        MonoSingleton<PlayerDataMgr>.instance.UseCoupon(sp_txt_CouponCode.text, (packet, success) =>
                        {
                            if (success)
                            {
                                var packetdata = packet as CustomNetwork.CouponReward;

                                var rewardItems = new List<PlayerData.UserItem>();
                                for (var i = 0; i < packetdata.rewarditemlist.Length; i++)
                                {
                                    var rewardItem = new PlayerData.UserItem();
                                    rewardItem.ItemId = packetdata.rewarditemlist[i].i;
                                    rewardItem.Number = packetdata.rewarditemlist[i].n;
                                    rewardItems.Add(rewardItem);
                                }

                                // On success the confirmation message opens first; then m_callback
                                // runs and CloseCurPopup is called.
                                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50028)), (str) =>
                                {


                                });


                                if (m_callback != null)
                                    m_callback();
                                MonoSingleton<StageMgr>.instance.CloseCurPopup();
                            }
                        });
                    }
                }
                break;
        }
    }


    /// <summary>
    /// Shows one panel and hides the other, then fills the labels for m_popupType; called on
    /// opening and after a successful rename.
    /// </summary>
    void SetData()
    {
            if (m_popupType == "Nickname")
            {
                sp_obj_NickName.SetActive(true);
                sp_obj_Coupon.SetActive(false);
                sp_txt_Notice.text = LocalizationMgr.GetMessage(50029);

                sp_txt_InputFieldTitle.text = LocalizationMgr.GetMessage(11800);
                sp_txt_Placeholder.text = LocalizationMgr.GetMessage(11801);
                sp_txt_NeedChange.text = LocalizationMgr.GetMessage(11802);
                sp_txt_Confirm.text = LocalizationMgr.GetMessage(11804);

                // A player whose change count is zero sees the first-change text; otherwise the
                // cost block is shown instead.
                if (MonoSingleton<PlayerData>.instance.m_NumChangeNickName == 0)
                {
                    sp_obj_NickChange.SetActive(false);
                    sp_txt_FirstChangeNick.gameObject.SetActive(true);
                }
                else
                {
                    sp_obj_NickChange.SetActive(true);
                    sp_txt_FirstChangeNick.gameObject.SetActive(false);
                }

                // Shows the NeedCashForChangeNickName config value after "x ", for example "x
                // 100".
                sp_txt_CountDigit.text = string.Format("x {0}", MonoSingleton<ConfigTableMgr>.instance.GetConfigData("NeedCashForChangeNickName"));
                // Prefills the current name, so confirming without editing hits the unchanged-name
                // check.
                InputField_NickName.text = MonoSingleton<PlayerData>.instance.m_NickName;
            }
            else
            {
                sp_txt_CouponPlaceholder.text = LocalizationMgr.GetMessage(11803);
                sp_txt_Confirm.text = LocalizationMgr.GetMessage(11805);

                sp_obj_NickName.SetActive(false);
                sp_obj_Coupon.SetActive(true);
                sp_txt_Notice.text = LocalizationMgr.GetMessage(50034);

                // Coupon mode always starts with an empty field.
                InputField_Coupon.text = string.Empty;
            }

    }


    bool IListener.HandleEvent(string eventName, object data)
    {
        return true;
    }
}
