using RennoTro;
using Tangent.Game;

// The battle manager's start cut scene (the ready pose, or the portal explanation in the tutorial); when it ends the run starts.
public class ATInGameCutScene : Action
{
	public enum Phase
	{
		READY,
		PORTAL_EXPLAIN,
	}

	const float ReadyTime = 2f;
	const float PortalExplainTime = 4f;

	public void StartCutScene(Phase phase)
	{
		Enable();
		SetExecutionTime(phase == Phase.READY ? ReadyTime : PortalExplainTime);
		Execute();
	}

	protected override void OnExecutionCompletion(bool canceled)
	{
		if (canceled)
			return;
		ATBattleManager battle = (ATBattleManager)GetOwner();
		battle.GetMain().SetAbilityStat(false);
		battle.ShowChangeDayAndNightText();
		MonoSingleton<ListenerManager>.instance.SendDirectEvent("StartToRun");
	}
}
