/*
 * Holds the runner's HP-drain rate and a virtual HP pool used in portal-change modes.
 * SetPortalSystemData either resets the pool (null data) or fills current, max and drain from the
 * data's type. A zero Value falls back to the main character's base values, and the AddTime buff
 * is then added to both current and max. TomRunnerController reads the pool only for types other
 * than None and Fixed.
 */
using UnityEngine;
using Tangent;


using Tangent.Game;

public partial class TomRunnerController
{
    [System.Serializable]
    public abstract class Parameter : InGameObject.Parameter
    {
        private float m_hpDrainPerSec;

        private float virtualMaxHp;

        private float virtualCurHp;

        private float virtualReduceValue;

        private bool ableReduce;

        /// <summary>
        /// Implemented per character. SetAbilityStat builds the skill from the AddRushFinn buff's
        /// main value and execution time.
        /// </summary>
        public abstract Tangent.Game.Skill GetSkill(float value, float time);

        private PortalChangeSystemTableMgr.Type portalSystemType = PortalChangeSystemTableMgr.Type.None;

        protected Parameter() { }

        public void SetHPDrainPerSec(float v)
        {
            m_hpDrainPerSec = v;
        }

        public void SetVirtualHp(float hp)
        {
            virtualCurHp = hp;
        }

        public void SetPortalSystemData(PortalChangeSystemInfo data)
        {
            if (data == null)
            {
                virtualMaxHp = .0f;
                virtualCurHp = .0f;
                virtualReduceValue = .0f;
                portalSystemType = PortalChangeSystemTableMgr.Type.None;
                // With no portal data, ableReduce true lets OnUpdate's normal per-second drain
                // apply.
                ableReduce = true;
            }
            else
            {
                portalSystemType = data.Type;
                ableReduce = data.AbleReduceValue;

                TomRunnerController runner = ((TomInGameManager)InGameManager.Instance).GetMainCharacter();

                if (portalSystemType == PortalChangeSystemTableMgr.Type.Fixed)
                {
                    // Fixed mode still fills the virtual values, but HP reads and writes for Fixed
                    // go to the base pool.
                    virtualCurHp = virtualMaxHp = data.Value == 0
                                                            ? runner.GetBaseMaxHP()
                                                            : data.Value;
                    virtualReduceValue = data.AbleReduceValue
                                                    ? runner.GetBaseReduceHP()
                                                    : .0f;
                }
                else if (portalSystemType == PortalChangeSystemTableMgr.Type.Time)
                {
                    // Time mode treats Value as hundredths and drains 1 per second, so it works as
                    // a countdown. Example: a Value of 4500 gives 45 units, about 45 s, and a
                    // Value of 0 gives 60.
                    virtualCurHp = virtualMaxHp = data.Value == 0
                                                            ? 60f
                                                            : ZenvoMex.Utils.RoundValue((float)data.Value * 0.01f, 2);
                    virtualReduceValue = 1.0f;
                }
                else
                {
                    // Other types keep current and max separate, so a zero Value carries over the
                    // runner's present base HP instead of refilling it.
                    virtualCurHp = data.Value == 0 ? runner.GetBaseHP() : data.Value;
                    virtualMaxHp = data.Value == 0 ? runner.GetBaseMaxHP() : data.Value;
                    virtualReduceValue = data.AbleReduceValue
                                                    ? runner.GetBaseReduceHP()
                                                    : .0f;
                }

                // The AddTime buff is computed against the new max and added to both values, so
                // the pool starts full when current equals max.
                float buffValue = runner.GetBaseBuffValue(ItemTableMgr.Ability_Effect.AddTime, (virtualMaxHp), true);
                virtualCurHp += buffValue;
                virtualMaxHp += buffValue;
            }
        }

        public float GetHPDrainPerSec()
        {
            return m_hpDrainPerSec;
        }

        public float GetvirtualHpDrainPerSec()
        {
            return virtualReduceValue;
        }

        public float GetVirtualHp()
        {
            return virtualCurHp;
        }

        public float GetVirtualMaxHp()
        {
            return virtualMaxHp;
        }

        public PortalChangeSystemTableMgr.Type GetPortalSystemType()
        {
            return portalSystemType;
        }

        public bool GetAbleReduce()
        {
            return ableReduce;
        }
    }
}
