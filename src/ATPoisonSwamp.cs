/*
 * A poison swamp whose single action passes its trigger check every time and applies damage over
 * time to each character among its target enemies. Setup uses the object's range and attack with
 * no cool time. It hands the object's duration and cool time to the action as the DoT duration and
 * repeat interval.
 */
using Tangent.Game;
using ZenvoMex;
using UnityEngine;

public class ATPoisonSwamp : ATInGameObjectAbility
{
    private Poison m_attack;

    protected override void SetupActionsOnce()
    {
        m_attack = new Poison();
        InGameObject.Parameter param = GetParameter();
        m_attack.SetRange(GetRange());
        m_attack.SetMainValue(GetAttack());
        m_attack.SetCoolTime(0);
        m_attack.SetDotDamageValues(GetDuration(), GetCoolTime());
        AddToActionPool(m_attack);

    }

    private class Poison : Tangent.Game.AIAction
    {
        float m_dotDamageDuration;
        float m_dotDamageRepeatingTime;

        protected override bool CheckExecutionTrigger()
        {
            return true;
        }

        protected override void OnExecution()
        {
            var targetEnemies = GetTargetEnemies();
            
            for (var i = 0; i < targetEnemies.Count; ++i)
            {
                // Targets are cast to ATInGameObject, and only those that are also ATCharacter
                // take damage.
                var att = (ATInGameObject)targetEnemies[i];

                var character = att as ATCharacter;
                if (character != null)
                {
                    var AllendedAttackValue = GetMainValue();
                    var objectAbility = character;  //데미지를 받는 객체에 대한 어빌리티 처리.

                    if (objectAbility != null)
                    {
                        // The target's poison reduction buff is subtracted and clamped at zero.
                        // For example, attack 10 with reduction 4 gives a DoT value of 6, while
                        // reduction 12 gives 0 and no DoT starts.
                        AllendedAttackValue = Mathf.Max(0.0f, GetMainValue() - objectAbility.GetBaseBuffValue(ItemTableMgr.Ability_Effect.AddReducePoisonDamage, GetMainValue(), true));
                    }

                    if (AllendedAttackValue > 0.0f)
                        character.DotDamage(m_dotDamageDuration, m_dotDamageRepeatingTime, AllendedAttackValue);
                }
            }
        }

        public void SetDotDamageValues(float d, float t)
        {
            m_dotDamageDuration = d;
            m_dotDamageRepeatingTime = t;
        }
    }
}
