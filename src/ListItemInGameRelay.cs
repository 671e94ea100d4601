/*
 * Shows one character in the relay list with its icon, enhance level and a played marker.
 * SetItemInfo stores the character and refreshes once the image reference exists. SettingUI
 * chooses the disabled icon for a played character and the normal one otherwise. Clicking the
 * image passes this item to the stage's select handler only when the character has not been
 * played.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class ListItemInGameRelay : ListItem
{
    public Image sp_img_charimg { get; set; }
    public Text sp_txt_Level { get; set; }
    public Text sp_txt_PlayedTitle { get; set; }
	public GameObject sp_obj_Select { get; set; }

    /// <summary>
    /// This must be set through SetItemInfo before activation, since SettingUI reads its ItemId and
    /// EnhanceLevel.
    /// </summary>
    PlayerData.UserCharacterItem CharacterItemInfo;
    private bool OnPlayedCharacter = false;

    public override void init()
    {
        sp_txt_PlayedTitle.text = LocalizationMgr.GetMessage(11500);		
		OnOffSelect (false);
    }

    public override void OnListItemActivated()
    {
        SettingUI();
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
			case "sp_img_charimg":
				{
					if (OnPlayedCharacter == false && StageInGameRelay.Set_SelectItem_Handler != null) 
					{
						StageInGameRelay.Set_SelectItem_Handler(this);
					}
				}
				break;
        }
    }

    public void SetItemInfo(PlayerData.UserCharacterItem info)
    {
        CharacterItemInfo = info;
        if (sp_img_charimg != null)
            SettingUI();
    }

    void SettingUI()
    {
        ItemInfo Item = MonoSingleton<ItemTableMgr>.instance.GetItemData(CharacterItemInfo.ItemId);
        if (OnPlayedCharacter)
            sp_img_charimg.sprite = MonoSingleton<DataMgr>.instance.GetSprite(Item.Icon + "dis");
        else
            sp_img_charimg.sprite = MonoSingleton<DataMgr>.instance.GetSprite(Item.Icon + "nr");

        sp_txt_PlayedTitle.gameObject.SetActive(OnPlayedCharacter);
        sp_txt_Level.text = LocalizationMgr.GetMessage(10100, CharacterItemInfo.EnhanceLevel);
    }
	public void OnOffSelect(bool IsOn)
	{
		sp_obj_Select.SetActive (IsOn);
	}
    public int GetItemIndex()
    {
        // Returns the item id, not a position in the list.
        return CharacterItemInfo.ItemId;
    }
    public bool GetOnPlayedCharacter()
    {
        return OnPlayedCharacter;
    }
    /// <summary>
    /// Only true refreshes the UI. Passing false leaves the disabled icon in place until SettingUI
    /// runs again, such as on activation.
    /// </summary>
    public void SetOnPlayedCharacter(bool IsOn = true)
    {
        OnPlayedCharacter = IsOn;
        if (IsOn && sp_img_charimg != null)
            SettingUI();
    }
}
