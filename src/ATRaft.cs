/*
 * A raft obstacle with its own AI, crash effects, and extra speed and attack in waterline mode.
 * Setup adds RaftAI, finds the BeforeCrash and AfterCrash children once, and reads an arrive delay
 * time from the enemy skill table. Each initialization recomputes the waterline bonuses from the
 * current mode and resets the effects to the pre-crash state. Touching the runner switches them to
 * the crash state, and the waterline wave reads DestPos to find the furthest raft.
 */
using UnityEngine;

public class ATRaft : TomInGameObject
{
    private ATBattleManager.MODE mode;

    float increaseSpeed;
    float increaseDamage;

    int arriveDelayTime;    //배에 도착하는 속도

    GameObject BeforeCrash; //배가 충돌 났을 때 꺼지는 이펙트
    GameObject AfterCrash;  //배 끝까지 도착했을 때 켜줌

    //웨이브 끝에 파괴하기 위한 Destination.
    //도착전에 캐릭터가 배와 충돌해도 부술수 있게 한다.
    Vector3 DestPos;

    protected override void SetupActionsOnce()
    {
        base.SetupActionsOnce();
        AddToActionPool(new RaftAI());

        if (BeforeCrash == null)
        {
            var fx = transform.FindChild("BeforeCrash");
            BeforeCrash = fx != null ? fx.gameObject : null;
        }

        if (AfterCrash == null)
        {
            var fx = transform.FindChild("AfterCrash");
            AfterCrash = fx != null ? fx.gameObject : null;
        }

        // Stays 0 when the skill list is empty or has no ArriveDelaytime entry; otherwise Value2
        // of that entry is used.
        arriveDelayTime = 0;

        var tSkillInfo = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetEnemySkill(GetID(), 1);

        if (tSkillInfo.SkillList.Count > 0)
        {
            var tAbilityvalueInfo = tSkillInfo.GetSkillAbilityValueInfo(ItemTableMgr.Ability_Effect.ArriveDelaytime, 1);
            if (tAbilityvalueInfo != null)  //배에 도착하는 속도
            {
                arriveDelayTime = tAbilityvalueInfo.Value2;
            }
        }
    }

    protected override void OnInitialization()
    {
        base.OnInitialization();
        mode = ((ATBattleManager)ATBattleManager.Instance).GetMode();

        // Outside waterline mode both bonuses are 0, so GetSpeed and GetAttack return the base
        // values.
        increaseSpeed = mode == ATBattleManager.MODE.WATERLINE ? ((ATBattleManager)ATBattleManager.Instance).GetWaterLineModeWave().CalcIncreaseObjSpeed(base.GetSpeed()) : 0.0f;
        increaseDamage = mode == ATBattleManager.MODE.WATERLINE ? ((ATBattleManager)ATBattleManager.Instance).GetWaterLineModeWave().CalcIncreaseObjAttack(base.GetAttack()) : 0.0f;

        SetCrash(false);
    }

    private void SetCrash(bool bCrash)
    {
        // BeforeCrash gates the toggle; AfterCrash is toggled only when it exists.
        if (BeforeCrash != null)
        {
            BeforeCrash.SetActive(!bCrash);
            if (AfterCrash != null)
                AfterCrash.SetActive(bCrash);
        }
    }

    protected override void OnFirstInitialization()
    {
        base.OnFirstInitialization();
    }

    public override float GetSpeed()
    {
        return base.GetSpeed() + increaseSpeed;
    }

    public override int GetAttack()
    {
        // The float bonus is truncated toward zero, e.g. 2.75 adds 2.
        return base.GetAttack() + (int)increaseDamage;
    }

    public int GetArriveDelayTime()
    {
        return arriveDelayTime;
    }

    public void SetDestPos(Vector3 p)
    {
        DestPos = p;
    }

    public Vector3 GetDestPos()
    {
        return DestPos;
    }

    /// <summary>
    /// Reacts only while BeforeCrash exists, and only to colliders whose parent InGameObject is a
    /// TomRunnerController.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (BeforeCrash != null)
        {
            Tangent.Game.InGameObject io = other.GetComponentInParent<Tangent.Game.InGameObject>();
            if (io != null)
            {
                TomRunnerController runner = io as TomRunnerController;
                if (runner != null)
                {
                    SetCrash(true);
                }
            }
        }
    }
}
