/*
 * Shows the skill unlocked for the character currently selected in StageSetCharacter.
 * OnPopupOpened stores the callback and the "Level" text, then calls SettingUI. SettingUI looks up
 * the character's owned data and table data and picks the skill-level ability that matches its
 * break-limit count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class StagePopupUnlockSkill : Stage
{
    public Text sp_txt_Info { get; set; }
    public Text sp_txt_SuccessTitle { get; set; }
    public Text sp_txt_UnLock { get; set; }
    public Image sp_img_SkillIcon { get; set; }
    public Text sp_txt_BtnTitle { get; set; }

    private PlayerData.UserCharacterItem Itemdata;
    private string level;

    public override void init()
    {
        sp_txt_BtnTitle.text = LocalizationMgr.GetMessage(11210);
        sp_txt_SuccessTitle.text = LocalizationMgr.GetMessage(10256);
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        PopupCallback = callback;
        if (hash.Contains("Level"))
        {
            // The entry must be a string; any other type makes the cast throw
            // InvalidCastException.
            level = (string)hash["Level"];
        }

        SettingUI();

        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
    }

    protected override void setVariable()
    {

    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Confirm":
                {
                    MonoSingleton<StageMgr>.instance.CloseCurPopup();

                    if (PopupCallback != null)
                        PopupCallback("No");
                }
                break;
        }
    }

    private void SettingUI()
    {
        Itemdata = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(StageSetCharacter.Instance.characterIndex);
        var info = MonoSingleton<ItemTableMgr>.instance.GetItemData(StageSetCharacter.Instance.characterIndex);

        var _l_userSkill = Itemdata.CharacterSkillList;
        var _l_SkillStep = MonoSingleton<ItemTableMgr>.instance.GetItemAbilityData(StageSetCharacter.Instance.characterIndex).FindAll((item) => item.EnhanceType == ItemTableMgr.ItemAbility_EnhanceType.SkillLevel);

        var _skillIcon = string.Empty;
        var _skillName = string.Empty;

        // Picks the SkillLevel step whose OpenLevel equals the character's NumberBreakLimit: with
        // NumberBreakLimit 3, the entry with OpenLevel 3 is used.
        var _itemAbilityInfo = _l_SkillStep.Find((item) => item.OpenLevel == Itemdata.NumberBreakLimit);
        if (_l_SkillStep.Find((item) => item.OpenLevel == Itemdata.NumberBreakLimit) != null)
        {
            var abilityData = MonoSingleton<ItemTableMgr>.instance.GetAbilityData(_itemAbilityInfo.AbilityId);
            var _image = MonoSingleton<DataMgr>.instance.GetSprite(abilityData.Icon);
            // A missing sprite hides the icon rather than showing an empty image.
            if (_image != null)
            {
                sp_img_SkillIcon.gameObject.SetActive(true);
                sp_img_SkillIcon.sprite = _image;
            }
            else
            {
                sp_img_SkillIcon.gameObject.SetActive(false);
            }

            _skillName = abilityData.Name;
            sp_txt_UnLock.text = LocalizationMgr.GetMessage(50027, _skillName);
        }
        else
        {
            // With no matching step the icon is hidden and sp_txt_UnLock keeps its earlier text.
            sp_img_SkillIcon.gameObject.SetActive(false);
        }

        // Combines the character's table name with the Level string; if the key is absent, level
        // keeps the value from an earlier opening.
        sp_txt_Info.text = LocalizationMgr.GetMessage(50050, info.Name, level);
    }
}
