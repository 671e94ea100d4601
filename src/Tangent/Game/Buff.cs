/*
 * Implements stat effects as IGOAction subclasses. The Buff base stores the effect type, value and
 * trigger settings, reports activation through the m_active callback via ExcuteFunc, keeps a skill
 * icon's fill in step with the cool time and can show a coloured HUD message. Each subclass
 * overrides ExecuteBuff to decide when a trigger takes effect: after a count of events, for a
 * matching target id, on a percentage roll, while a check callback returns true, on a random cool
 * time, or for a limited number of uses. Pausing blocks most triggers and pushes the cool time
 * back.
 */
using System;
using RennoTro;
using ZenvoMex;
using UnityEngine;

namespace Tangent.Game
{
    public class Buff : IGOAction
    {
        /// <summary>
        /// HUD colours chosen per effect type in ShowHudText; None means no message is shown.
        /// </summary>
        public enum ColorType
        {
            Green,
            Red,
            Yellow,
            Purple,
            None
        }

        /// <summary>
        /// While set, IsExecuting reports false and OnUpdate only holds the icon full and extends
        /// the cool time. SetPause cannot set it on base or item buffs.
        /// </summary>
        protected bool m_OnPause = false;

        protected ItemTableMgr.Ability_Effect BuffType;

        protected ATInGameObjectAbility.Callback m_active;
        private bool isExecute = false;
        private bool isBase = false;

        /// <summary>
        /// Percentage used by the subclass rolls; 0 means the roll always succeeds.
        /// </summary>
        protected float applyChance = 0;
        protected bool usepercent = false;

        private int triggerTargetID = 0;
        private int triggerActiveValue = 0;
        protected ItemTableMgr.Ability_TriggerCondition triggerCondition;

        private bool itemBuff = false;
        private int abilityIndex = -1;
        private int itemAbilityId = 0;

        public Buff(ItemTableMgr.Ability_Effect type)
        {
            BuffType = type;
        }

        /// <summary>
        /// Plain value buff with no callback or trigger condition, so SetBuffData fires ExecuteBuff
        /// straight away.
        /// </summary>
        public Buff(ItemTableMgr.Ability_Effect type, float value, int percent = 0, bool baseBuff = false)
        {
            BuffType = type;
            itemBuff = false;
            usepercent = percent > 0;
            isBase = baseBuff;
            SetBuffData(null, value, 0, false);
            abilityIndex = -1;
        }

        /// <summary>
        /// A non-null callback makes the buff start in the executing state. With an ability id
        /// above 0 and an index of 0 or more, the stage's skill icon is registered and filled to 1.
        /// </summary>
        public Buff(int id, int index, ItemTableMgr.Ability_Effect type, ATInGameObjectAbility.Callback call, float value, float execuetetime = 0, float chance = 0, ItemTableMgr.Ability_TriggerCondition condition = 0, int triggerId = 0, int triggervalue = 0, int percent = 0, bool itembuff = false)
        {
            itemAbilityId = id;
            abilityIndex = index;
            BuffType = type;
            itemBuff = itembuff;
            usepercent = percent > 0;

            SetBuffData(call, value, execuetetime, !ReferenceEquals(call, null), condition, triggerId, triggervalue);

            if (id > 0 && index > -1 && !ReferenceEquals(StageInGame.SetSkillIcon_Handler, null))
            {
                StageInGame.SetSkillIcon_Handler(itemAbilityId, index);
                StageInGame.SetSkillIconAmount_Handler(abilityIndex, 1);
            }
        }

        /// <summary>
        /// Fires ExecuteBuff at once when there is no execution time or no callback, and there is
        /// no trigger condition; otherwise the buff waits for a trigger. This runs inside the base
        /// constructors, so a subclass override of ExecuteBuff or SetExecutionTime runs before that
        /// subclass's constructor body, while its fields still hold only their initial values.
        /// </summary>
        public virtual void SetBuffData(ATInGameObjectAbility.Callback call, float value, float execuetetime, bool execute, ItemTableMgr.Ability_TriggerCondition condition = 0, int triggerId = 0, int triggervalue = 0)
        {
            m_OnPause = false;
            m_active = call;
            
            SetMainValue(value);
            SetExecutionTime((execuetetime));

            isExecute = execute;

            triggerTargetID = triggerId;
            triggerActiveValue = triggervalue;
            triggerCondition = condition;

            if(execuetetime == 0 || ReferenceEquals(call, null))
            {
                if(triggerCondition == 0)
                {
                    ExecuteBuff(0);
                }
            }
        }

        protected override bool CheckExecutionTrigger()
        {
            return false;
        }

        /// <summary>
        /// Marks the buff executing and sets the execution time to t before starting the action.
        /// </summary>
        public void Execute(float t)
        {
            SetExecute(true);
            SetExecutionTime(t);
            Execute();
        }

        /// <summary>
        /// Marks the buff executing, tells the callback it is active, runs the action, and shows
        /// HUD text with the main value truncated to an int.
        /// </summary>
        public virtual void ExecuteBuff(int targetId = 0)
        {
            SetExecute(true);
            ExcuteFunc(true);
            Execute();

            ShowHudText(BuffType, triggerCondition, 0, (int)GetMainValue(), usepercent);
        }
        protected override void OnExecution()
        {
        }

        /// <summary>
        /// Every completion, cancelled or not, reports inactive to the callback.
        /// </summary>
        protected override void OnExecutionCompletion(bool canceled)
        {
            ExcuteFunc(false);
        }

        /// <summary>
        /// Icon fill is the remaining cool time divided by the total cool time, so 3 of 10 gives
        /// 0.3; the fill is forced to 0 while the buff is executing.
        /// </summary>
        protected override void OnUpdate()
        {
            if (m_OnPause)
            {
                OnPauseState();
                return;
            }

            if (abilityIndex > -1 && !ReferenceEquals(StageInGame.SetSkillIconAmount_Handler, null))
            {
                float amount = GetRemainingCoolTime() / GetCoolTime();
                amount = IsExecuting() ? 0 : amount;

                StageInGame.SetSkillIconAmount_Handler(abilityIndex, amount);
            }
        }

        /// <summary>
        /// Keeps the icon full and, when the cool time is above 1, adds this frame's deltaTime
        /// through AddCoolTime.
        /// </summary>
        protected void OnPauseState()
        {
            if (abilityIndex > -1 && !ReferenceEquals(StageInGame.SetSkillIconAmount_Handler, null))
            {
                StageInGame.SetSkillIconAmount_Handler(abilityIndex, 1);
            }
            if (GetCoolTime() > 1)
            {
                AddCoolTime(UnityEngine.Time.deltaTime);
            }
        }

        public void SetPause(bool on)
        {
            if (!isBase && !itemBuff)
            {
                m_OnPause = on;
            }
        }

        public override void OnDestroy()
        {
            ExcuteFunc(false);
        }

        protected override void OnDisabled()
        {
            ExcuteFunc(false);
        }

        /// <summary>
        /// Sets the execute flag and notifies m_active together. Destroy, disable, cancel and
        /// completion all use this to switch the effect off.
        /// </summary>
        protected void ExcuteFunc(bool active)
        {
            SetExecute(active);

            if (!ReferenceEquals(m_active, null))
            {
                m_active(active);
            }
        }

        protected void SetExecute(bool active)
        {
            isExecute = active;
        }

        /// <summary>
        /// Reports inactive to the callback before the base cancel runs.
        /// </summary>
        public override void Cancel()
        {
            ExcuteFunc(false);
            base.Cancel();
        }

        public virtual bool IsExecuting()
        {
            if (m_OnPause)
            {
                return false;
            }
            
            return isExecute;
        }

        public virtual bool IsPercent()
        {
            return false;
        }

        public virtual bool IsChance()
        {
            return true;
        }

        public virtual bool CheckBuff()
        {
            return true;
        }

        public virtual int GetSubValue()
        {
            return 0;
        }

        public bool IsBase()
        {
            return isBase;
        }

        protected int GetTriggerTargetID()
        {
            return triggerTargetID;
        }

        protected int GetTriggerAcitveValue()
        {
            return triggerActiveValue;
        }

        public ItemTableMgr.Ability_TriggerCondition GetCondition()
        {
            return triggerCondition;
        }

        /// <summary>
        /// For percent values the raw number is scaled by 0.0001 and then 1 is added, so 2500
        /// scales to 0.25 and after RoundValue(2) shows as a multiplier such as "Attack UP x1.25".
        /// Without percent, 30 reads "Attack UP +30". Types with no case return only the number
        /// string, and SpeedUp always reads x2 whatever the value.
        /// </summary>
        private string getHudText(ItemTableMgr.Ability_Effect type, int itemid, int value, bool percent)
        {
            string valueStr = percent? (1 + (value * 0.0001f).RoundValue(2)).ToString() : value.ToString();
            string text = string.Empty;
            string add = percent ? "x" : "+";
            switch (type)
            {
                case ItemTableMgr.Ability_Effect.AddDamage: valueStr = string.Format("Attack UP {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.AddArmor: valueStr = string.Format("Defense UP {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.AddSpeed: valueStr = string.Format("Speed UP {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.SpeedUp: valueStr = string.Format("Speed UP {0}{1}", "x", 2); break;
                case ItemTableMgr.Ability_Effect.AddMaxHp: valueStr = string.Format("MAX HP UP {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.AddHp: valueStr = string.Format("Heal {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.Invincible: valueStr = "Invincible"; break;
                case ItemTableMgr.Ability_Effect.AddRush: valueStr = "Unbeatable Runner"; break;
                case ItemTableMgr.Ability_Effect.Rush: valueStr = "Unbeatable Runner"; break;
                case ItemTableMgr.Ability_Effect.GainCoin: valueStr = string.Format("Gain Coin {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.GainScore: valueStr = string.Format("Gain Score {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.GainScoreCrush: valueStr = string.Format("Gain Score {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.AddScoreYieldDuringIngame: valueStr = string.Format("Increase Score {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame: valueStr = string.Format("Increase Score {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.AddCoinYieldDuringIngame: valueStr = string.Format("Increase Coin {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame: valueStr = string.Format("Increase Coin {0}{1}", add, valueStr); break;
                case ItemTableMgr.Ability_Effect.AddMagnet: valueStr = "Magnet"; break;
                case ItemTableMgr.Ability_Effect.Magnet: valueStr = "Magnet"; break;
                case ItemTableMgr.Ability_Effect.ScoreMagnet: valueStr = "Magnet"; break;
                case ItemTableMgr.Ability_Effect.GetShieldPoint: valueStr = "Shield"; break;
                // itemid carries the subclass's subValue; it is looked up as an item to get the
                // name shown in the text.
                case ItemTableMgr.Ability_Effect.CreateObject1: valueStr = string.Format("{0} Create", MonoSingleton<ItemTableMgr>.instance.GetItemData(itemid).Name); break;
                case ItemTableMgr.Ability_Effect.ChangeAllObject: valueStr = string.Format("{0} ChangeObject", MonoSingleton<ItemTableMgr>.instance.GetItemData(itemid).Name); break;
                case ItemTableMgr.Ability_Effect.DoubleScore: valueStr = "Score x2"; break;
                case ItemTableMgr.Ability_Effect.DoubleCoin: valueStr = "Coin x2"; break;
                case ItemTableMgr.Ability_Effect.ChangeMoney: valueStr = "The Hero!"; break;
                case ItemTableMgr.Ability_Effect.ChangeScore: valueStr = "Money Song!"; break;
                case ItemTableMgr.Ability_Effect.WheatherEffectDeffence: valueStr = "Block Wheather!"; break;
                case ItemTableMgr.Ability_Effect.CrushObj: valueStr = "Destroy!"; break;
            }

            return valueStr;
        }

        /// <summary>
        /// Text and colour are set only for buffs with a non-zero trigger condition or item buffs.
        /// WheatherEffectDeffence is always shown, in yellow. Effect types left out of the colour
        /// switch keep None and show nothing.
        /// </summary>
        protected void ShowHudText(ItemTableMgr.Ability_Effect type, ItemTableMgr.Ability_TriggerCondition condition, int itemid, int value, bool percent)
        {
            string text = string.Empty;
            ColorType color = ColorType.None;

            if (condition != 0 || itemBuff)
            {
                text = getHudText(type, itemid, value, percent);

                switch (type)
                {
                    case ItemTableMgr.Ability_Effect.AddDamage:
                    case ItemTableMgr.Ability_Effect.AddArmor:
                        color = ColorType.Green; break;
                    case ItemTableMgr.Ability_Effect.AddHp:
                    case ItemTableMgr.Ability_Effect.AddMaxHp:
                    case ItemTableMgr.Ability_Effect.CrushObj:
                        color = ColorType.Red; break;
                    case ItemTableMgr.Ability_Effect.GainCoin:
                    case ItemTableMgr.Ability_Effect.GainScore:
                    case ItemTableMgr.Ability_Effect.AddCoinYieldDuringIngame:
                    case ItemTableMgr.Ability_Effect.AddScoreYieldDuringIngame:
                    case ItemTableMgr.Ability_Effect.Rush:
                    case ItemTableMgr.Ability_Effect.AddRush:
                    case ItemTableMgr.Ability_Effect.Invincible:
                    case ItemTableMgr.Ability_Effect.GainScoreCrush:
                    case ItemTableMgr.Ability_Effect.ChangeScore:
                    case ItemTableMgr.Ability_Effect.ChangeMoney:
                    case ItemTableMgr.Ability_Effect.DoubleCoin:
                    case ItemTableMgr.Ability_Effect.DoubleScore:
                    case ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame:
                    case ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame:
                    case ItemTableMgr.Ability_Effect.WheatherEffectDeffence:
                        color = ColorType.Yellow; break;
                    case ItemTableMgr.Ability_Effect.AddMagnet:
                    case ItemTableMgr.Ability_Effect.Magnet:
                    case ItemTableMgr.Ability_Effect.CreateObject1:
                    case ItemTableMgr.Ability_Effect.GetShieldPoint:
                    case ItemTableMgr.Ability_Effect.ChangeAllObject:
                    case ItemTableMgr.Ability_Effect.ScoreMagnet:
                        color = ColorType.Purple; break;
                }
            }

            if(type == ItemTableMgr.Ability_Effect.WheatherEffectDeffence)
            {
                text = getHudText(type, itemid, value, percent);
                color = ColorType.Yellow;
            }

            if (color != ColorType.None)
            {
                TomInGameManager.ShowHUDText(text, color);
            }
        }
    }

    /// <summary>
    /// Counts trigger events up to the trigger value, can run for effectiveTime, and rolls
    /// applyChance. The check callback decides, each frame and on every IsExecuting call, whether
    /// the buff counts as executing.
    /// </summary>
    public class BuddyBuff : Buff
    {
        private ATInGameObjectAbility.CallbackCondition callback_Condition = null;
        private ATInGameObjectAbility.CheckCallback callback_Check = null;

        private int curTriggerValue = 0;
        private float effectiveTime = 0;
        private int subValue;

        /// <summary>
        /// ExecuteBuff(0) runs once after all fields are set. The execute flag is then overwritten
        /// by the check callback's result, or by true when there is no callback.
        /// </summary>
        public BuddyBuff(int id, int index, ItemTableMgr.Ability_Effect type, ATInGameObjectAbility.Callback call, ATInGameObjectAbility.CheckCallback checkcall, ATInGameObjectAbility.CallbackCondition collbackCondition, float value, float execuetetime = 0, float chance = 0, ItemTableMgr.Ability_TriggerCondition condition = 0, int triggerId = 0, int triggervalue = 0, int value1 = 0, int percent = 0) : base(id, index, type, call, value, execuetetime, chance, condition, triggerId, triggervalue, percent)
        {
            curTriggerValue = 0;

            subValue = value1;
            applyChance = chance;
            effectiveTime = execuetetime;
            callback_Check = checkcall;
            callback_Condition = collbackCondition;
            ExecuteBuff(0);

            SetExecute(!ReferenceEquals(callback_Check, null) ? callback_Check() : true);
        }

        protected override void OnUpdate()
        {
            if (callback_Check != null)
            {
                SetExecute(callback_Check());
            }
        }

        /// <summary>
        /// The counter increments before the target filter, so events for other targets still
        /// count. With a trigger value of 3, the first two calls return early and the third
        /// continues. If that third call fails the target check, the counter stays at 3 and the
        /// next matching event passes. The counter resets only after a full pass, whether or not
        /// the roll succeeds.
        /// </summary>
        public override void ExecuteBuff(int targetId = 0)
        {
            if (m_OnPause)
            {
                return;
            }

            ++curTriggerValue;
            if (curTriggerValue < GetTriggerAcitveValue())
            {
                return;
            }

            if (GetTriggerTargetID() > 0 && targetId != GetTriggerTargetID())
            {
                return;
            }

            // A positive effectiveTime starts a timed run and switches the callback on. With 0,
            // the callback is left as it is.
            if(effectiveTime > 0)
            {
                Execute(effectiveTime);

                if (m_active != null)
                {
                    m_active(true);
                }
            }

            if (IsChance())
            {
                if (callback_Condition != null)
                {
                    callback_Condition(GetMainValue(), subValue);
                }

                ShowHudText(BuffType, triggerCondition, subValue, (int)GetMainValue(), usepercent);
            }
            curTriggerValue = 0;
        }

        public override bool IsExecuting()
        {
            SetExecute(!ReferenceEquals(callback_Check, null) ? callback_Check() : true);
            return base.IsExecuting();
        }

        /// <summary>
        /// Completion notifies the callback directly and leaves the execute flag alone, because the
        /// check callback drives that flag.
        /// </summary>
        protected override void OnExecutionCompletion(bool canceled)
        {
            if (m_active != null)
            {
                m_active(false);
            }
        }

        /// <summary>
        /// Random.Range with ints returns 0 to 99, so applyChance 30 succeeds on 31 of the 100
        /// values. A value of 0 skips the roll.
        /// </summary>
        public override bool IsChance()
        {
            if(m_OnPause)
            {
                return false;
            }

            if (callback_Check != null && !callback_Check())
            {
                return false;
            }

            return applyChance == 0 ? true : applyChance >= UnityEngine.Random.Range(0, 100);
        }
    }

    /// <summary>
    /// Works like BuddyBuff, but it filters by target before counting, so only matching events
    /// advance the counter. On success it calls Execute() instead of starting a timed run.
    /// </summary>
    public class ConditionBuff : Buff
    {
        private ATInGameObjectAbility.CallbackCondition callback_Condition = null;
        private ATInGameObjectAbility.CheckCallback callback_Check = null;

        private int curTriggerValue = 0;
        private int subValue;

        public ConditionBuff(int id, int index, ItemTableMgr.Ability_Effect type, ATInGameObjectAbility.Callback call, ATInGameObjectAbility.CheckCallback checkcall, ATInGameObjectAbility.CallbackCondition callbackCondition, float value, float execuetetime = 0, float chance = 0, ItemTableMgr.Ability_TriggerCondition condition = 0, int triggerId = 0, int triggervalue = 0, int value1 = 0, int percent = 0) : base(id, index, type, call, value, execuetetime, chance, condition, triggerId, triggervalue, percent)
        {
            curTriggerValue = 0;

            subValue = value1;
            applyChance = chance;
            callback_Check = checkcall;
            callback_Condition = callbackCondition;
        }

        public override void ExecuteBuff(int targetId = 0)
        {
            if (m_OnPause)
            {
                return;
            }

            if (GetTriggerTargetID() > 0 && targetId != GetTriggerTargetID())
            {
                return;
            }

            ++curTriggerValue;
            if (curTriggerValue < GetTriggerAcitveValue())
            {
                return;
            }
            
            if (IsChance())
            {
                Execute();

                if (callback_Condition != null)
                {
                    callback_Condition(GetMainValue(), subValue);
                }

                ShowHudText(BuffType, triggerCondition, subValue, (int)GetMainValue(), usepercent);
            }
            curTriggerValue = 0;
        }

        /// <summary>
        /// Re-reads the check callback on every call, so the executing state follows the callback
        /// rather than trigger history; pause still forces false.
        /// </summary>
        public override bool IsExecuting()
        {
            SetExecute(!ReferenceEquals(callback_Check, null) ? callback_Check() : true);
            return base.IsExecuting();
        }

        public override bool IsChance()
        {
            if (m_OnPause)
            {
                return false;
            }

            if (callback_Check != null && !callback_Check())
            {
                return false;
            }

            return applyChance == 0 ? true : applyChance >= UnityEngine.Random.Range(0, 100);
        }
    }

    /// <summary>
    /// Rolls on every matching trigger without a counter. The callback reports active only when an
    /// execution time is set.
    /// </summary>
    public class ConditionChanceBuff : Buff
    {
        private ATInGameObjectAbility.CallbackCondition callback_Condition = null;
        private ATInGameObjectAbility.CheckCallback callback_Check = null;

        private int subValue;

        /// <summary>
        /// ExcuteFunc(false) switches off any active state left by the base constructor, so the
        /// buff starts idle.
        /// </summary>
        public ConditionChanceBuff(int id, int index, ItemTableMgr.Ability_Effect type, ATInGameObjectAbility.Callback call, ATInGameObjectAbility.CallbackCondition collbackCondition, ATInGameObjectAbility.CheckCallback callbackCheck, float value, float execuetetime = 0, float chance = 0, ItemTableMgr.Ability_TriggerCondition condition = 0, int triggerId = 0, int triggervalue = 0, int value1 = 0, int percent = 0) : base(id, index, type, call, value, execuetetime, chance, condition, triggerId, triggervalue, percent)
        {
            callback_Condition = collbackCondition;
            callback_Check = callbackCheck;

            applyChance = chance;
            subValue = value1;
            usepercent = percent > 0;

            ExcuteFunc(false);
        }

        public override void ExecuteBuff(int targetId = 0)
        {
            if (m_OnPause)
            {
                return;
            }

            if (GetTriggerTargetID() > 0 && targetId != GetTriggerTargetID())
            {
                return;
            }

            // checkChance only rolls; unlike IsChance, it does not consult the check callback.
            if (checkChance())
            {
                // With an execution time of 0 this reports inactive, so the effect acts only
                // through callback_Condition.
                ExcuteFunc(GetExecutionTime() > 0);
                Execute();
                ShowHudText(BuffType, triggerCondition, subValue, (int)GetMainValue(), usepercent);

                if (callback_Condition != null)
                {
                    callback_Condition(GetMainValue(), subValue);
                }
            }
        }

        public override bool IsExecuting()
        {
            SetExecute(!ReferenceEquals(callback_Check, null) ? callback_Check() : true);
            return base.IsExecuting();
        }

        protected override void OnExecution()
        {
        }

        protected override void OnExecutionCompletion(bool canceled)
        {
            ExcuteFunc(false);
        }

        public override bool IsPercent()
        {
            return usepercent;
        }

        private bool checkChance()
        {
            if (m_OnPause)
            {
                return false;
            }

            return (applyChance == 0 ? true : applyChance >= UnityEngine.Random.Range(0, 100));
        }

        /// <summary>
        /// While executing with a check callback, the roll is skipped and true is returned.
        /// IsExecuting itself refreshes the flag from that callback.
        /// </summary>
        public override bool IsChance()
        {
            if (m_OnPause)
            {
                return false;
            }

            if (IsExecuting() && !ReferenceEquals(callback_Check, null))
            {
                return true;
            }

            return applyChance == 0 ? true : applyChance >= UnityEngine.Random.Range(0, 100);
        }

        public override bool CheckBuff()
        {
            return IsExecuting();
        }
    }

    /// <summary>
    /// Ignores trigger events. Its state comes from the check callback every frame, and effect
    /// checks go through CheckBuff, which rolls applyChance while the buff is active.
    /// </summary>
    public class ConstantCheckConditionBuff : Buff
    {
        private ATInGameObjectAbility.CallbackCondition callback_Condition = null;
        private ATInGameObjectAbility.CheckCallback callback_Check = null;

        private int curTriggerValue = 0;
        private int subValue;

        private bool showHud;

        private float EffectiveTime;

        /// <summary>
        /// Execute() starts the action at construction. The configured time is held in
        /// EffectiveTime, because SetExecutionTime passes -1 to the base.
        /// </summary>
        public ConstantCheckConditionBuff(int id, int index, ItemTableMgr.Ability_Effect type, ATInGameObjectAbility.Callback call, ATInGameObjectAbility.CallbackCondition collbackCondition, ATInGameObjectAbility.CheckCallback callbackCheck, float value, float execuetetime = 0, float chance = 0, ItemTableMgr.Ability_TriggerCondition condition = 0, int triggerId = 0, int triggervalue = 0, int value1 = 0, int percent = 0) : base(id, index, type, call, value, execuetetime, chance, condition, triggerId, triggervalue, percent)
        {
            curTriggerValue = 0;

            subValue = value1;
            callback_Condition = collbackCondition;
            callback_Check = callbackCheck;
            applyChance = chance;
            usepercent = percent > 0;

            Execute();
        }

        /// <summary>
        /// Empty, so trigger calls do nothing, including the one from the base constructor.
        /// </summary>
        public override void ExecuteBuff(int targetId = 0)
        {
        }

        /// <summary>
        /// With no chance set, HUD text appears once per active stretch. showHud is cleared when
        /// the callback turns false, so the next activation shows the text again. With a chance
        /// set, the text comes from CheckBuff on each successful roll instead.
        /// </summary>
        protected override void OnUpdate()
        {
            if (m_OnPause)
            {
                return;
            }

            base.OnUpdate();

            SetExecute(!ReferenceEquals(callback_Check, null) ? callback_Check() : true);

            if (!showHud && IsExecuting() && applyChance == 0)
            {
                ShowHudText(BuffType, triggerCondition, subValue, (int)GetMainValue(), usepercent);
                showHud = true;
            }

            if (!IsExecuting())
            {
                showHud = false;
            }
        }

        /// <summary>
        /// The base SetBuffData also calls this. The given time is kept here and returned by
        /// GetExecutionTime, while the base always receives -1.
        /// </summary>
        public override void SetExecutionTime(float t)
        {
            EffectiveTime = t;
            base.SetExecutionTime(-1);
        }

        public override float GetExecutionTime()
        {
            return EffectiveTime;
        }

        public override bool IsPercent()
        {
            return usepercent;
        }

        /// <summary>
        /// Returns false when not executing. Otherwise a chance of 0 always succeeds, and 25
        /// succeeds on rolls 0 to 25.
        /// </summary>
        public override bool IsChance()
        {
            if (m_OnPause)
            {
                return false;
            }

            if (!IsExecuting())
            {
                return false;
            }

            var rand = UnityEngine.Random.Range(0, 100);
            return applyChance == 0 ? true : applyChance >= rand;
        }

        public override bool CheckBuff()
        {
            var result = IsChance();
            if(result)
            {
                ShowHudText(BuffType, triggerCondition, subValue, (int)GetMainValue(), usepercent);
            }
            return result;
        }

        public override int GetSubValue()
        {
            return subValue;
        }
    }

    /// <summary>
    /// Cycles between idle and active. When the cool time ends, the buff activates for a fixed time
    /// or a number of uses, then sets a new random cool time between minCooltime and maxCooltime.
    /// </summary>
    public class CoolTimeBuff : Buff
    {
        /// <summary>
        /// Use ends activation after a number of ExecuteBuff calls equal to the main value. None
        /// ends it when the timer runs out.
        /// </summary>
        public enum CoolTimeType
        {
            Use,
            None
        }

        private ATInGameObjectAbility.CallbackCondition callback_Condition = null;
        private ATInGameObjectAbility.CheckCallback callback_check = null;

        private int subValue;
        private float minCooltime;
        private float maxCooltime;

        private bool active;
        private CoolTimeType coolTimeType = CoolTimeType.None;
        private float executeTimeValue;
        /// <summary>
        /// Running countdown of the active time; executeTimeValue keeps the configured duration.
        /// </summary>
        private float excutingTime;
        private int useValue;

        /// <summary>
        /// Passes an execution time of 0 to the base, so when the condition is 0 the base
        /// constructor already calls this class's ExecuteBuff before the fields are set. The final
        /// ExecuteBuff(0) then sets the buff idle with a fresh random cool time, because useValue
        /// is 0 or below.
        /// </summary>
        public CoolTimeBuff(int id, int index, ItemTableMgr.Ability_Effect type, CoolTimeType type2, ATInGameObjectAbility.Callback call, ATInGameObjectAbility.CallbackCondition collbackCondition, ATInGameObjectAbility.CheckCallback callbackCheck, float value, float execuetetime, float mincooltime, float maxcooltime, float chance = 0, ItemTableMgr.Ability_TriggerCondition condition = 0, int triggerId = 0, int triggervalue = 0, int value1 = 0, int percent = 0) : base(id, index, type, call, value, 0, chance, condition, triggerId, triggervalue, percent)
        {
            subValue = value1;
            coolTimeType = type2;
            callback_Condition = collbackCondition;
            callback_check = callbackCheck;

            minCooltime = mincooltime;
            maxCooltime = maxcooltime;

            executeTimeValue = execuetetime;
            
            useValue = 0;

            ExecuteBuff(0);
        }

        /// <summary>
        /// Once the cool time has passed, it loads the use count for the Use type, starts the
        /// countdown, switches the callback on and applies the effect. AddRushFinn adds 2 to the
        /// duration, so 5 becomes 7. CheckCoolTime is read again at the end because ApplyBuff may
        /// have started a new cool time.
        /// </summary>
        protected override bool CheckExecutionTrigger()
        {
            if (active)
            {
                return true;
            }

            if (CheckCoolTime())
            {
                if (coolTimeType == CoolTimeType.Use)
                {
                    useValue = (int)GetMainValue();
                }

                excutingTime = executeTimeValue;
                if(BuffType == ItemTableMgr.Ability_Effect.AddRushFinn)
                {
                    excutingTime = executeTimeValue + 2;
                    SetExecutionTime(executeTimeValue + 2);
                }
                else
                {
                    SetExecutionTime(executeTimeValue);
                }

                ExcuteFunc(true);
                ApplyBuff();
            }

            return CheckCoolTime();
        }

        /// <summary>
        /// Each call spends one use for the Use type. For None, useValue stays 0. When no uses
        /// remain, the buff goes idle, gets a random float cool time between min and max inclusive,
        /// and its execution time is set to zero. With 3 uses, the calls leave 2, then 1, then 0,
        /// and the third call resets the buff.
        /// </summary>
        public override void ExecuteBuff(int targetId = 0)
        {

            if (coolTimeType == CoolTimeType.Use)
            {
                useValue--;
            }

            if (useValue <= 0)
            {
                active = false;
                SetCoolTime(UnityEngine.Random.Range(minCooltime, maxCooltime));
                excutingTime = 0;
                SetExecutionTime(excutingTime);

                Execute();
            }
        }

        /// <summary>
        /// With a condition callback, the next cool time is drawn at activation and the callback
        /// receives the main and sub values.
        /// </summary>
        private void ApplyBuff()
        { 
            ShowHudText(BuffType, triggerCondition, subValue, (int)GetMainValue(), usepercent);

            if (!ReferenceEquals(callback_Condition, null))
            {
                SetCoolTime(UnityEngine.Random.Range(minCooltime, maxCooltime));
                callback_Condition(GetMainValue(), subValue);
                Execute();
            }
        }

        protected override void OnExecution()
        {
        }

        /// <summary>
        /// Runs only while the check callback allows it, or when there is none; otherwise the pause
        /// handling holds the icon and extends the cool time. active is worked out again each frame
        /// from the remaining uses or time. The countdown runs only when a duration is configured,
        /// and the callback is resynced only when the execute flag disagrees with active.
        /// </summary>
        protected override void OnUpdate()
        {
            var activeCheck = callback_check == null ? true : callback_check();
            if (activeCheck)
            {
                if (coolTimeType == CoolTimeType.Use)
                {
                    active = useValue > 0;
                }
                else
                {
                    active = excutingTime > 0;
                }

                if (active && GetExecutionTime() > 0)
                {
                    // With a duration of 5, the countdown reaches 0 after 5 worth of deltaTime.
                    // ExecuteBuff then resets the None type, while the Use type only loses one use
                    // and is marked inactive for this frame.
                    excutingTime -= TimeManager.deltaTime;
                    if (excutingTime <= 0)
                    {
                        ExecuteBuff(0);
                        active = false;
                    }
                }

                if (IsExecuting() != active)
                {
                    ExcuteFunc(active);
                }

                base.OnUpdate();
            }
            else
            {
                OnPauseState();
            }
        }

        /// <summary>
        /// Reports the configured duration, not the base timer, so OnUpdate's countdown check
        /// depends only on configuration.
        /// </summary>
        public override float GetExecutionTime()
        {
            return executeTimeValue;
        }

        /// <summary>
        /// Completion zeroes the execution time and spends a use through ExecuteBuff, which resets
        /// the buff to idle when no uses remain.
        /// </summary>
        protected override void OnExecutionCompletion(bool canceled)
        {
            SetExecutionTime(0);
            ExecuteBuff(0);
        }

        public override bool IsPercent()
        {
            return usepercent;
        }

        public override bool CheckBuff()
        {
            return IsExecuting();
        }

        public override int GetSubValue()
        {
            return subValue;
        }
    }

    /// <summary>
    /// Limited-use buff with an unlimited execution time. The first trigger activates it, each
    /// later trigger while active spends one of AvailableNumber uses, and reaching 0 completes it.
    /// </summary>
    public class AvailableNumberBuff : Buff
    {
        private int AvailableNumber;

        /// <summary>
        /// Uses the simple base constructor, so SetBuffData never runs: no trigger condition, no
        /// callback activation and no initial ExecuteBuff. The value is truncated for the count, so
        /// 3.7 gives 3.
        /// </summary>
        public AvailableNumberBuff(ItemTableMgr.Ability_Effect type, ATInGameObjectAbility.Callback call, ATInGameObjectAbility.CallbackCondition collbackCondition, ATInGameObjectAbility.CheckCallback callbackCheck, float value, float cooltime, float chance = 0, ItemTableMgr.Ability_TriggerCondition condition = 0, int triggerId = 0, int triggervalue = 0, int value1 = 0, int percent = 0) : base(type)
        {
            AvailableNumber = (int)value;

            m_active = call;
            SetMainValue(value);

            SetExecutionTimeAsUnlimited();
        }

        public override void ExecuteBuff(int targetId = 0)
        {
            if (m_OnPause)
            {
                return;
            }

            // With 2 uses, the first call activates the buff. The next call leaves 1 and keeps the
            // callback active. The call after that leaves 0 and reports inactive, and OnUpdate
            // then completes execution.
            if (IsActiveNow())
            {
                AvailableNumber--;
                ExcuteFunc(AvailableNumber > 0);
            }
            else
            {
                base.ExecuteBuff(targetId);

                // The base call's HUD uses the stored condition, which stays at its default here,
                // so it shows text only for WheatherEffectDeffence. This call passes MAX instead.
                ShowHudText(BuffType, ItemTableMgr.Ability_TriggerCondition.MAX, 0, (int)GetMainValue(), usepercent);
            }
        }

        protected override void OnUpdate()
        {
            if (m_OnPause)
            {
                return;
            }

            base.OnUpdate();

            if (AvailableNumber == 0)
            {
                CompleteExecution(false);
            }
        }

        /// <summary>
        /// The base completion check never reports completion here, so in this class completion
        /// comes from OnUpdate once the count reaches 0.
        /// </summary>
        protected override bool CheckExecutionCompletionCondition()
        {
            return false;
        }
    }
}
