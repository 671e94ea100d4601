/*
 * Drives one in-game character switch slot, showing the slot's portrait, HP bar, ring charge gauge
 * and tag cooldown, and raising a tag request when its background is clicked. Set stores the
 * character item and click callback, and SettingUI then reads the item table, the battle manager's
 * live runner and config values to fill the widgets and reset heal timing. The owner pushes state
 * in afterwards: gauge value through ChamingChar, cooldown through SetTagCoolTime, per-frame
 * waiting heal through TagWatingHeal and direct heals through TagHeal. IsAbleTag gates clicks on
 * the main character's state, the cooldown fill and whether the charge count is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;
using ZenvoMex;
using System;
using Tangent;

public class ListItemInGameSwitch : ListItem
{
    public Image        sp_img_charimg { get; set; }
    public Image        sp_img_tagCoolTime { get; set; }
    public Text         sp_txt_RingChargeCount { get; set; }
    public Image        sp_img_hp_bar { get; set; }
    public Text         sp_txt_tagCoolTime { get; set; }

    public GameObject   sp_obj_RingGauge01 { get; set; }
    public GameObject   sp_obj_RingGauge02 { get; set; }
    public GameObject   sp_obj_RingGauge03 { get; set; }
    public GameObject   sp_obj_RingGauge04 { get; set; }
    public GameObject   sp_obj_RingGaugeMax { get; set; }
    public GameObject sp_obj_Heal { get; set; }
    public GameObject sp_obj_Touch { get; set; }

    private PlayerData.UserCharacterItem    CharacterItemInfo;
    private Action<ListItemInGameSwitch>    m_onClick;            
    private TomRunnerController targetRunner;
    /// <summary>
    /// True while this slot's character is the one being played, in which case clicks on the slot
    /// never request a tag.
    /// </summary>
    private bool                OnPlayedCharacter = false;

    /// <summary>
    /// Last gauge value applied, in charge units: the integer part is whole charges and the
    /// fraction is split into quarter segments.
    /// </summary>
    private float               guageValue = 0f;

    private float               tagHealCoolTime = 0f;
    /// <summary>
    /// Countdown to the next waiting-heal tick, in seconds of Time.deltaTime; SettingUI zeroes it
    /// so the first tick heals at once.
    /// </summary>
    private float               coolTimeValue = 0f;
    private int                 healValue = 0;
    private int                 tagHealRecoveryPoint = 0;
    private int                 tagHealRecoveryMax = 0;
    private int                 TagCountMax = 2;
    public override void init()
    {
    }

    public override void OnListItemActivated()
    {
        SettingUI();
    }

    /// <summary>
    /// Every check must pass for a tag: a live, controllable, non-tagging main character with HP
    /// above zero that the camera is following, no running cooldown fill, and the charge count
    /// visible, which SetRingChageCount only allows with at least one whole charge.
    /// </summary>
    bool IsAbleTag()
    {
        var character = ((ATBattleManager)Tangent.Game.BattleManager.Instance).GetMain();
        if (character == null)
        {
            return false;
        }
        if (character.tagging)
        {
            return false;
        }
        if (character.GetControllable() == false)
        {
            return false;
        }
        if (character.GetHP() <= 0f)
        {
            return false;
        }
        if (character.IsDead() == true)
        {
            return false;
        }
        if (TomInGameCamera.Instance.GetTarget() != character)
        {
            return false;
        }
        if (sp_img_tagCoolTime.fillAmount > 0f)
        {
            return false;
        }
        if (sp_txt_RingChargeCount.gameObject.activeSelf == false)
        {
            return false;
        }
        return true;
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        // No click is handled at all once the battle manager reports IsFinish(30f) as true.
        if (((ATBattleManager)Tangent.Game.BattleManager.Instance).IsFinish(30f) == true)
        {
            return;
        }
        base.OnBtnClickEvent(go);
    
        switch( go.name )
        {
            case "Image_Bg":
                if (OnPlayedCharacter == false)
                {
                    if (IsAbleTag())
                    {
                        if (m_onClick != null)
                        {
                            // The quest behavior count is only recorded when a callback exists to
                            // perform the tag.
                            MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.BehaviorCount_TagPlay, 1);
                            m_onClick(this);
                        }
                    }
                }
            break;
        }
    }

    public void Set(PlayerData.UserCharacterItem info, Action<ListItemInGameSwitch> onClick)
    {
        // SettingUI needs this item id, so the info is stored before the UI is filled.
        CharacterItemInfo = info;

        // Drawing waits until the image widgets are bound; OnListItemActivated redraws later
        // otherwise.
        if (sp_img_charimg != null)
        {
            SettingUI();
        }

        m_onClick = onClick;
    }

    public void Clear()
    {
        CharacterItemInfo.ItemId = 0;
    }

    private void SettingUI()
    {
        ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(CharacterItemInfo.ItemId);

        // Sprite names are the item's Icon with "nr" appended for the portrait and "dis" for the
        // cooldown overlay.
        this.sp_img_charimg.sprite = MonoSingleton<DataMgr>.instance.GetSprite( itemInfo.Icon + "nr");
        this.sp_img_tagCoolTime.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon + "dis");
       
        ATBattleManager battle = (ATBattleManager)Tangent.Game.BattleManager.Instance;
        targetRunner = battle.GetCharacter(itemInfo.ItemId);
        // With no live runner for this item the bar shows full, and checkTagHeal then never heals.
        if(targetRunner)
        {
            sp_img_hp_bar.fillAmount = targetRunner.GetNormalizeNotUsePercentHP();
        }
        else
        {
            sp_img_hp_bar.fillAmount = 1f;
        }
        SetRingGauge(guageValue);

        coolTimeValue = 0f;
        // The config value is scaled by 0.01 before rounding to two places, so a stored 150 gives
        // a 1.5 second heal interval.
        tagHealCoolTime = Utils.RoundValue(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("TagHealCoolTime") * 0.01f, 2);
        tagHealRecoveryPoint = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("TagHealRecoveryPoint");
        tagHealRecoveryMax = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("TagHealRecoveryMax");
        sp_obj_Heal.SetActive(false);
    }

    public int GetItemIndex()
    {
        return CharacterItemInfo.ItemId;
    }

    public bool GetOnPlayedCharacter()
    {
        return OnPlayedCharacter;
    }

    public float GetHPPercent()
    {
        if (sp_img_hp_bar == null)
            return 1.0f;
        return sp_img_hp_bar.fillAmount;
    }

    /// <summary>
    /// Prefers the live runner's current HP and falls back to the HP stat from the game manager's
    /// character stats when no runner exists; it also refreshes targetRunner as a side effect.
    /// </summary>
    public float GetHp()
    {
        ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(CharacterItemInfo.ItemId);
        ATBattleManager battle = (ATBattleManager)Tangent.Game.BattleManager.Instance;
        targetRunner = battle.GetCharacter(itemInfo.ItemId);

        if(targetRunner != null)
        {
            return targetRunner.GetHP();
        }

        TomInGameManager gameManager = (TomInGameManager)InGameManager.Instance;
        StatInfo statInfo = gameManager.GetCharacterStat(itemInfo.ItemId);
        float hp = statInfo.GetStatInfo(ItemTableMgr.StatType.HP).GetAbilityValue();

        return hp;
    }

    public void SetOnPlayedCharacter(bool IsOn)
    {
        OnPlayedCharacter = IsOn;

        if (IsOn && sp_img_charimg != null)
        {
            SettingUI();
        }
    }

    /// <summary>
    /// Skips the redraw when the value is unchanged, so calling it every frame only touches the
    /// widgets on change.
    /// </summary>
    public void ChamingChar(float Value)
    {
        if (guageValue == Value)
        {
            return;
        }
        guageValue = Value;
        SetRingGauge(guageValue);
    }

    /// <summary>
    /// Example: value 2.6 gives i = 2 and j = (int)(0.6 * 4) = 2, so segments 01 and 02 show and
    /// the count reads 2. When i reaches MaxSkillMeter all four segments hide and only the max
    /// object shows.
    /// </summary>
    void SetRingGauge( float value )
    {
        int i = (int)value;
        int j = (int)((value - i) * 4f );

        bool reserveMax = i >= ((TomInGameManager)InGameManager.Instance).MaxSkillMeter;
        sp_obj_RingGauge01.SetActive( j > 0 && !reserveMax );
        sp_obj_RingGauge02.SetActive( j > 1 && !reserveMax );
        sp_obj_RingGauge03.SetActive( j > 2 && !reserveMax );
        sp_obj_RingGauge04.SetActive( j > 3 && !reserveMax );

        sp_obj_RingGaugeMax.SetActive( reserveMax );

        SetRingChageCount(value);
    }

    void SetRingChageCount(float value)
    {
        int i = (int)value;
        // A count of zero hides the text, which also makes IsAbleTag refuse tagging.
        sp_txt_RingChargeCount.gameObject.SetActive((i >0));
        sp_txt_RingChargeCount.text = i.ToString();
    }

    public void SetTagCoolTime(float t)
    {
        bool activeTime = (t > 0f) ? true : false;
        // Widgets are only toggled when the active state changes, and the charge count is redrawn
        // at that moment.
        if (sp_img_tagCoolTime.gameObject.activeSelf != activeTime )
        {
            sp_img_tagCoolTime.gameObject.SetActive(activeTime);
            SetRingChageCount(guageValue);
        }

        if ( t > 0 )
        {
            // Fill is the remaining time over the configured total, e.g. t = 3 with tagCoolTime 10
            // gives 0.3.
            sp_img_tagCoolTime.fillAmount = t / TomInGameManager.ingameSetting.tagCoolTime;
            sp_txt_tagCoolTime.text = string.Empty;
        }
        else
        {
            sp_img_tagCoolTime.fillAmount = 0f; 
        }
    }
    /// <summary>
    /// Meant to be called per frame while the slot waits: each time the countdown expires it
    /// restarts at tagHealCoolTime and adds tagHealRecoveryPoint HP. The recorded tag-heal total is
    /// capped: with point 10, max 30 and 25 recorded, only 5 is added to the total, and at 30
    /// checkTagHeal stops further ticks.
    /// </summary>
    public void TagWatingHeal()
    {
        bool checkHeal = checkTagHeal();
        if(checkHeal)
        {
            coolTimeValue -= Time.deltaTime;
            if (coolTimeValue <= 0f)
            {
                coolTimeValue = tagHealCoolTime;
                targetRunner.AddHP(tagHealRecoveryPoint);
                int value = tagHealRecoveryPoint;
                if (targetRunner.GetTagHealValue() + tagHealRecoveryPoint > tagHealRecoveryMax)
                {
                    value = tagHealRecoveryMax - targetRunner.GetTagHealValue();
                }
                if (value > 0)
                {
                    targetRunner.AddTagHealValue(value);
                    sp_obj_Heal.SetActive(false);
                    // Deactivating then reactivating restarts the heal effect even if it is still
                    // playing.
                    sp_obj_Heal.SetActive(true);
                    sp_img_hp_bar.fillAmount = targetRunner.GetNormalizeNotUsePercentHP();
                }
            }
        }
    }
    public void TagHeal( float healPoint )
    {
        if(targetRunner == null)
        {
            return;
        }
        // A full HP bar ratio skips the heal and its effect.
        if(targetRunner.GetNormalizeNotUsePercentHP() == 1f)
        {
            return;
        }
        if(healPoint <= 0)
        {
            return;
        }
        targetRunner.AddHP(healPoint);
        sp_obj_Heal.SetActive(false);
        sp_obj_Heal.SetActive(true);
        sp_img_hp_bar.fillAmount = targetRunner.GetNormalizeNotUsePercentHP();

    }

    /// <summary>
    /// Waiting heal only runs in NORMAL mode, below full HP, with a live runner, and until the
    /// recorded tag-heal total reaches tagHealRecoveryMax.
    /// </summary>
    bool checkTagHeal()
    {
        if(((ATBattleManager)Tangent.Game.BattleManager.Instance).GetMode() != ATBattleManager.MODE.NORMAL)
        {
            return false;
        }
        if(sp_img_hp_bar.fillAmount == 1f)
        {
            return false;
        }
        if(targetRunner == null)
        {
            return false;
        }
        if(targetRunner.GetTagHealValue() >= tagHealRecoveryMax)
        {
            return false;
        }
        return true;
    }

    void SetTagCountMax( int add )
    {
        // The count is always 2 plus the given extra, never accumulated across calls.
        TagCountMax = 2 + add;
    }

    public void SetTagUIAni( bool bactive )
    {
        if( sp_obj_Touch.activeSelf != bactive )
            sp_obj_Touch.SetActive( bactive );
    }
}
