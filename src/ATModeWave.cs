/*
 * Base action for a timed game mode. EnterMode sets the wave index to 0, increments the battle
 * manager's enter-mode counter, caches the stage ID, then enables and executes the action;
 * subclasses fill in InitMode, SetMode and IsReward. Execution completes once the wave index
 * passes the end index or the battle manager's mode differs from m_Mode.
 */
using Tangent.Game;
using UnityEngine;

public class ATModeWave : Action
{   
    protected string curWaveName = string.Empty;
    protected TomInGameManager ingamemanager;

    protected bool largePortal;
    protected int m_waveIndex;
    protected int m_endwaveIndex;
    protected int m_stageId;
    protected ATBattleManager.MODE m_Mode;
    /// <summary>
    /// Read from the battle manager on every access rather than cached.
    /// </summary>
    protected TomRunnerController m_runner { get { return ((ATBattleManager)ATBattleManager.Instance).GetMain(); } }

    protected override void OnInit()
    {
        ingamemanager = (TomInGameManager)InGameManager.Instance;
    }

    protected override void OnExecution()
    {
    }
    public virtual void InitMode()
    {

    }
    public void SetLargePortal(bool large)
    {
        largePortal = large;
    }
    public virtual void EnterMode(Vector3 pos)
    {
        m_waveIndex = 0;
        ((ATBattleManager)ATBattleManager.Instance).SetEnterModeNumber(((ATBattleManager)ATBattleManager.Instance).GetEnterModeNumber() + 1);
        m_stageId = ((ATBattleManager)ATBattleManager.Instance).GetStageId();

        Enable();
        Execute();
    }

    protected virtual void SetMode()
    {
    }

    protected override bool CheckExecutionCompletionCondition()
    {
        //웨이브가 끝났거나, 모드가 변경되었다면
        return ((m_waveIndex > m_endwaveIndex) || (((ATBattleManager)ATBattleManager.Instance).GetMode() != m_Mode)) ? true : false;
    }

    public virtual void ClearMode()
    {
        Disable();
    }

    public virtual bool IsReward()
    {
        return false;
    }

    public string GetCurWaveName()
    {
        return curWaveName;
    }
}
