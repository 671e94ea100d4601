/*
 * Builds a treasure-book popup that lists every treasure in the item table twice: first as its
 * evolved form, then as its plain form. Each row shows the player's own copy if one exists,
 * otherwise the table entry. Opening the popup rebuilds the list, sets the canvas sort order and
 * records a stage-open behavior event. The close button closes the popup and passes "No" to any
 * registered callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RennoTro;
using UnityEngine.UI;

public class StageSetTreasureBook : Stage
{
    public Text sp_txt_Title { get; set; }

    public Text sp_txt_MyTreasure { get; set; }

    public Text sp_txt_MyTreasureDigit { get; set; }

    private ListItemManager<ListItemTreasure> m_TreasureBookList = new ListItemManager<ListItemTreasure>();
    
    public GameObject sp_obj_Holder { get; set; }
    
    public override void init()
    {
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        // The list is rebuilt on every opening, so it reflects the player's current treasures.
        ScrollInit();

        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);

        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.StageOpen, 1, 0, "StageSetTreasureBook", true);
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
                {
                    MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);

                    // The callback is only invoked when the opener supplied one.
                    if (PopupCallback != null)
                        PopupCallback("No");
                }
                break;
        }
    }

    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10369);
        sp_txt_MyTreasure.text = LocalizationMgr.GetMessage(10370);
    }

    /// <summary>
    /// Orders treasures by Grade, highest first, so a grade 5 item comes before a grade 3 item;
    /// equal grades compare as 0.
    /// </summary>
    private int CompareUpTreasure(ItemInfo item1, ItemInfo item2)
    {
        if(item1.Grade > item2.Grade)
        {
            return -1;
        }
        if(item1.Grade < item2.Grade)
        {
            return 1;
        }
        return 0;
    }

    private void ScrollInit()
    {
        int count = 0;
        List<int> ownTreasureList = new List<int>();
        int evolvedCount = 0;

        List<ItemInfo> treasureItems = MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Treasure);
        treasureItems.Sort(CompareUpTreasure);

        foreach(ItemInfo item in treasureItems)
        {
            // Rows are created only when the list is shorter than the current index, so rows from
            // an earlier opening are reused.
            if(m_TreasureBookList.GetList().Count <= count)
            {
                m_TreasureBookList.Add(sp_obj_Holder, "ListItemTreasure");
            }
            List<PlayerData.UserTreasureItem> treasureList = MonoSingleton<PlayerData>.instance.GetUserTreasureList().FindAll(x => x.ItemId == item.ItemId);

            // Find returns the first evolved copy, so each treasure type adds at most one to
            // evolvedCount.
            PlayerData.UserTreasureItem evolvedItem = treasureList.Find(x => x.IsEvolve == 1);

            if(evolvedItem != null)
            {
                evolvedCount++;
                // The final true marks this as an evolved row.
                m_TreasureBookList.GetList()[count].SetInven(ListItemTreasure.InvenTreaureType.Treasure_Book, evolvedItem, null, true);
            }
            else
            {
                m_TreasureBookList.GetList()[count].SetInven(ListItemTreasure.InvenTreaureType.Treasure_Book, null, item, true);
            }
            count++;
        }
        
        // count carries on from the first pass, so with N treasures rows N to 2N-1 hold the plain
        // forms in the same grade order.
        foreach (ItemInfo item in treasureItems)
        {
            if (m_TreasureBookList.GetList().Count <= count)
            {
                m_TreasureBookList.Add(sp_obj_Holder, "ListItemTreasure");
            }
            if (MonoSingleton<PlayerData>.instance.GetUserTreasureList().Find(x=>x.ItemId == item.ItemId && x.IsEvolve == 0) != null)
            {
                m_TreasureBookList.GetList()[count].SetInven(
                    ListItemTreasure.InvenTreaureType.Treasure_Book,
                    MonoSingleton<PlayerData>.instance.GetUserTreasureList().Find(x => x.ItemId == item.ItemId && x.IsEvolve == 0),
                    null, false);
                // Each item id is counted once however many plain copies are owned. With 10
                // treasures, 3 evolved and 4 plain ids owned, the label shows 7 of 20.
                if(!ownTreasureList.Contains(item.ItemId))
                {
                    ownTreasureList.Add(item.ItemId);
                }
            }
            else
            {
                m_TreasureBookList.GetList()[count].SetInven(ListItemTreasure.InvenTreaureType.Treasure_Book, null, item, false);
            }
            count++;
        }

        // Update My Treasure Text
        sp_txt_MyTreasureDigit.text = LocalizationMgr.GetMessage(10371, ownTreasureList.Count + evolvedCount, MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Treasure).Count * 2);
    }
}
