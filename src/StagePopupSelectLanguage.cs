/*
 * Builds a popup list with one item per language and keeps each item's toggle in step with
 * GameDefine.SelectedLanguage. init registers the stage as a listener, sets the title text and
 * creates the items once. OnPopupOpened stores the callback and re-syncs the toggles each time the
 * popup opens. Each item also receives RefreshScrollItem as its callback, so the toggles can be
 * re-synced from the item side as well.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using RennoTro;

public class StagePopupSelectLanguage : RennoTro.Stage, RennoTro.IListener
{
    public UnityEngine.UI.Text sp_txt_Language { get; set; }

    public UnityEngine.GameObject sp_obj_ScrollView { get; set; }

    public UnityEngine.GameObject sp_obj_ItemHolder { get; set; }

    public delegate void CallBack();

    /// <summary>
    /// Items are created in this order, from Korean up to but not including the MAX sentinel. Each
    /// name must match an ELanguage member name, because AddScrollItem converts by name.
    /// </summary>
    enum Language
    {
        Korean,
        English,
        Japanese,
        Spanish,
        Portuguese,
        French,
        Russian,
        Italian,
        Turkey,
        Taiwan,
        MAX,
    }

    public override void init()
    {
        ListenerManager.instance.AddListener(this);

        sp_txt_Language.text = LocalizationMgr.GetMessage(11710);

        AddScrollItem();
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;

        RefreshScrollItem();

        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    /// <summary>
    /// Returns true for any event name and data without reading them.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        return true;
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Close":
                {
                    StageMgr.instance.CloseCurPopup(true, true);
                    if (PopupCallback != null)
                    {
                        // The caller receives an empty string, after the popup has already been
                        // closed.
                        PopupCallback(string.Empty);
                    }
                }
                break;
        }
    }

    public void AddScrollItem()
    {
        for (Language i = Language.Korean; i < Language.MAX; i++)
        {
            // Enum.Parse throws ArgumentException when the name has no ELanguage member, which
            // would stop init part-way through the list.
            LocalizationMgr.ELanguage language = (LocalizationMgr.ELanguage)Enum.Parse(typeof(LocalizationMgr.ELanguage), i.ToString());
            // The dictionary is keyed by language, so a repeated language would replace the
            // earlier entry while its created object stays in the holder.
            m_SelectLanguageList[language] = CreateItem(sp_obj_ItemHolder, "ListItemSelectLanguage", "ListItemSelectLanguage", language);
        }
    }

    private ListItemSelectLanguage CreateItem(GameObject parent, string prefabName, string scriptName, LocalizationMgr.ELanguage language)
    {
        GameObject obj = (BuildUI.Instance.LoadPrefabFromListOrAB(prefabName, scriptName));
        GameObject itemObj = Instantiate(obj, Vector3.zero, Quaternion.identity);
        Radical.SetParent(itemObj.transform, parent);
        itemObj.transform.localScale = Vector3.one;
        ListItemSelectLanguage item = itemObj.GetComponent<ListItemSelectLanguage>();
        item.SyncItemData(language.ToString(), RefreshScrollItem);
        return item;
    }

    private Dictionary<LocalizationMgr.ELanguage, ListItemSelectLanguage> m_SelectLanguageList = new Dictionary<LocalizationMgr.ELanguage, ListItemSelectLanguage>();

    private void RefreshScrollItem()
    {
        foreach (ListItemSelectLanguage item in m_SelectLanguageList.Values)
        {
            if (GameDefine.SelectedLanguage == item.GetLanguage())
            {
                item.SetToggle(true);
            }
            else
            {
                item.SetToggle(false);
            }
        }

        // Scrolling is turned on only with four or more items. With all ten languages above
        // parsed, Count is 10 and the ScrollRect is enabled.
        sp_obj_ScrollView.GetComponent<ScrollRect>().enabled = (m_SelectLanguageList.Count >= 4 ? true : false);
    }



}
