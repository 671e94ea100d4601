/*
 * Runs the waterline mode. On entry it places six items in two rows ahead, picks the water
 * pattern, builds the spawner behind the entry point and starts the mode timer from the water
 * setting table. When the timer ends, placement stops and an End_ pattern is placed one pattern
 * unit past the furthest raft destination ahead of the runner. Each update catches the runner
 * dropping to y 0 or below, pins it there and kills it after 0.8 seconds. It also supplies the
 * bonuses ATRaft applies.
 */
using System;
using Tangent.Game;
using ZenvoMex;
using UnityEngine;
using RennoTro;
using UnityEngine.UI;

public class ATWaterLineModeWave : ATModeWave
{
    float IncreaseObjSpeed;
    float IncreaseSpeed;
    float IncreaseDamagePercent;

    float completeStartPosZ;

    bool fallwater;

    float fallwaterplayTime;
    float fallwaterTime = 0.8f;

    public override void InitMode()
    {
        base.InitMode();
        // m_Mode must be WATERLINE, or the base completion check ends the action as soon as it
        // runs.
        m_Mode = ATBattleManager.MODE.WATERLINE;
    }

    public override void EnterMode(Vector3 pos)
    {
        base.EnterMode(pos);
        CreateNextWave(pos);
        SetMode();
    }

    protected override void SetMode()
    {  
        int enterModeNumber = ((ATBattleManager)ATBattleManager.Instance).GetEnterModeNumber();
        WaterPatternSettingInfo settingInfo = MonoSingleton<PatternsTableMgr>.instance.GetWaterSettingData(enterModeNumber, largePortal);
        float waterMaxTime = settingInfo.WaterTime;

        completeStartPosZ = 0f;
        var modeTimer = ((ATBattleManager)ATBattleManager.Instance).GetModeTimer();
        modeTimer.SetExecutionTime(waterMaxTime);
        modeTimer.Execute();
        modeTimer.SetExecutionCompletionCallback((Tangent.Game.Action cause) =>
        {
            //항구가 보이기 시작하는 타이밍
            completeStartPosZ = GetFurthermostPos(m_runner.GetPosition()).z + TomInGameManager.ingameSetting.patternUnitSize;
            DynamicPlatform.Instance.m_builder.AllStopPlacePattern();
            DynamicPlatform.Instance.m_builder.PlaceOnePattern(string.Format("End_{0}", curWaveName), completeStartPosZ);
        });

        IncreaseSpeed = settingInfo.IncreaseSpeed;
        IncreaseObjSpeed = settingInfo.IncreaseObjSpeed;
        IncreaseDamagePercent = settingInfo.IncreaseDamagePercent;

        fallwaterplayTime = 0f;
        fallwater = false;

        ATEffectAnimator.SetText(LocalizationMgr.GetMessage(11119));
    }

    /// <summary>
    /// Starts from pos and moves only to a raft's DestPos. Items at or behind pos.z are skipped,
    /// and farther non-raft items are ignored. Distance is measured to each raft's own position,
    /// not its DestPos, e.g. rafts 10 and 20 units ahead pick the one 20 away. With no raft ahead,
    /// pos itself is returned.
    /// </summary>
    public Vector3 GetFurthermostPos(Vector3 pos)
    {
        float furthermostPosDist = 0;
        Vector3 furthermostPos = pos;

        for (int i = 0; i < TomInGameObject.m_items.Count; i++)
        {
            TomInGameObject item = TomInGameObject.m_items[i] as TomInGameObject;
            if (item != null)
            {
                if (item.GetPosition().z - pos.z <= 0) continue;
                var sqrMagtnitude = Vector3.SqrMagnitude(pos - item.GetPosition());
                if (sqrMagtnitude > furthermostPosDist)
                {
                    var raft = item as ATRaft;
                    if (raft != null)
                    { 
                        furthermostPos = raft.GetDestPos();
                        furthermostPosDist = sqrMagtnitude;
                    }
                }
            }
        }

        return furthermostPos;
    }

    private void CreateNextWave(Vector3 pos)
    {
        float top = pos.z + TomInGameManager.ingameSetting.rowLength;
        // Two rows of three, at x = -1, 0 and 1 line widths. Indexes 0–2 sit one rowLength ahead;
        // indexes 3–5 sit one pattern unit further.
        for (int i = 0; i < 6; ++i)
        {
            int x = i % 3 - 1;
            if (i == 3) top += TomInGameManager.ingameSetting.patternUnitSize;
            var offset = new Vector3(x * DynamicPlatform.widthPerLine, pos.y, top);
            DynamicPlatform.Instance.AddItem(offset, 500078, null);
        }

        // The spawner starts one rowLength behind the entry point, while the items are placed
        // ahead of it.
        pos.z -= TomInGameManager.ingameSetting.rowLength;
        MonoSingleton<PatternsTableMgr>.instance.SetPatternData(PatternsTableMgr.PatternModeSettingType.WaterPatternSetting, ((ATBattleManager)ATBattleManager.Instance).GetEnterModeNumber(), largePortal, ref curWaveName);

        string top2 = curWaveName;
        if (ingamemanager.IsTutorial() == false)
        {
            top2 = string.Format("{0}", curWaveName);
        }
        else
        {
            CLog.Log("Not PortalPatternName : " + top2 + " waveIndex : " + m_waveIndex + " , EndWaveIndex : " + m_endwaveIndex + " IsTutorial : " + ingamemanager.IsTutorial());
        }

        //Spawner를 생성
        DynamicPlatform.Instance.SetupPlatformBuilder(pos);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        if (m_runner == null)
        {
            return;
        }

        // Invincible edit mode skips all fall handling.
        if (m_runner.IsInvincibleEditMode() == true) return;

        //// 초기 지점 이상으로 추락하면 게임 종료(임시)
        if (m_runner.GetPosition().y <= 0 && fallwater == false)
        {
            fallwater = true;
            m_runner.Down();
            m_runner.FallWater();
            m_runner.SetControllable(false);
            fallwaterplayTime = fallwaterTime;
        }

        if (fallwater == true)
        {
            Vector3 pos = m_runner.GetPosition();
            // While fallen, the runner is held at y 0 every frame.
            pos.y = 0;
            m_runner.SetPosition(pos);
        }

        // When the countdown reaches zero, FallWater restores control and sets HP to 0; at 60 fps
        // that takes about 48 frames.
        if (fallwaterplayTime > 0)
        {
            fallwaterplayTime -= Time.deltaTime;
            if (fallwaterplayTime <= 0)
            {
                FallWater();
            }
        }
    }

    public bool IsFallWater()
    {
        return fallwater;
    }

    private void FallWater()
    {
        m_runner.SetControllable(true);
        m_runner.SetHP(0);
    }

    public override bool IsReward()
    {
        return completeStartPosZ > 0f && m_runner.GetPosition().z > completeStartPosZ;
    }

    public float GetIncreaseSpeed()
    {
        return IncreaseSpeed;
    }

    public float CalcIncreaseObjSpeed(float speed)
    {
        float increaseSpeed = 0.0f;
        if (IncreaseObjSpeed > 0)
        {
            increaseSpeed = Utils.RoundValue(speed * (IncreaseObjSpeed * 0.01f), 2);
        }

        return increaseSpeed;
    }

    public float CalcIncreaseObjAttack(float attack)
    {
        float increaseDamage = 0.0f;
        if (IncreaseDamagePercent > 0)
        {
            // Same percentage rule as speed: attack 50 at 20 percent gives 10; zero or negative
            // percent gives 0.
            increaseDamage = Utils.RoundValue(attack * (IncreaseDamagePercent * 0.01f), 2);
        }

        return increaseDamage;
    }
}
