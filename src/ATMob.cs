/*
 * Handles an enemy character's death, hits, idle return, attack setup and item drops. When an
 * action destroys it, it plays Die, works out a knockback force, adds its score to the game, and
 * deletes itself after 1.0. Before deleting, if it is hostile to the main runner, it also notifies
 * the task manager and either drops items or, during a tutorial, sends a KillMonster event.
 * SetupActionsOnce builds the attack through the overridable GetAttackAIInstance, so a subclass
 * can supply its own AI and still get the attack, range, cool time and duration values.
 */
using System;
using UnityEngine;
using ZenvoMex;
using RennoTro;
using Tangent.Game;

public class ATMob : ATCharacter
{ 
    public bool m_shadow = true;

    protected override void OnDestroyedByAction(Tangent.Game.Action cause)
    {
        PlayAnimation("Die");

        // The default force is random: x in -1..1, y in 1..3 and z in 8..20, all times 5, so z
        // ends between 40 and 200.
        Vector3 force = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(1.0f, 3.0f), UnityEngine.Random.Range(8.0f, 20.0f)) * 5.0f;
        if (cause != null)
        {
            ATInGameObject attacker = (ATInGameObject)cause.GetOwner();
            if (attacker != null)
            {
                // With a known attacker the force instead points from the attacker to this mob.
                // Its y is replaced by 1..2 and the result is scaled by 30..40, so it is no longer
                // a unit vector.
                force = Vector3.Normalize(GetPosition() - attacker.GetPosition());
                force.y = UnityEngine.Random.Range(1.0f, 2.0f);
                force *= UnityEngine.Random.Range(30.0f, 40.0f);
            }
        }

        long scoreEventBonus = 0;
        InGameManager.Instance.AddScore(GetScore() + scoreEventBonus);

        TomInGameManager inGameManager;
        int addCount;
        if (ATBattleManager.Instance.IsHostile(this, ((ATBattleManager)ATBattleManager.Instance).GetMain()))
        {
            inGameManager = (TomInGameManager)InGameManager.Instance;
            // The returned count is added to the drop table's own item count in DropItems.
            addCount = inGameManager.NotifyTaskManager_OnDestoryMonsterAndGetValue(GetID());
            if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() == null)
            {
                DropItems(addCount);
            }
            else
            {
                MonoSingleton<ListenerManager>.instance.SendDirectEvent("KillMonster");
            }

            // This second notification runs only for positive IDs; the call above runs for any ID.
            if (GetID() > 0)
            {
                inGameManager.NotifyTaskManager_OnDestoryMonster(GetID());
            }
        }

        Delete(1.0f);
    }

    void DropItems(int addCount)
    {
        // A missing drop entry for this ID, looked up with second argument 1, means nothing drops.
        InGameDropItemInfo stDropInfo = MonoSingleton<InGameDropItemTableMgr>.instance.GetDropItem(GetID(), 1);
        if (stDropInfo != null)
        {
            // Loops DropItemNumber + addCount times, e.g. 2 + 1 = 3. Only an entry whose
            // DropItemId is 200001 spawns anything: each item sits at y 0, within ±0.2 in x and ±2
            // in z of the mob, at half scale.
            for (int i = 0; i < stDropInfo.DropItemNumber + addCount; i++)
            {
                if (stDropInfo.DropItemId == 200001)
                {
                    var dropPos = new Vector3(UnityEngine.Random.Range(GetPosition().x - 0.2f, GetPosition().x + 0.2f), 0, UnityEngine.Random.Range(GetPosition().z - 2.0f, GetPosition().z + 2.0f));
                    var inGameObj = ((TomInGameManager)InGameManager.Instance).AddItem(dropPos, stDropInfo.DropItemId);
                    inGameObj.SetScale(Vector3.one * 0.5f);
                }
            }
        }
    }

    protected virtual IGOAction GetAttackAIInstance()
    {
        return GetParameter().CreateAI();
    }

    private void SetupAttackAction()
    {
        IGOAction attackAI = GetAttackAIInstance();
        attackAI.SetMainValue(GetAttack());
        attackAI.SetRange(GetRange());
        attackAI.SetCoolTime(GetCoolTime());
        attackAI.SetExecutionTime(GetDuration());

        ATAttackAI ai = attackAI as ATAttackAI;
        if (ai != null)
        {
            ai.SetMovePattern(GetParameter().GetEnemyMoveType());
            // Rush is switched on exactly when the attack AI is also a RushAI.
            ai.SetRush(ai as RushAI != null);
        }

        AddToActionPool(attackAI);
    }

    protected override void SetupActionsOnce()
    {
        base.SetupActionsOnce();

        SetupAttackAction();

        // A shadow is added only when m_shadow is set and the radius is positive.
        if (m_shadow && GetRadius() > 0.0f)
        {
            AddToActionPool(new ShadowCaster(GetRadius()));
		}
    }

    protected override void OnGetHit(Tangent.Game.Action cause)
    {
        if (IsDead() == false)
        {
            PlayAnimation("GetHit");
        }
    }

    protected override void OnInitialization()
    {
    }
    public override void OnMoveCompletion(bool canceled)
    {
        if (IsDead() == false)
        {
            PlayAnimation("Idle");
        }
    }
    public void ActiveEffect(Transform parent, string effectName, float destroyTime)
    {
        var obj = Pool.Instantiate(effectName);
        // A destroyTime of 0 leaves the pooled effect alive; any other value schedules its despawn
        // after that delay.
        if (destroyTime != 0)
            Pool.Despawn(obj, destroyTime);
        obj.transform.parent = parent;
        // After reparenting, local rotation and position are reset so the effect sits at the
        // parent's origin.
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localPosition = Vector3.zero;
    }
}
