/*
 * Gives AI actions shared attack behaviour. Each execution that passes the cool-time check picks a
 * target, records it as the main action target and then calls OnAttackable or OnNotAttackable,
 * which subclasses implement. Projectiles are spawned through BattleManager and take the owner's
 * team, attack and explosion setting. EnumeratorAction runs its subclass's coroutine on the owning
 * object as soon as it is initialised.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tangent.Game
{
    public abstract class AttackAI : AIAction
    {
        /// <summary>
        /// While true, every execution searches for a new target. When false, the shared target is
        /// kept unless it is null, dead or out of range. Nothing in this class clears the flag.
        /// </summary>
        bool m_bRescanTarget = true;
        protected AttackAI()
        {
        }

        /// <summary>
        /// Aims the new object at targetPos and sends it there with Move at the object's own speed.
        /// It gets the owner's attack, 0 defense and the owner's explosion setting.
        /// </summary>
        protected InGameObject Launch(string name, Vector3 startingPos, Vector3 targetPos, float speed)
        {
            var obj = BattleManager.Instance.New(name, GetOwner().GetTeam(), BattleManager.Instance.GetParameter(name, 1));
            var dir = targetPos - startingPos;
            var len = dir.magnitude;
            
            obj.SetAttackAndDefense(GetOwner().GetAttack(), 0);
            obj.SetPosition(startingPos, dir, Vector3.up);
            obj.Move(targetPos, obj.GetSpeed());
            obj.GetParameter().SetExplosion(GetOwner().GetParameter().GetExplosion());

            return obj;
        }

        /// <summary>
        /// Sets a fixed moving vector instead of calling Move: the direction is normalised and
        /// scaled to the object's speed, so (0,0,5) with speed 8 becomes (0,0,8).
        /// </summary>
        protected InGameObject LaunchWithVector(string name, Vector3 startingPos, Vector3 movingVector)
        {
            var obj = BattleManager.Instance.New(name, GetOwner().GetTeam(), BattleManager.Instance.GetParameter(name, 1));

            obj.SetAttackAndDefense(GetOwner().GetAttack(), 0);
            obj.SetPosition(startingPos, movingVector, Vector3.up);
            obj.SetMovingVector(movingVector.normalized * obj.GetSpeed());
            obj.GetParameter().SetExplosion(GetOwner().GetParameter().GetExplosion());

            return obj;
        }

        /// <summary>
        /// Only positions and faces the object; no moving vector or Move call is made here. groupid
        /// reaches the object only when it is an ATElectricWave.
        /// </summary>
        protected InGameObject LaunchWithVectorbyIncreaseSpeed(string name, Vector3 startingPos, Vector3 movingVector, float increasespeed, int groupid = -1)
        {
            var obj = BattleManager.Instance.New(name, GetOwner().GetTeam(), BattleManager.Instance.GetParameter(name, 1));

            obj.SetAttackAndDefense(GetOwner().GetAttack(), 0);
            obj.SetPosition(startingPos, movingVector, Vector3.up);
            obj.GetParameter().SetExplosion(GetOwner().GetParameter().GetExplosion());

            ATElectricWave wave = obj as ATElectricWave;
            if(wave != null)
            {
                wave.SetGroupId(groupid);
            }
            
            return obj;
        }

        /// <summary>
        /// Always writes the chosen target as the main action target, even when it is null, so an
        /// empty search also clears that target.
        /// </summary>
        protected virtual bool FindAndCheckAttackTarget()
        {
            var currentTarget = GetSharedTarget();
            if(m_bRescanTarget)
            {
                currentTarget = FindTarget();
            }
            else if (currentTarget == null || currentTarget.IsDead() || !CheckRange(currentTarget))
            {
                currentTarget = FindTarget();
            }

            SetMainActionTarget(currentTarget);
            return currentTarget != null;
        }

        /// <summary>
        /// Takes the first entry of GetTargetEnemies; an empty list yields null.
        /// </summary>
        protected virtual InGameObject FindTarget()
        {
            var targets = GetTargetEnemies();
            if (targets.Count > 0)
            {
                var target = targets[0];
                SetMainActionTarget(target);
                return target;
            }

            return null;
        }

        protected override bool CheckExecutionTrigger()
        {
            return CheckCoolTime();
        }

        protected override void OnExecution()
        {
            if (FindAndCheckAttackTarget())
            {
                OnAttackable();
            }
            else
            {
                OnNotAttackable();
            }
        }

        protected abstract void OnAttackable();
        protected abstract void OnNotAttackable();
    }

    /// <summary>
    /// The cool-time check never triggers this action. OnInit executes it at once, and OnExecution
    /// starts Enumerator() as a coroutine on the owner.
    /// </summary>
    public abstract class EnumeratorAction : IGOAction
    {
        private Coroutine m_coroutine;

        protected abstract System.Collections.IEnumerator Enumerator();

        protected EnumeratorAction()
        {
        }

        protected override bool CheckExecutionTrigger()
        {
            return false;
        }

        protected override void OnInit()
        {
            Execute();
        }

        protected override void OnExecution()
        {
            m_coroutine = GetOwner().StartCoroutine(Enumerator());
        }
    }
}
