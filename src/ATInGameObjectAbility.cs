/*
 * Keeps an in-game object's ability buffs in a dictionary keyed by ability effect, and uses them
 * to adjust its base stats. The Add methods read ability rows from ItemTableMgr, build the
 * matching Buff subclass for each row with a positive Value2, and store whatever AddToActionPool
 * returns under the effect key. ApplyItemBuff, CancelBuff and the Notify methods start, restart or
 * trigger those stored buffs. The GetBuffValue family sums flat and percentage values from buffs
 * that currently count, and the stat overrides add those sums to the GetParameter() values.
 * OnPauseAbility, ClearBuffData and DestroyAbility manage the buffs over the object's lifetime.
 */
using System.Collections.Generic;
using Tangent.Game;
using ZenvoMex;
using UnityEngine;

public class ATInGameObjectAbility : ATInGameObject
{
  
    public delegate void Callback(bool active);
    public delegate void CallbackCondition(float value2, int value1);
    public delegate bool CheckCallback();
    /// <summary>
    /// Post-incremented by each Add method that builds a buff whose row has MinCoolTime &gt; 0, so
    /// those buffs get slot numbers 0, 1, 2 and so on. Buffs whose row has no minimum cooltime are
    /// given -1 instead.
    /// </summary>
    protected int cooltimeIndex = 0;

    /// <summary>
    /// Each effect maps to every buff registered for it. A key is only created when something may
    /// be added, and most lookups check ContainsKey first, so a missing key means no buffs.
    /// </summary>
    protected Dictionary<ItemTableMgr.Ability_Effect, List<Buff>> BuffList = new Dictionary<ItemTableMgr.Ability_Effect, List<Buff>>();

    /// <summary>
    /// Removes every buff of the effect, calling RemoveAction on each one before dropping it, and
    /// then removes the key itself. A missing key does nothing.
    /// </summary>
    protected void ClearBuffData(ItemTableMgr.Ability_Effect buffType)
    {
        if (BuffList.ContainsKey(buffType))
        {
            List<Buff> buffs = BuffList[buffType];

            // The count is read once because each pass takes index 0 and the list shrinks. With 3
            // buffs the loop runs three times and always works on the current front item.
            int count = buffs.Count;
            for (int i = 0; i < count; i++)
            {
                RemoveAction(buffs[0]);
                buffs.Remove(buffs[0]);
            }
            BuffList[buffType].Clear();
            BuffList.Remove(buffType);
        }
    }

    /// <summary>
    /// Removes only the buffs whose IsBase() is false and keeps the base ones in their order. The
    /// key stays in the dictionary even if its list ends up empty.
    /// </summary>
    protected void ClearBuffDataIgnoreBaseStat(ItemTableMgr.Ability_Effect buffType)
    {
        if (BuffList.ContainsKey(buffType))
        {
            List<Buff> buffs = BuffList[buffType];
            int i = 0;
            // The index only advances past a kept buff. After a removal, the next buff has shifted
            // into position i, so it is tested on the next pass without moving i.
            while (i < buffs.Count)
            {
                if (buffs[i].IsBase())
                {
                    i++;
                }
                else
                {
                    RemoveAction(buffs[i]);
                    buffs.Remove(buffs[i]);
                }
            }
        }
    }

    /// <summary>
    /// The incoming value is truncated to int and converted through GetAdditiveAbilityValue for the
    /// given item and condition. A plain Buff is stored only when the converted value is positive,
    /// so a result of 0 leaves BuffList untouched and creates no key.
    /// </summary>
    protected void AddBuffData(ItemTableMgr.Ability_Effect buffType, int itemid, float value, ItemTableMgr.Ability_TriggerCondition condition = ItemTableMgr.Ability_TriggerCondition.None)
    {
        value = ItemTableMgr.instance.GetAdditiveAbilityValue(itemid, 0, buffType, (int)value, condition);
        if (value > 0)
        {
            if (!BuffList.ContainsKey(buffType))
            {
                BuffList[buffType] = new List<Buff>();
            }
            // 能力値が0ならば設定しない
            if (value > 0)
            {
                BuffList[buffType].Add(AddToActionPool(new Buff(buffType, value)));
            }
        }
    }

    /// <summary>
    /// Registers one ConstantCheckConditionBuff per table row for this object's ID with a positive
    /// Value2. It returns the first row, or null if the table has none. The returned row can be a
    /// row whose Value2 is not positive, so it was never added.
    /// </summary>
    public ItemAbilityValueInfo AddBuffDataByConstanceCheckConditionBuddy(ItemTableMgr.Ability_Effect buffType, ItemTableMgr.Ability_TriggerCondition condition = ItemTableMgr.Ability_TriggerCondition.None, CheckCallback checkCallback = null, Callback Callback = null)
    {
        List<ItemAbilityValueInfo> list = ItemTableMgr.instance.GetAdditiveAbilityList(GetID(), 0, buffType, 0, condition);
        // The key is created only for a non-empty list. With an empty list the loop body never
        // runs, so the indexer below is never reached without a key.
        if (!BuffList.ContainsKey(buffType) && list.Count > 0)
        {
            BuffList[buffType] = new List<Buff>();
        }
        for (int i = 0; i < list.Count; i++)
        {
            float value = list[i].Value2;
            // The cooltime is taken from the row's min/max range before the value check, so it is
            // also computed for rows that get skipped.
            float cooltime = ItemTableMgr.instance.GetAbilityCoolTime(list[i].MinCoolTime, list[i].MaxCoolTime);
            // 能力値が0ならば設定しない
            if (value > 0f)
            {
                BuffList[buffType].Add(AddToActionPool(new ConstantCheckConditionBuff(list[i].ItemAbilityId, (list[i].MinCoolTime > 0) ? cooltimeIndex++ : -1, buffType, Callback,null, checkCallback,value, cooltime, list[i].ExecuteChance, condition, list[i].TriggerConditionValue1, list[i].TriggerConditionValue2, list[i].Value1,list[i].UseAblePercent)));
            }
        }
        return list.Count == 0 ? null : list[0];
    }

    /// <summary>
    /// Works like AddBuffDataByConstanceCheckCondition but builds BuddyBuffs. Every BuddyBuff gets
    /// slot -1 whatever its cooltime, and its time argument is the row's EffectiveTime, not a
    /// cooltime.
    /// </summary>
    public ItemAbilityValueInfo AddBuffDataByBuddy(ItemTableMgr.Ability_Effect buffType, CallbackCondition callbackcondition, ItemTableMgr.Ability_TriggerCondition condition, CheckCallback callcheck = null, Callback callback = null)
    {
        List<ItemAbilityValueInfo> list = ItemTableMgr.instance.GetAdditiveAbilityList(GetID(), 0, buffType, 0, condition);
        if (!BuffList.ContainsKey(buffType) && list.Count > 0)
        {
            BuffList[buffType] = new List<Buff>();
        }
        for (int i = 0; i < list.Count; i++)
        {
            float value = list[i].Value2;
            // 能力値が0ならば設定しない
            if (value > 0f)
            {
                BuffList[buffType].Add(AddToActionPool(new BuddyBuff(list[i].ItemAbilityId, -1, buffType, callback,callcheck, callbackcondition, value, list[i].EffectiveTime, list[i].ExecuteChance, condition, list[i].TriggerConditionValue1, list[i].TriggerConditionValue2, list[i].Value1, list[i].UseAblePercent)));
            }
        }
        return list.Count == 0 ? null : list[0];
    }

    /// <summary>
    /// Registers a ConditionBuff for each qualifying row. The cooltime drawn from
    /// MinCoolTime/MaxCoolTime goes where the other builders pass EffectiveTime.
    /// </summary>
    public void AddBuffDataByCondition(ItemTableMgr.Ability_Effect buffType, CallbackCondition callbackcondition, ItemTableMgr.Ability_TriggerCondition condition, CheckCallback callcheck = null, Callback activecallback = null)
    {
        List<ItemAbilityValueInfo> list = ItemTableMgr.instance.GetAdditiveAbilityList(GetID(), 0, buffType, 0, condition);
        if (!BuffList.ContainsKey(buffType) && list.Count > 0)
        {
            BuffList[buffType] = new List<Buff>();
        }
        for (int i = 0; i < list.Count; i++)
        {
            float value = list[i].Value2;
            float cooltime = ItemTableMgr.instance.GetAbilityCoolTime(list[i].MinCoolTime, list[i].MaxCoolTime);
            // 能力値が0ならば設定しない
            if (value > 0f)
            {
                BuffList[buffType].Add(AddToActionPool(new ConditionBuff(list[i].ItemAbilityId, (list[i].MinCoolTime > 0) ? cooltimeIndex++ : -1, buffType, activecallback, callcheck, callbackcondition, value, cooltime, list[i].ExecuteChance, condition, list[i].TriggerConditionValue1, list[i].TriggerConditionValue2, list[i].Value1, list[i].UseAblePercent)));
            }
        }
    }

    /// <summary>
    /// Builds ConditionChanceBuffs with the row's EffectiveTime and hands over all three callbacks.
    /// Unlike the buddy variant, rows with MinCoolTime &gt; 0 receive a cooltime slot.
    /// </summary>
    protected void AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect buffType, ItemTableMgr.Ability_TriggerCondition condition = ItemTableMgr.Ability_TriggerCondition.None, CheckCallback checkCallback = null, Callback Callback = null, CallbackCondition conditionCallback = null)
    {
        List<ItemAbilityValueInfo> list = ItemTableMgr.instance.GetAdditiveAbilityList(GetID(), 0, buffType, 0, condition);
        if (!BuffList.ContainsKey(buffType) && list.Count > 0)
        {
            BuffList[buffType] = new List<Buff>();
        }
        for (int i = 0; i < list.Count; i++)
        {
            float value = list[i].Value2;
            // 能力値が0ならば設定しない
            if (value > 0f)
            {
                BuffList[buffType].Add(AddToActionPool(new ConditionChanceBuff(list[i].ItemAbilityId, (list[i].MinCoolTime > 0) ? cooltimeIndex++ : -1, buffType, Callback, conditionCallback,checkCallback,value, list[i].EffectiveTime, list[i].ExecuteChance, condition, list[i].TriggerConditionValue1, list[i].TriggerConditionValue2, list[i].Value1, list[i].UseAblePercent)));
            }
        }
    }

    /// <summary>
    /// The same row loop as AddBuffDataByConstanceCheckConditionBuddy, minus the return value.
    /// </summary>
    protected void AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect buffType, ItemTableMgr.Ability_TriggerCondition condition = ItemTableMgr.Ability_TriggerCondition.None, CheckCallback checkCallback = null, Callback Callback = null)
    {
        List<ItemAbilityValueInfo> list = ItemTableMgr.instance.GetAdditiveAbilityList(GetID(), 0, buffType, 0, condition);
        if (!BuffList.ContainsKey(buffType) && list.Count > 0)
        {
            BuffList[buffType] = new List<Buff>();
        }
        for (int i = 0; i < list.Count; i++)
        {
            float value = list[i].Value2;
            float cooltime = ItemTableMgr.instance.GetAbilityCoolTime(list[i].MinCoolTime, list[i].MaxCoolTime);
            // 能力値が0ならば設定しない
            if (value > 0f)
            {
                BuffList[buffType].Add(AddToActionPool(new ConstantCheckConditionBuff(list[i].ItemAbilityId, (list[i].MinCoolTime > 0) ? cooltimeIndex++ : -1, buffType, Callback, null, checkCallback,value, cooltime, list[i].ExecuteChance, condition, list[i].TriggerConditionValue1, list[i].TriggerConditionValue2, list[i].Value1, list[i].UseAblePercent)));
            }
        }
    }

    /// <summary>
    /// Rows come from GetApplyActiveSkill for the given character rather than from this object's
    /// ID. Each buff is created with condition None and no callbacks except the check callback,
    /// using the row's EffectiveTime.
    /// </summary>
    protected void AddBuffDataByActiveSkill(ItemTableMgr.Ability_Effect buffType, CheckCallback checkCallback, int characterId)
    {
        List<ItemAbilityValueInfo> list = ItemTableMgr.instance.GetApplyActiveSkill(characterId);
        if (!BuffList.ContainsKey(buffType) && list.Count > 0)
        {
            BuffList[buffType] = new List<Buff>();
        }
        for (int i = 0; i < list.Count; i++)
        {
            float value = list[i].Value2;
            float effectiveTime = list[i].EffectiveTime;
            if (value > 0)
            {
                BuffList[buffType].Add(AddToActionPool(new ConstantCheckConditionBuff(list[i].ItemAbilityId, (list[i].MinCoolTime > 0) ? cooltimeIndex++ : -1, buffType, null,null, checkCallback, value, effectiveTime, list[i].ExecuteChance, ItemTableMgr.Ability_TriggerCondition.None, list[i].TriggerConditionValue1, list[i].TriggerConditionValue2, list[i].Value1, list[i].UseAblePercent)));
            }
        }
    }

    /// <summary>
    /// Builds CoolTimeBuffs that receive both MinCoolTime and MaxCoolTime raw, along with
    /// EffectiveTime and the caller's CoolTimeType. They do not receive a pre-drawn cooltime.
    /// </summary>
    protected void AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect buffType, CoolTimeBuff.CoolTimeType type2, ItemTableMgr.Ability_TriggerCondition condition, CallbackCondition callbackcondition, Callback call = null, CheckCallback checkcallback = null)
    {
        List<ItemAbilityValueInfo> list = ItemTableMgr.instance.GetAdditiveAbilityList(GetID(), 0, buffType, 0, condition);
        if (!BuffList.ContainsKey(buffType) && list.Count > 0)
        {
            BuffList[buffType] = new List<Buff>();
        }
        for (int i = 0; i < list.Count; i++)
        {
            float value = list[i].Value2;
            // 能力値が0ならば設定しない
            if (value > 0f)
            {
                BuffList[buffType].Add(AddToActionPool(new CoolTimeBuff(list[i].ItemAbilityId, (list[i].MinCoolTime > 0) ? cooltimeIndex++ : -1, buffType,type2, call, callbackcondition,checkcallback, value, list[i].EffectiveTime, list[i].MinCoolTime, list[i].MaxCoolTime, list[i].ExecuteChance, condition, list[i].TriggerConditionValue1, list[i].TriggerConditionValue2, list[i].Value1, list[i].UseAblePercent)));
            }
        }
    }

    /// <summary>
    /// Rows come from the treasure-item table with condition None. The AvailableNumberBuffs get no
    /// ability ID and no cooltime slot, only the callback, value, drawn cooltime, chance, Value1
    /// and UseAblePercent.
    /// </summary>
    protected void AddBufDataByAvailableNumber(ItemTableMgr.Ability_Effect buffType,Callback callback)
    {
        List<ItemAbilityValueInfo> list = ItemTableMgr.instance.GetApplyAbilityTreasureItem(buffType, ItemTableMgr.Ability_TriggerCondition.None);
        if (!BuffList.ContainsKey(buffType) && list.Count > 0)
        {
            BuffList[buffType] = new List<Buff>();
        }

        for (int i = 0; i < list.Count; ++i)
        {
            float value = list[i].Value2;
            float cooltime = ItemTableMgr.instance.GetAbilityCoolTime(list[i].MinCoolTime, list[i].MaxCoolTime);
            if (value > 0)
            {
                BuffList[buffType].Add(AddToActionPool(new AvailableNumberBuff(buffType,  callback,null,null, value, cooltime, list[i].ExecuteChance, ItemTableMgr.Ability_TriggerCondition.None, list[i].Value1,list[i].UseAblePercent)));
            }
        }
    }

    /// <summary>
    /// Looks up Behavior_TagAction rows for the given item but builds at most one TagBuff, always
    /// from the first row.
    /// </summary>
    protected void AddBuffDatabyTag(ItemTableMgr.Ability_Effect buffType,CallbackCondition callbackcondition, int itemid,float value = 0)
    {
        List<ItemAbilityValueInfo> list = ItemTableMgr.instance.GetApplyAbilityCharacterSkillByCondition(itemid, buffType,ItemTableMgr.Ability_TriggerCondition.Behavior_TagAction);
        if (!BuffList.ContainsKey(buffType) && list.Count > 0)
        {
            BuffList[buffType] = new List<Buff>();
        }

        if (list.Count > 0)
        {

            // A positive caller value is converted through GetApplyAbilityValue across the whole
            // row list. Otherwise the first row's own Value2 is used. In both cases nothing is
            // added unless the result is above 0.
            float val = value;
            if (value > 0)
            {
                val = ItemTableMgr.instance.GetApplyAbilityValue(0, list, (long)value);
            }
            else
            {
                 val = list[0].Value2;
            }
            if (val > 0)
            {
                // The increment happens after use here, so the slot number is the counter value
                // at entry, as in the other Add methods.
                BuffList[buffType].Add(AddToActionPool(new TagBuff(list[0].ItemAbilityId, (list[0].MinCoolTime > 0) ? cooltimeIndex++ : -1, buffType, callbackcondition, val, list[0].EffectiveTime, list[0].MinCoolTime, list[0].MaxCoolTime, 0, 0,0,list[0].UseAblePercent)));
            }
        }
    }

    /// <summary>
    /// Returns false without doing anything once BattleManager.IsFinish(30f) reports true.
    /// Otherwise it restarts the first existing buff of the effect, or creates one through
    /// AddItemBuffData and starts it.
    /// </summary>
    protected bool ApplyItemBuff(ItemTableMgr.Ability_Effect buffType, Callback callback, int itemid = 0, bool bDecimal = false)
    {
        if (BattleManager.Instance.IsFinish(30f))
        {

            return false;
        }

        // An itemid of 0 means no item info. In that case the execution time of an existing buff
        // is left as it is, and AddItemBuffData will refuse to create one.
        ItemAbilityInfo itemAbilityInfo = itemid == 0 ? null : InGameManager.Instance.GetItemAbilityInfo(itemid, buffType);
        float addTime = 0f;
        // Extra time comes from AddItemTimeIncrease buffs, evaluated against the item's
        // EffectiveTime. It is only computed when that effect has a key and item info exists.
        if (BuffList.ContainsKey(ItemTableMgr.Ability_Effect.AddItemTimeIncrease) && itemAbilityInfo != null)
        {
            addTime = GetBuffValue(ItemTableMgr.Ability_Effect.AddItemTimeIncrease, itemid, (long)itemAbilityInfo.GetAbilityValueInfo().EffectiveTime);
        }
        // Only index 0 of the list is started here. Any other buffs of the same effect are left
        // alone.
        if (BuffList.ContainsKey(buffType) && BuffList[buffType].Count > 0)
        {
            if (itemAbilityInfo != null)
            {
                float ExecutionTime = itemAbilityInfo.GetAbilityValueInfo().EffectiveTime;
                if (BuffList[buffType][0].IsExecuting())
                {
                    // A running buff keeps the longer of its remaining time and the item's time,
                    // then is cancelled before the new time is set. With an item time of 10, 14
                    // seconds left and an addTime of 2, the buff restarts with 16.
                    ExecutionTime = ExecutionTime > BuffList[buffType][0].GetRemainingExecutionTime() ? ExecutionTime: BuffList[buffType][0].GetRemainingExecutionTime();
                    BuffList[buffType][0].Cancel();
                }
                ExecutionTime += addTime;
                BuffList[buffType][0].SetExecutionTime(ExecutionTime);
            }

            BuffList[buffType][0].ExecuteBuff();
            return true;
        }
        // bDecimal is always passed as true here. AddItemBuffData creates the key whenever it
        // returns true, so the indexer on the next line cannot miss. The list may still be empty
        // when no callback was supplied.
        bool ret = AddItemBuffData(buffType, callback, itemAbilityInfo, true,addTime);
        if (ret && BuffList[buffType].Count > 0) BuffList[buffType][0].ExecuteBuff();

        return ret;
    }

    /// <summary>
    /// Cancels every running buff of the effect, or only the first running one when one is true.
    /// Buffs that are not running are skipped either way.
    /// </summary>
    protected void CancelBuff(ItemTableMgr.Ability_Effect bufftype,bool one = false)
    {
        if (BuffList.ContainsKey(bufftype) && BuffList[bufftype].Count > 0)
        {
            for (int i = 0; i < BuffList[bufftype].Count; i++)
            {
                if (BuffList[bufftype][i].IsExecuting())
                {
                    BuffList[bufftype][i].Cancel();
                    // 発動中のものを一つだけ消す
                    if (one) break;
                }
            }

        }
    }

    /// <summary>
    /// Returns false only for null info. Otherwise it creates the key and returns true, but a Buff
    /// is only added when a callback is supplied.
    /// </summary>
    protected bool AddItemBuffData(ItemTableMgr.Ability_Effect buffType, Callback callback, ItemAbilityInfo info, bool bDecimal = false,float addTime = 0f)
    {
        if (info == null)
        {

            return false;
        }
        if (!BuffList.ContainsKey(buffType))
        {
            BuffList[buffType] = new List<Buff>();
        }

        // With bDecimal set, a table value of 250 becomes 2.5. The buff's time is the row's
        // EffectiveTime plus addTime.
        float value = info.GetAbilityValue() * (bDecimal ? 0.01f : 1f);
        float time = info.GetAbilityValueInfo().EffectiveTime + addTime;
        float chance = info.GetAbilityValueInfo().ExecuteChance;
        int useAblePercent = info.GetAbilityValueInfo().UseAblePercent;
        int itemAbilityID  = info.GetAbilityValueInfo().ItemAbilityId;
        if (callback != null)
        {
            BuffList[buffType].Add(AddToActionPool(new Buff(itemAbilityID, -1, buffType, callback, value, time, chance, ItemTableMgr.Ability_TriggerCondition.None, 0, 0,useAblePercent)));

        }

        return true;
    }
    /// <summary>
    /// Across all effects, executes at most one buff: the first running buff with the given
    /// condition, in dictionary enumeration order, that CheckSkipExecuteBuff does not reject.
    /// triggerid is passed on to its ExecuteBuff.
    /// </summary>
    public void NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition condition,int triggerid = 0)
    {
        var enu = BuffList.GetEnumerator();
        bool bExec = false;
        while (enu.MoveNext())
        {
            List<Buff> buffs = enu.Current.Value;
            for (int i = 0; i < buffs.Count; i++)
            {
                // Buffs that are not executing are never triggered here, even when their condition
                // matches.
                if (!buffs[i].IsExecuting())
                    continue;
                if (buffs[i].GetCondition() == condition)
                {
                    if (CheckSkipExecuteBuff(buffs[i]))
                    {
                        continue;
                    }
                    buffs[i].ExecuteBuff(triggerid);
                    bExec = true;
                    break;
                }
            }
            // The flag stops the outer enumeration as well, after the inner break has ended the
            // current list.
            if(bExec) break;
        }
    }

    /// <summary>
    /// A Behavior_GainItem buff that reports IsActiveNow() is passed over, so NotifyConditionBuff
    /// moves on to the next candidate.
    /// </summary>
    private bool CheckSkipExecuteBuff(Buff buff)
    {
        if (buff.GetCondition() == ItemTableMgr.Ability_TriggerCondition.Behavior_GainItem && buff.IsActiveNow())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sums the main value of every buff with the condition, whether or not it is executing, and
    /// then truncates the total. For example, 1.5 and 2.7 give 4.
    /// </summary>
    public int NotifyConditionBuffAndGetValue(ItemTableMgr.Ability_TriggerCondition condition)
    {
        float ret = 0f;
        var enu = BuffList.GetEnumerator();
        while (enu.MoveNext())
        {
            List<Buff> buffs = enu.Current.Value;
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i].GetCondition() == condition)
                {
                    ret += buffs[i].GetMainValue();
                }
            }
        }
        return (int)ret;
    }

    /// <summary>
    /// Executes only the first running buff of the effect. If none is running, or the key is
    /// missing, nothing happens.
    /// </summary>
    public void NotifyBuff(ItemTableMgr.Ability_Effect effect)
    {
        if (BuffList.ContainsKey(effect))
        {
            for (int i = 0; i < BuffList[effect].Count; i++)
            {
                if (BuffList[effect][i].IsExecuting())
                {
                    BuffList[effect][i].ExecuteBuff();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only the most recently added buff of the effect is consulted. Its CheckBuff() result is the
    /// answer.
    /// </summary>
    public bool CheckBuffEffect(ItemTableMgr.Ability_Effect buffType)
    {
        if (!BuffList.ContainsKey(buffType) || BuffList[buffType].Count == 0)
        {
            
            return false;
        }
        Buff buff = GetBuff(buffType, BuffList[buffType].Count - 1);
        if (buff == null)
        {
            return false;
        }

        return buff.CheckBuff();
    }

    /// <summary>
    /// Returns null for a missing key, for an index at or beyond the count, and for -1, which is
    /// the value that means "no index".
    /// </summary>
    public Buff GetBuff(ItemTableMgr.Ability_Effect buffType, int index = 0)
    {
        if (BuffList.ContainsKey(buffType) && BuffList[buffType].Count > index && index != -1)
        {
            return BuffList[buffType][index];
        }
        return null;
    }

    /// <summary>
    /// True as soon as any buff of the effect is executing.
    /// </summary>
    public bool ActiveBuff(ItemTableMgr.Ability_Effect bufftype)
    {
        if (!BuffList.ContainsKey(bufftype) || BuffList[bufftype].Count == 0)
        {

            return false;
        }
        for (int i = 0; i < BuffList[bufftype].Count; i++)
        {
            if (BuffList[bufftype][i].IsExecuting())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A plain flat sum of the main values of executing buffs. Percentage buffs and item filters
    /// play no part here, unlike the overloads below.
    /// </summary>
    protected float GetBuffValue(ItemTableMgr.Ability_Effect bufftype)
    {
        if (!BuffList.ContainsKey(bufftype))
        {
            return 0;
        }
        float ret = 0;
        List<Buff> buffs = BuffList[bufftype];
        if (buffs != null && buffs.Count > 0)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i].IsExecuting())
                {
                    ret += buffs[i].GetMainValue();
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Adds up the per-index result for every buff of the effect. Percentage buffs are therefore
    /// converted one by one against the same base value.
    /// </summary>
    public float GetBuffValue(ItemTableMgr.Ability_Effect bufftype, int itemid, long value)
    {
        float ret = 0;
        if (BuffList.ContainsKey(bufftype))
        {
            List<Buff> buffs = BuffList[bufftype];
            for(int i=0;i<buffs.Count;i++)
            {
                ret += GetBuffValue(bufftype, itemid, value, i);
            }
        }
        return ret;
    }

    /// <summary>
    /// Evaluates a single buff. It returns its flat value, or value scaled by its percentage, or 0
    /// when the buff does not count, the index is out of range, or the buff is tied to a different
    /// item.
    /// </summary>
    public float GetBuffValue(ItemTableMgr.Ability_Effect bufftype, int itemid, long value, int index)
    {
        float ret = 0;
        float percent = 0;
        if (BuffList.ContainsKey(bufftype))
        {
            List<Buff> buffs = BuffList[bufftype];
            if (buffs.Count > index)
            {
                // A timed buff (execution time above 0) counts while time remains. An untimed buff
                // must be executing and its IsChance() must be true.
                bool bChance = (buffs[index].GetExecutionTime() > 0) ? buffs[index].GetRemainingExecutionTime() > 0 : buffs[index].IsExecuting() && buffs[index].IsChance();
                if (bChance)
                {
                    // アイテムID指定の条件付きの場合
                    if (buffs[index].GetSubValue() > 0 && buffs[index].GetSubValue() != itemid)
                    {
                        return 0;
                    }
                    if (buffs[index].IsPercent())
                    {
                        percent += buffs[index].GetMainValue();
                    }
                    else
                    {
                        ret += buffs[index].GetMainValue();
                    }
                }
            }
            // Percent values are in hundredths of a percent, so a main value of 1500 becomes the
            // factor 0.15 before Utils.RoundValue. The result is then multiplied by value.
            if (percent > 0)
            {
                ret += value * Utils.RoundValue(percent * 0.0001f);
            }
        }
        return ret;
    }

    /// <summary>
    /// Integer variant over all buffs of the effect. Each flat value is truncated to long on its
    /// own, while the percentages are summed first and applied to value once.
    /// </summary>
    public long GetBuffValue(ItemTableMgr.Ability_Effect bufftype, long value)
    {
        long ret = 0;
        float percent = 0;
        if (BuffList.ContainsKey(bufftype))
        {
            List<Buff> buffs = BuffList[bufftype];
            for(int i=0;i<buffs.Count;i++)
            {
                if (buffs[i].IsExecuting() && buffs[i].IsChance())
                {
                    if (buffs[i].IsPercent())
                    {
                        percent += buffs[i].GetMainValue();
                    }
                    else
                    {
                        ret += (long)buffs[i].GetMainValue();
                    }
                }
            }
            if (percent > 0)
            {
                ret += (long)(value * Utils.RoundValue(percent * 0.0001f));
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns the full execution time, not the remaining time, of the first executing buff that
    /// has one. Otherwise it returns 0.
    /// </summary>
    public float GetBuffExecutionTime(ItemTableMgr.Ability_Effect bufftype)
    {
        if (BuffList.ContainsKey(bufftype))
        {
            List<Buff> buffs = BuffList[bufftype];
            for(int i=0;i<buffs.Count;i++)
            {
                if (buffs[i].IsExecuting() && buffs[i].GetExecutionTime() > 0)
                {
                    return buffs[i].GetExecutionTime();
                }
            }
        }
        return 0f;
    }
    /// <summary>
    /// Uses the same test as GetBuffExecutionTime but only reports whether such a buff exists.
    /// </summary>
    public bool GetBuffExcuting(ItemTableMgr.Ability_Effect bufftype)
    {
        if (BuffList.ContainsKey(bufftype))
        {
            List<Buff> buffs = BuffList[bufftype];
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i].IsExecuting() && buffs[i].GetExecutionTime() > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// With alwaysCalc the value comes straight from the ability table for this object's ID, with
    /// value truncated to int, and stored buffs are ignored.
    /// </summary>
    public float GetBaseBuffValue(ItemTableMgr.Ability_Effect bufftype,float value,bool alwaysCalc = false)
    {
        float ret = 0;
        if (alwaysCalc)//buddyの場合
        {
            ret = ItemTableMgr.instance.GetAdditiveAbilityValue(GetID(), 0, bufftype, (int)value, ItemTableMgr.Ability_TriggerCondition.None);
        }
        else if (BuffList.ContainsKey(bufftype))
        {
            for (int i = 0; i < BuffList[bufftype].Count; i++)
            {
                // Base buffs always add their main value in full. Every other buff goes through
                // the indexed GetBuffValue with this object's ID as the item, so its chance, time
                // and item filter apply.
                if (BuffList[bufftype][i].IsBase())
                {
                    ret += BuffList[bufftype][i].GetMainValue();
                }
                else
                {

                    ret += GetBuffValue(bufftype, GetID(), (long)value, i);
                }
            }
        }

        return ret;
    }
    public float GetBaseSpeed()
    {
        return GetParameter().GetMoveSpeed();
    }
    public override float GetSpeed()
    {
        // Base move speed, plus the AddSpeed buffs evaluated against it, plus the stage speed
        // variation from BattleManager.
        float ret = GetParameter().GetMoveSpeed() + GetBaseBuffValue(ItemTableMgr.Ability_Effect.AddSpeed, GetParameter().GetMoveSpeed()) + BattleManager.Instance.GetStageSpeedVariation();
        return ret;
    }
    public override int GetAttack()
    {
        // Random.Range(0, 100) with ints yields 0 to 99, so a chance of 100 or more always
        // doubles, and even 0 doubles when the roll is 0. The doubling applies to the parameter
        // attack plus the truncated AddDamage bonus together.
        int critcalrate = (GetCriticalChance() >= Random.Range(0, 100)) ? 2 : 1;
        return (GetParameter().GetAttack() + (int)GetBaseBuffValue(ItemTableMgr.Ability_Effect.AddDamage, GetParameter().GetAttack())) * critcalrate;
    }
    public override float GetRange()
    {
        // AddAttackRange buff values are scaled by 0.01 before rounding, so a buff total of 150
        // adds 1.5 before Utils.RoundValue.
        return GetParameter().GetAttackRange() + Utils.RoundValue(GetBaseBuffValue(ItemTableMgr.Ability_Effect.AddAttackRange, GetParameter().GetAttackRange()) * 0.01f);
    }
    public override float GetDuration()
    {
        return GetParameter().GetDuration() + GetBaseBuffValue(ItemTableMgr.Ability_Effect.AddDuration, GetParameter().GetDuration());
    }
    public override float GetCoolTime()
    {
        // The BuffCoolTime bonus is subtracted from the base cooltime.
        return GetParameter().GetCoolTime() - GetBaseBuffValue(ItemTableMgr.Ability_Effect.BuffCoolTime, GetParameter().GetCoolTime());

    }
    public override int GetScore()
    {
        return GetParameter().GetScore();
    }
    public override int GetDefense()
    {
        return GetParameter().GetDefense() + (int)GetBaseBuffValue(ItemTableMgr.Ability_Effect.AddArmor, GetParameter().GetDefense());

    }
    public virtual float GetReduceHP()
    {
        return 0f;
        
    }

    public override float GetMaxHP()
    {
        // Uses the flat executing-sum overload, so AddMaxHp percentage settings are not converted
        // here.
        return GetParameter().GetMaxHP() + GetBuffValue(ItemTableMgr.Ability_Effect.AddMaxHp);
    }

    public override float GetCriticalChance()
    {

        // The executing AddCriticalChance sum is scaled by 0.01 before rounding and adding to the
        // base chance.
        return GetParameter().GetCriticalChance() + Utils.RoundValue(GetBuffValue(ItemTableMgr.Ability_Effect.AddCriticalChance) * 0.01f);


    }
    /// <summary>
    /// buffがあるかチェック
    /// </summary>
    /// <param name="effect"></param>
    /// <returns></returns>
    protected bool IsExecutingAbility(ItemTableMgr.Ability_Effect effect)
    {
        if (BuffList.ContainsKey(effect))
        {
            List<Buff> buff = BuffList[effect];
            for (int i = 0; i < buff.Count; ++i)
            {
                // A CoolTimeBuff counts while it is executing. Any other buff counts only while
                // remaining execution time is above 0.
                CoolTimeBuff coolbuff = buff[i] as CoolTimeBuff;
                if (coolbuff != null)
                {
                    if (buff[i].IsExecuting())
                    {
                        return true;
                    }
                }
                else
                {
                    if (buff[i].GetRemainingExecutionTime() > 0f)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Buffs with condition None always follow pause. A conditioned buff is forced to stay unpaused
    /// when checkPauseState reports that its condition belongs to the current battle mode.
    /// </summary>
    public void OnPauseAbility(bool pause,bool allpause = false)
    {
        var enu = BuffList.GetEnumerator();
        while (enu.MoveNext())
        {
            List<Buff> buffs = enu.Current.Value;
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i].GetCondition() != ItemTableMgr.Ability_TriggerCondition.None && !checkPauseState(buffs[i].GetCondition()))
                {
                    buffs[i].SetPause(false);
                }
                else
                {
                    buffs[i].SetPause(pause);
                }
            }
        }
    }

    /// <summary>
    /// Returns false when the condition is one of those listed for the current mode, such as
    /// Behavior_RushMode in RUSH. It returns true for every other case, including modes with no
    /// case.
    /// </summary>
    private bool checkPauseState(ItemTableMgr.Ability_TriggerCondition condition)
    {
        ATBattleManager.MODE mode = BattleManager.Instance.GetMode();
        switch(mode)
        {
            case ATBattleManager.MODE.BATTLE:
                if (condition == ItemTableMgr.Ability_TriggerCondition.Behavior_BattleMode)
                {
                    return false;
                }
                if (condition == ItemTableMgr.Ability_TriggerCondition.Behavior_BattleMode_KillMonster)
                {
                    return false;
                }
                if (condition == ItemTableMgr.Ability_TriggerCondition.KillCount_Monsters)
                {
                    return false;
                }
                if (condition == ItemTableMgr.Ability_TriggerCondition.Behavior_Crash)
                {
                    return false;
                }
                break;
            case ATBattleManager.MODE.RUSH:
                if (condition == ItemTableMgr.Ability_TriggerCondition.Behavior_RushMode)
                {
                    return false;
                }
                break;
             case ATBattleManager.MODE.CHASE:
                if (condition == ItemTableMgr.Ability_TriggerCondition.Behavior_ChaseMode_Avoid)
                {
                    return false;
                }
                break;
            case ATBattleManager.MODE.WATERLINE:
                if (condition == ItemTableMgr.Ability_TriggerCondition.Behavior_WaterMode)
                {
                    return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Calls OnDestroy on every stored buff but leaves BuffList and its keys in place.
    /// </summary>
    public void DestroyAbility()
    {
        var enu = BuffList.GetEnumerator();
        while (enu.MoveNext())
        {
            List<Buff> buff = enu.Current.Value;
            for (int i = 0; i < buff.Count; ++i)
            {
                buff[i].OnDestroy();
            }
        }
    }
}
