/*
 * Fills an admin popup with one list entry per HelperType value, from God_Mode up to but not
 * including Max, and labels each entry with a localized message. The entries are created once in
 * init under sp_obj_Holder, and the close button closes the current popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using RennoTro;

public class StageAdminHelper : Stage
{
    public enum HelperType
    {
        Null = -1,
        God_Mode = 0,
        GodMod_ButHP_Reduced,
        ClearEpisodeQuest,
        AllCharacterPiecePlus,
        SendMailWith_Exp1000,
        DeleteAccount,
        ResetUserInfo,
        InfoShown,
        PlusCash,
        AllTreasure,
        GachaTest,
        DevViewOnOff,
        ShowScoreHUDText,

        Max
    }

    private ListItemManager<ListItemAdminHelper> m_ListitemHelper    = new ListItemManager<ListItemAdminHelper>();

    public GameObject sp_obj_Holder { get; set; }

    public override void init()
    {
        int index = 0;
        // Null (-1) and Max are skipped. The label key is 12000 plus the value, so
        // ClearEpisodeQuest (2) reads message 12002.
        for (int i = 0; i < (int)HelperType.Max; i++)
        {
            m_ListitemHelper.Add(sp_obj_Holder, "ListItemAdminHelper");
            // index always equals i, so each SetInfo call targets the item that was just added.
            m_ListitemHelper.GetList()[index].SetInfo((HelperType)i, LocalizationMgr.GetMessage(12000 + i));
            index += 1;
        }

    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    public override void loop()
    {
        base.loop();
    }
    
    #region BtnEvent

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            
            case "Button_Close":
                MonoSingleton<StageMgr>.instance.CloseCurPopup();
                break;
          
          

        }
    }

    #endregion
}
