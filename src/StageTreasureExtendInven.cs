/*
 * Popup for buying one treasure inventory extension with cash. InvenRefrash shows the current slot
 * count and the count after extension (current plus ExtendTreasureInvenCostFactorB). It works out
 * the price as FactorA plus the extensions bought so far times FactorB, capped at
 * MaxExtendTreasureInvenCost, and stores it in money for the Buy button. Buy either requests the
 * extension and refreshes this popup and the treasure inventory on success, or, when cash is
 * short, offers to open the diamond shop.
 */
using RennoTro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using static ZenvoMex.HttpNetwork;

public class StageTreasureExtendInven : Stage
{
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_CurrentInvenTitle { get; set; }
    public Text sp_txt_AfterInvenTitle { get; set; }
    public Text sp_txt_CurrentInvenCount { get; set; }
    public Text sp_txt_AfterInvenCount { get; set; }
    public Text sp_txt_ExpandingInvenCount { get; set; }
    public Text sp_txt_ExpandingNotice { get; set; }
    public Text sp_txt_BuyTitle { get; set; }
    public Text sp_txt_CashDigit { get; set; }
    public Text sp_txt_CancelBtn { get; set; }

    /// <summary>
    /// Price worked out by InvenRefrash; Button_Buy compares it with the player's cash.
    /// </summary>
    int money = 0;

    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        InvenRefrash();
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);

    }

    protected override void setVariable()
    {

    }

    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10300);
        sp_txt_CurrentInvenTitle.text = LocalizationMgr.GetMessage(10323);
        sp_txt_AfterInvenTitle.text = LocalizationMgr.GetMessage(10324);
        sp_txt_ExpandingNotice.text = LocalizationMgr.GetMessage(10325);
        sp_txt_BuyTitle.text = LocalizationMgr.GetMessage(10326);
        sp_txt_CancelBtn.text = LocalizationMgr.GetMessage((int)MsgID.CancelButton);
    }

    private void InvenRefrash()
    {
        sp_txt_CurrentInvenCount.text = MonoSingleton<PlayerData>.instance.m_TreasureInvenNumber.ToString();
        // The count after extension adds FactorB, the same config value that steps up the price.
        sp_txt_AfterInvenCount.text = (MonoSingleton<PlayerData>.instance.m_TreasureInvenNumber + MonoSingleton<ConfigTableMgr>
            .instance.GetConfigData("ExtendTreasureInvenCostFactorB")).ToString();
        sp_txt_ExpandingInvenCount.gameObject.SetActive(false);
        money= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ExtendTreasureInvenCostFactorA")
            + MonoSingleton<PlayerData>.instance.m_ExtendTreasureInvenNumber * MonoSingleton<ConfigTableMgr>
            .instance.GetConfigData("ExtendTreasureInvenCostFactorB");
        // With A = 100, B = 50 and 3 extensions already bought, the price is 100 + 150 = 250,
        // under a cap of 300. After 5 extensions it would be 350, so it becomes 300. A value equal
        // to the cap also gives the cap.
        money = money < MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxExtendTreasureInvenCost") ? money : MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxExtendTreasureInvenCost") ;
        sp_txt_CashDigit.text =money.ToString();
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Cancel":
            case "Button_Close":
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;

            case "Button_Buy":
                    // Cash equal to the price is enough.
                    if (money <= MonoSingleton<PlayerData>.instance.Cash)
                {
                    // The popup stays open; on success the treasure inventory is rebuilt and
                    // InvenRefrash shows the new counts and the next price, and on failure nothing
                    // happens here.
                    MonoSingleton<PlayerDataMgr>.instance.ExtendTreasureInven(1, delegate (Packet p, bool success) {
                        if (success)
                        {
                            StageSetTreasure.instance.InvenInit();
                            InvenRefrash();
                        }
                    });
                }
                else
                {
                    // Message 50025 is filled with the ShopDiamond item's name. "Yes" closes every
                    // popup and opens the shop with Type "Diamond"; any other answer does nothing
                    // here.
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
                      UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025, MonoSingleton<ItemTableMgr>.instance.GetItemData((int)ConsumableEnum.ShopDiamond).Name)), (string str) =>
                      {
                          if (str == "Yes")
                          {
                              MonoSingleton<StageMgr>.instance.CloseAllPopup(true);

                              MonoSingleton<StageMgr>.instance.OpenPopup("StageShop",
                                UTIL.Hash("Type", "Diamond"),
                                (string str3) =>
                                {}, false);
                                }
                           }, false);
                }
                break;
            }  
    }
}
