/*
 * Drives one row of an admin menu. SetInfo gives the row a StageAdminHelper.HelperType and a
 * label. A click on the child named "Button" then runs the action tied to that type. Every click
 * first asks PlayerDataMgr.CheckUserCode to validate the user, and the base click handling and the
 * action run only when that reply has ERROR 0 and su equal to 1. Actions send server requests
 * through PlayerDataMgr, flip debug flags held on the PlayerData singleton or AdminHelper, or wipe
 * local prefs. The row keeps its type and label so OnListItemActivated can redraw it when the list
 * reuses the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using static ZenvoMex.HttpNetwork;
using RennoTro;

public class ListItemAdminHelper : ListItem
{
    [SerializeField]
    public UnityEngine.UI.Text sp_txt_MainName { get; set; }

    [SerializeField]
    public GameObject sp_obj_InputField { get; set; }

    [SerializeField]
    public GameObject sp_obj_InputField_Coin { get; set; }

    [SerializeField]
    public GameObject sp_obj_InputField_Cash { get; set; }

    [SerializeField]
    public GameObject sp_obj_InputField_Stemina { get; set; }


    /// <summary>
    /// Starts as Null, so a row that never got a type through SetInfo matches no case in the click
    /// switch and does nothing.
    /// </summary>
    private StageAdminHelper.HelperType m_Type = StageAdminHelper.HelperType.Null;

    private InputField UserInput_Coin = null;
    private InputField UserInput_Cash = null;
    private InputField UserInput_Stamina = null;

    private TomInGameManager m_ingameManager;
    private TomRunnerController character;
    private string HelperName;


    /// <summary>
    /// Each of the three input GameObjects must carry an InputField component. Integer validation
    /// limits typing to digits and a leading minus sign.
    /// </summary>
    public override void init()
    {
        UserInput_Coin = sp_obj_InputField_Coin.GetComponent<InputField>();
        UserInput_Cash = sp_obj_InputField_Cash.GetComponent<InputField>();
        UserInput_Stamina = sp_obj_InputField_Stemina.GetComponent<InputField>();

        UserInput_Coin.characterValidation = InputField.CharacterValidation.Integer;
        UserInput_Cash.characterValidation = InputField.CharacterValidation.Integer;
        UserInput_Stamina.characterValidation = InputField.CharacterValidation.Integer;

    }

    /// <summary>
    /// Replays the stored type and name, so a pooled row rebinds to its last assignment when it
    /// becomes active again.
    /// </summary>
    public override void OnListItemActivated()
    {
        SetInfo(m_Type, HelperName);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        // The action runs inside this callback, so nothing happens until the server answers. On a
        // nonzero ERROR, or an su other than 1, the click is dropped, and the base handler is
        // dropped with it.
        MonoSingleton<PlayerDataMgr>.instance.CheckUserCode(delegate (Packet p3, bool success3)
        {
            if (p3.ERROR == 0)
            {
                CustomNetwork.CommonPacket packet = p3 as CustomNetwork.CommonPacket;

                if (packet.su == 1)
                {
                    // The base handler runs only after the check passes, so ListItem's own click
                    // handling is skipped for rejected users.
                    base.OnBtnClickEvent(go);

                    // Only the child named "Button" triggers an action; clicks on any other child
                    // still reach the base handler but do nothing here.
                    switch (go.name)
                    {
                        case "Button":
                            {
                                switch (m_Type)
                                {
                                    case StageAdminHelper.HelperType.AllCharacterPiecePlus:
                                        {
                                            // After the server grants the pieces, the material
                                            // list is requested again so local data picks up the
                                            // new pieces. On failure nothing is refreshed.
                                            MonoSingleton<PlayerDataMgr>.instance.GetAllPieceOfCharacter1000(delegate (Packet p, bool success)
                                            {
                                                if (success)
                                                {
                                                    MonoSingleton<PlayerDataMgr>.instance.GetMaterialList(null);
                                                }
                                            });
                                        }
                                        break;

                                    case StageAdminHelper.HelperType.ClearEpisodeQuest:
                                        {
                                            // 어드민 에피소드 완료
                                            MonoSingleton<UserBehaviorMgr>.instance.AdminHelperQuestUpdate();
                                        }
                                        break;

                                    case StageAdminHelper.HelperType.DeleteAccount:
                                        {
                                            // Once the server confirms the deletion, a one-button
                                            // popup is shown and PlayerPrefs are cleared and saved
                                            // at once, before the popup is answered. The popup's
                                            // callback then logs out through the platform helper
                                            // and loads ReLoginScene.
                                            MonoSingleton<PlayerDataMgr>.instance.DeleteOldAccountForUnitTesting(delegate (Packet p, bool success)
                                            {
                                                if (p.ERROR == 0)
                                                {
                                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]{
                                                    "Type", "OneBtn",
                                                    "Text", "delete account. It will be effective after you restart game"
                                                }), (string str) =>
                                                {
                                                    NativeHelperContainer.platformHelper.GoogleLogout();
                                                    UnityEngine.SceneManagement.SceneManager.LoadScene("ReLoginScene");
                                                }, false);
                                                    PlayerPrefs.DeleteAll();
                                                    PlayerPrefs.Save();
                                                }
                                            });
                                        }
                                        break;

                                    case StageAdminHelper.HelperType.GodMod_ButHP_Reduced:
                                        {
                                            // "c" and "v" choose which invincibility flag
                                            // ControlKeyCodeFunction toggles; that method keeps
                                            // the two modes exclusive.
                                            ControlKeyCodeFunction("c");
                                        }
                                        break;

                                    case StageAdminHelper.HelperType.God_Mode:
                                        {
                                            // 개발자용 무적 기능
                                            ControlKeyCodeFunction("v");
                                        }
                                        break;

                                    case StageAdminHelper.HelperType.ResetUserInfo:
                                        {
                                            // Sends zero for coin, cash and stamina, so the
                                            // server-side values of all three are reset to 0.
                                            MonoSingleton<PlayerDataMgr>.instance.UpdateUserData(0, 0, 0, (Packet p, bool success) =>
                                            {
                                                if (success)
                                                {
                                                }
                                            });
                                        }
                                        break;

                                    case StageAdminHelper.HelperType.SendMailWith_Exp1000:
                                        {
                                            MonoSingleton<PlayerDataMgr>.instance.UserSendMail(4, 1000, (Packet p, bool success) =>
                                            {
                                                if (success)
                                                {
                                                }
                                            });
                                        }
                                        break;

                                    case StageAdminHelper.HelperType.InfoShown:
                                        {
                                            // Flips the static AdminHelper.isInfoShown, so each
                                            // click alternates it; the state is shared, not held
                                            // by this row.
                                            AdminHelper.isInfoShown = !AdminHelper.isInfoShown;
                                        }
                                        break;

                                    case StageAdminHelper.HelperType.PlusCash:
                                        {
                                            // Keeps coin and stamina at their current PlayerData
                                            // values and sends cash plus 1000, cast to int. For
                                            // example, a cash of 2500 is sent as 3500.
                                            MonoSingleton<PlayerDataMgr>.instance.UpdateUserData(MonoSingleton<PlayerData>.instance.Coin,
                                                (int)(MonoSingleton<PlayerData>.instance.Cash + 1000),
                                                MonoSingleton<PlayerData>.instance.Stamina, (Packet p, bool success) =>
                                                {
                                                    if (success)
                                                    {
                                                    }
                                                });
                                        }
                                        break;

                                    case StageAdminHelper.HelperType.AllTreasure:
                                        {
                                            MonoSingleton<PlayerDataMgr>.instance.GetAllTreasure((Packet p, bool success) =>
                                            {
                                                if (success)
                                                {
                                                }
                                            });

                                        }
                                        break;

                                    case StageAdminHelper.HelperType.GachaTest:
                                        {
                                            // Acts only when PlayerData's server type is Dev; on
                                            // any other server the click does nothing. It adds
                                            // 10,000,000 coin and 100,000,000 cash to the current
                                            // values, so a coin of 500 is sent as 10,000,500.
                                            if (MonoSingleton<PlayerData>.instance.ServerType == GamePath.EnumServerType.Dev)
                                            {
                                                MonoSingleton<PlayerDataMgr>.instance.UpdateUserData(MonoSingleton<PlayerData>.instance.Coin + 10000000,
                                                                                                (int)(MonoSingleton<PlayerData>.instance.Cash + 100000000),
                                                                                                MonoSingleton<PlayerData>.instance.Stamina, (Packet p, bool success) =>
                                                                                                {
                                                                                                    if (success)
                                                                                                    {

                                                                                                    }
                                                                                                });
                                            }
                                        }
                                        break;

                                    case StageAdminHelper.HelperType.DevViewOnOff:
                                        {
                                            // Toggles DevUserViewState, so each click alternates
                                            // it between on and off.
                                            if (MonoSingleton<PlayerData>.instance.DevUserViewState)
                                            {
                                                MonoSingleton<PlayerData>.instance.DevUserViewState = false;
                                            }
                                            else
                                            {
                                                MonoSingleton<PlayerData>.instance.DevUserViewState = true;
                                            }
                                        }
                                        break;

                                    case StageAdminHelper.HelperType.ShowScoreHUDText:
                                        {
                                            // Toggles ShowScoreHUDText in the same way, one flip
                                            // per click.
                                            if (MonoSingleton<PlayerData>.instance.ShowScoreHUDText)
                                            {
                                                MonoSingleton<PlayerData>.instance.ShowScoreHUDText = false;
                                            }
                                            else
                                            {
                                                MonoSingleton<PlayerData>.instance.ShowScoreHUDText = true;
                                            }
                                        }
                                        break;

                                }

                            }
                            break;
                    }
                }
            }
        });
    }

    /// <summary>
    /// Type and name are stored before the null check. The row then keeps its assignment even when
    /// its label isn't bound yet, and OnListItemActivated can apply it again later.
    /// </summary>
    public void SetInfo(StageAdminHelper.HelperType type, string name)
    {
        m_Type = type;

        HelperName = name;

        if (sp_txt_MainName == null)
            return;

        sp_txt_MainName.text = name;

        // The input field group is shown only for types whose enum name contains "Set" and is
        // hidden for every other type. It must be assigned whenever the label is.
        sp_obj_InputField.SetActive(type.ToString().Contains("Set"));

    }


    /// <summary>
    /// Keeps the two invincibility modes exclusive. "v" toggles IsInvincibleEditorMode and forces
    /// IsInvincibleButCanReduceHPByTime off, and "c" does the reverse. For example, with editor
    /// mode on, a "c" click turns the HP-by-time mode on and editor mode off. Any other key changes
    /// nothing.
    /// </summary>
    private void ControlKeyCodeFunction(string keycode)
    {
        if (keycode == "v") // V달리기
        {
            MonoSingleton<PlayerData>.instance.IsInvincibleEditorMode = !MonoSingleton<PlayerData>.instance.IsInvincibleEditorMode;
            MonoSingleton<PlayerData>.instance.IsInvincibleButCanReduceHPByTime = false;
        }
        else if (keycode == "c") //C걷기
        {
            MonoSingleton<PlayerData>.instance.IsInvincibleButCanReduceHPByTime = !MonoSingleton<PlayerData>.instance.IsInvincibleButCanReduceHPByTime;
            MonoSingleton<PlayerData>.instance.IsInvincibleEditorMode = false;
        }
    }

}
