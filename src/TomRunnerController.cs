/*
 * Drives the player runner through a run. Each OnUpdate ticks the tag cooldown and runs
 * UpdateRunning, which handles buffered jump and roll input, forward travel and scoring, lane
 * snapping, curve or gravity height, platform conversion, ground and forward casts, and item
 * pickup. It then applies HP drain and KeepSpeed's per-mode speed target before checking death and
 * the finish. HP calls switch to a virtual pool in the Parameter while a portal mode other than
 * None or Fixed is set. SetAbilityStat wires table-driven buffs to handlers that toggle the rush,
 * magnet, shield and invincibility flags, and CheckInvincibleState folds those flags into
 * vulnerability.
 */
using RennoTro;
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoMex;
using Tangent.Game;
using UnityEngine;

public partial class TomRunnerController : ATCharacter
{
	/// <summary>
	/// The order of these values matters. m_movingTypeOn is indexed by them and m_movingType
	/// returns the first flag that is on, so JETPACK outranks BOARD, which outranks SHOES. FOOT is
	/// what m_movingType returns when no earlier flag is set.
	/// </summary>
	public enum MOVING_TYPE
	{
		JETPACK,
		BOARD,
		SHOES,
		FOOT,
		MAX
	}

	/// <summary>
	/// characterType is set in InitModel from substrings of the loaded model's name. None acts as
	/// the "any character" default in CheckActiveSkillbyType.
	/// </summary>
	public enum Character
	{
		Finn,
		Jake,
		PB,
		Marceline,
		Flame,
		LemonGrab,
		None
	}

	/// <summary>
	/// Only Running and Tagging let UpdateRunning advance the runner and process input. Entering
	/// Death through SetState also notifies the game manager.
	/// </summary>
	protected enum State
	{
		Lobby,
		Running,
		Tagging,
		RunningBackward,
		Battling,
		Death,
		Finish
	}

	/// <summary>
	/// OnUpdate picks HUNGER or ATTACKED from bHunger when death starts. CRASHED has its own branch
	/// in ProcessDeathAni that pins the body to the bump position.
	/// </summary>
	protected enum DEATH_TYPE
	{
		HUNGER,
		ATTACKED,
		CRASHED
	}

	/// <summary>
	/// NONE means not jumping, because isJumping is simply m_jumpType != NONE. POGO and SHOES take
	/// their height from animation curves over z instead of gravity. PARAGLIDE that follows POGO is
	/// the curve-driven descent, while other PARAGLIDE and FREEFALL stay gravity-driven.
	/// </summary>
	public enum JUMPTYPE
	{
		NONE,
		NORMAL,
		SHOES,
		POGO,
		PARAGLIDE,
		FREEFALL
	}

	/// <summary>
	/// Returned by UpdatePhysics. FRONT makes UpdateRunning skip item pickup for that frame.
	/// </summary>
	private enum COLLISION_DIRECTION
	{
		FRONT,
		SIDE,
		NONE
	}

	/// <summary>
	/// Debug segment for gizmos. OnDrawGizmos draws every queued line and wire spheres at both ends
	/// of the last one.
	/// </summary>
	private struct Line
	{
		public Vector3 start;

		public Vector3 end;

		public float radius;
	}

	/// <summary>
	/// Stays null unless SetAbilityStat finds an AddRushFinn buff. While it is null,
	/// CheckSkillLaunchable and IsSkillActive are both false.
	/// </summary>
	private Tangent.Game.Skill m_skill;

	/// <summary>
	/// Cleared at the start of every UpdatePhysics and refilled from the ground ray, or from the
	/// platform when the runner is at height 0. isGrounded just tests it for non-null.
	/// </summary>
	protected UnityEngine.Object m_footholdObject;

	/// <summary>
	/// Written by every platform.Convert call. Heights are applied as multiples of this vector
	/// (ground point + gravity * y), so it sets the axis that m_pos.y is measured along.
	/// </summary>
	protected Vector3 gravity;

	private int tagHealValue;

	private TomRunnerController.Character characterType;

	/// <summary>
	/// Counts down only in NORMAL mode in OnUpdate. DoSkill restarts it only once it has reached
	/// zero.
	/// </summary>
	private float skillCooltime;

	/// <summary>
	/// Height change per second. UpdateRunning integrates it into m_pos.y, except during
	/// curve-driven pogo, shoes and pogo-descent jumps.
	/// </summary>
	private float m_verticalSpeed;

	/// <summary>
	/// Set the first frame vertical speed is zero or less while jumping. SetJump resets it for
	/// every new jump.
	/// </summary>
	private bool jumpingReachedApex;

	/// <summary>
	/// Position in platform space, not world space. x is the lateral offset along the platform's
	/// right, y is the height above ground, and z is the distance travelled. platform.Convert maps
	/// it to world space each frame.
	/// </summary>
	private Vector3 m_pos;

	private Vector3 m_dir;

	private Vector3 m_up;

	private Vector3 jumpStartPosition;

	private float width;

	/// <summary>
	/// True from SetRoll(true) until rollingDuration passes, a sidestep, or any non-freefall jump.
	/// While it is true, sliding obstacles are passed and OnTheAir won't start a freefall.
	/// </summary>
	private bool rolling;

	/// <summary>
	/// Set from the type of the last forward hit and cleared when there is none. IsSlide needs both
	/// this and rolling.
	/// </summary>
	private bool slidingObstacle;

	protected bool isSpeedUp;

	protected bool isRush;

	protected bool isMagnetOn;

	protected bool invincible;

	protected bool isDoubleCoin;

	protected bool isDoubleScore;

	/// <summary>
	/// Short invincibility after bumps or after rush ends. It is timed by SetBumpInvincibleTime and
	/// UpdateInvincibleTime.
	/// </summary>
	protected bool isBumpInvincible;

	protected bool isLowHp;

	/// <summary>
	/// Toggled by PlayerData and by the "v" key handler. It blocks Damaged and front collisions,
	/// and OnGetHit refills HP.
	/// </summary>
	protected bool invincibleEditorMode;

	protected bool isProtect;

	/// <summary>
	/// Skips front collisions and DotDamage through isInvincible. Damaged doesn't check it, so the
	/// per-second drain from OnUpdate still lowers HP.
	/// </summary>
	protected bool invincibleButCanReduceHPByTime;

	protected bool isbtnPress;

	protected bool isbtnClick;

	protected bool isFemale;

	/// <summary>
	/// Base unit for probe sizes and effect offsets. stepOffset is 0.6 × 0.6 = 0.36, the item sweep
	/// radius is 0.6, and the forward probe starts 0.6 along gravity.
	/// </summary>
	public static readonly float sphereRadius = 0.6f;

	/// <summary>
	/// Extra drain per second for the current episode, added in GetReduceHP by day or night. Loaded
	/// from the episode table in OnInitialization.
	/// </summary>
	protected int dayReduceHpSpeed;

	protected int nightReduceHpSpeed;

	/// <summary>
	/// invincibleByRevival compares this with Time.time, and OnInitialization resets it to 0.
	/// </summary>
	private float revivalInvincibleEndTime;

	/// <summary>
	/// -1 means no group. It is reset when switching to CHASE or RUSH.
	/// </summary>
	private int chaseModeAvoidBulletGroupId = -1;

	private Animator _animator;

	private State m_state;

	private float stateChangedTime;

	private AnimatorProcessor animatorProcessor;

	/// <summary>
	/// Duration and elapsed pairs advanced by UpdateInvincibleTime. A duration above 0 with elapsed
	/// at exactly 0 marks the first frame and turns the matching flag on.
	/// </summary>
	private float invincibleDuration;

	private float invincibleTime;

	private float bumpInvincibleDuration;

	private float bumpInvincibleTime;

	/// <summary>
	/// Minimum gap between jumps. ApplyJumping ignores input for 0.05 s after the last jump starts.
	/// </summary>
	private float jumpRepeatTime = 0.05f;

	/// <summary>
	/// Input buffer window. A jump or roll press counts for 0.15 s, so a press made just before
	/// landing still jumps once the runner is grounded.
	/// </summary>
	private float jumpTimeout = 0.15f;

	private float lastJumpTime = -1f;

	/// <summary>
	/// -10 puts the press far outside the buffer window, which means no press is pending. SetJump
	/// and SetRoll write it back after using a press.
	/// </summary>
	private float lastJumpButtonTime = -10f;

	private bool isControllable = true;

	private Vector3 moveDirection = Vector3.zero;

	private readonly float pogoJumpDistance = 60f;

	public GameObject m_shadow;

	public GameObject m_buddyRoot;

	public ATBuddy m_buddy;

	private GameObject m_modelFromResourceManager;

	private Transform currentBoard;

	private bool gliding;

	/// <summary>
	/// Owns lateral motion. HorMove, MoveToNearestLine and side bumps set targets through Move,
	/// SetPosition re-seeds it with Init, and UpdateRunning copies Get() into m_pos.x every frame.
	/// </summary>
	private SnappingMover m_sideMoveData = new SnappingMover();

	public Transform m_biped;

	private string m_modelName;

	private Vector3 forwardAtHit;

	private float idleTimer;

	private float blinkTimer;

	private float autoPlayTargetX;

	private Vector3 autoPlayerAttentionTarget;

	private float lastRollTime = -1f;

	private float lastRollButtonTime = -10f;

	private float runAniTimer;

	private float lookBackTimer = 1f;

	private RaycastHit m_verticalHit;

	private RaycastHit m_forwardHit;

	/// <summary>
	/// Ground hits whose computed angle exceeds this aren't walkable by angle alone. They can still
	/// be stood on if the step crossed the hit point or lies within stepOffset.
	/// </summary>
	private float slopeLimitAngle = 45f;

	private Queue<RaycastHit> m_forwardHits = new Queue<RaycastHit>();

	private List<Line> m_rayQueue = new List<Line>();

	protected float distanceGap = 10f;

	private Collider prevcol;

	private float prevColAngle;

	/// <summary>
	/// OnTheAir waits 0.2 s past this time before calling the runner freefalling, so short gaps in
	/// ground contact don't start a fall.
	/// </summary>
	private float lastGroundedTime;

	/// <summary>
	/// Platform node returned by the second Convert in UpdateRunning. Its name decides the
	/// "tunnel_mini" height cap.
	/// </summary>
	private PlatformNode onPlatform;

	private float prevRunAnimTime;

	/// <summary>
	/// Fractional carry. Score and distance are reported in whole numbers each frame and the
	/// leftover fraction stays here for the next frame.
	/// </summary>
	private float m_accumulatedScore;

	private float m_accumulatedDistance;

	private long m_activeskillcalcScore;

	/// <summary>
	/// Set when z changed this frame. DragMove shows the standing clip when there is no offset and
	/// this is false.
	/// </summary>
	private bool isForwardMoving;

	/// <summary>
	/// m_pos at the start of the frame. Side bumps rebuild x from this value.
	/// </summary>
	private Vector3 prevPlatfromPos;

	/// <summary>
	/// Centre-line pose (x and y zeroed) written in UpdateOriginalPosition and exposed through
	/// GetOriginalPos and GetOriginalRot.
	/// </summary>
	private Vector3 originalPos = Vector3.zero;

	private Quaternion originalRot;

	private Vector3 curCameraOffset;

	private float magnetRange;

	/// <summary>
	/// Remembers which boost SetBigScore turned on, so turning it off reverses the same one.
	/// </summary>
	private int bigscorerandomid;

	private int AcquireItemid;

	/// <summary>
	/// Parachute-attached flag. It stops AttachParachute from attaching twice and tells
	/// DetachPrachute whether there is anything to remove.
	/// </summary>
	private bool paragrade;

	private string curAniState;

	private float tagtime;

	private IEnumerator DeathAni;

	/// <summary>
	/// Written by every Damaged call. The last cause before death picks the hunger or attacked
	/// death animation.
	/// </summary>
	private bool bHunger;

	private ATPet m_pet;

	/// <summary>
	/// One flag per moving type below MAX. Several may be on at once, and m_movingType reports the
	/// lowest index that is set.
	/// </summary>
	private bool[] m_movingTypeOn = new bool[4];

	private ColorAnimator m_colorAnimator = new ColorAnimator();

	private float normalSpeedDuration = 0.1f;

	/// <summary>
	/// Interpolated base speed. GetCurrentSpeed multiplies its value by the rush, speed-up and
	/// skill factors.
	/// </summary>
	private SpeedController m_speedController = new SpeedController();

	/// <summary>
	/// Time and pitch of the last coin pickup. Pickups less than 0.3 s apart raise the pitch by
	/// 0.01 up to 1.5, and a longer gap resets it to 1.
	/// </summary>
	private float coinPitchTimer;

	private float coinPitch;

	private Vector3 rememberPos = Vector3.zero;

	private Quaternion remember_ingameRot;

	private Vector3 remember_ingamecenter = Vector3.zero;

	/// <summary>
	/// Seconds since the last ChangeObject tick, used by ApplyChangeObject.
	/// </summary>
	private float SecondexcuteTime;

	private Vector3 endPoint;

	/// <summary>
	/// Last object that produced a collision response. Further contacts with the same object are
	/// ignored by checkFrontCollision and GetDamagedBy.
	/// </summary>
	private InGameObject m_prevCollidedObject;

	/// <summary>
	/// Electric-wave group that last hit in CHASE, so each group damages only once. SetControlMode
	/// resets it to 0.
	/// </summary>
	private int m_prevCooliderGroupId;

	/// <summary>
	/// When true, UpdateRunning skips forward travel and m_applyGravity is false. It is set during
	/// portal entry and exit and cleared by FinishPortalProcess.
	/// </summary>
	private bool m_controlledByAnimator;

	private float lastJumpStartHeight;

	private JUMPTYPE m_jumpType;

	private JUMPTYPE m_prevjumpType;

	/// <summary>
	/// Normalized height over progress. GetNextPositionHeight scales it by pogoJumpHeight, both for
	/// the rise and for the descent after a pogo.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_pogoJumpCurve;

	/// <summary>
	/// Normalized height over 10 units of z, scaled by shoesJumpHeight and added to the takeoff
	/// height.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_shoesJumpCurve;

	/// <summary>
	/// Jump-over tracker. Only normal and shoes jumps of the main character start it, and
	/// OnGrounded asks it for a result.
	/// </summary>
	private JUMP_DATA jumpData = new JUMP_DATA();

	private float jumpStartTime;

	/// <summary>
	/// Jumps made since the last grounded frame. OnGrounded resets it to 0 and ApplyJumping
	/// compares it with maxMultiJumpCount.
	/// </summary>
	private int curMultiJumpCount;

	private bool smashing;

	private float playstandingAniTime;

	private ATBattleManager.MODE m_controlMode;

	private bool m_battleMode;

	private DragMove m_dragMove = new DragMove();

	/// <summary>
	/// Blend weight for RUSH speed in KeepSpeed. It starts each run at chaseCrushtime from the
	/// settings.
	/// </summary>
	private float rushreturnspeedtime = 3f;

	private Transform dummyTransform;

	public bool bAddRushMagnet;

	private float AddRushMagnetExcuteTime;

	/// <summary>
	/// True after landing past a jumped-over object. It is cleared on frames where gravity isn't
	/// applied, and IsJumpOver exposes it as a buff predicate.
	/// </summary>
	private bool jumpOver;

	private ShooterAI m_ai;

	/// <summary>
	/// Set once SetAbilityStat finishes, so repeated calls return early. ClearBuffData and
	/// ClearBuffDataIgnoreBaseStat set it back to false.
	/// </summary>
	private bool completeSetStat;

	/// <summary>
	/// Starts the fire animation and sound only when "shooting_fire" isn't already playing on layer
	/// 1, so repeated calls during the clip do nothing.
	/// </summary>
	public override void Attack(InGameObject target, IGOAction action)
	{
		string text = "shooting_fire";
		if (!IsAnimating(text, 1))
		{
			PlayAttackSound();
			PlayAnimation(text);
		}
	}

	/// <summary>
	/// The sound is chosen from the main character's item data, not from this runner's.
	/// </summary>
	private void PlayAttackSound()
	{
		TomInGameManager tomInGameManager = (TomInGameManager)InGameManager.Instance;
		TomRunnerController mainCharacter = tomInGameManager.GetMainCharacter();
		ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(mainCharacter.GetID());
		if (itemData != null)
		{
			if (itemData.characterType == ItemTableMgr.CharacterType.Finn)
			{
				// Range(1, 3) on integers gives 1 or 2, so one of two numbered Finn attack sounds
				// plays.
				int num = UnityEngine.Random.Range(1, 3);
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "AtkFinn0" + num);
			}
			else if (itemData.characterType == ItemTableMgr.CharacterType.Jake)
			{
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "AtkJake");
			}
			else if (itemData.characterType == ItemTableMgr.CharacterType.Bublegum)
			{
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "AtkBuble");
			}
			else if (itemData.characterType == ItemTableMgr.CharacterType.Marceline)
			{
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "AtkBuble");
			}
			else if (itemData.characterType == ItemTableMgr.CharacterType.Flame)
			{
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "AtkBuble");
			}
			else if (itemData.characterType == ItemTableMgr.CharacterType.LemonGrab)
			{
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "AtkBuble");
			}
			else if (itemData.characterType == ItemTableMgr.CharacterType.Fionna)
			{
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "AtkBuble");
			}
		}
	}

	/// <summary>
	/// True for portal types other than None and Fixed. This switch routes HP reads, writes, drain
	/// rate and death checks to the Parameter's virtual pool.
	/// </summary>
	private bool IsPortalSystemAbility()
	{
		if (GetParameter().GetPortalSystemType() != PortalChangeSystemTableMgr.Type.None && GetParameter().GetPortalSystemType() != PortalChangeSystemTableMgr.Type.Fixed)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// In a virtual mode, the portal data's own rate replaces everything. Otherwise the drain is
	/// the buffed base drain, plus the episode's day or night extra, plus the stage value. Example:
	/// base 2, day extra 1 and stage 0.5 give 3.5 per second.
	/// </summary>
	public override float GetReduceHP()
	{
		if (IsPortalSystemAbility())
		{
			return GetParameter().GetvirtualHpDrainPerSec();
		}
		return GetBaseReduceHP() + (float)((!IsDay()) ? nightReduceHpSpeed : dayReduceHpSpeed) + ((ATBattleManager)BattleManager.Instance).GetStageHpr();
	}

	/// <summary>
	/// A dead runner ignores HP writes, so healing through SetHP can't bring it back.
	/// </summary>
	public override void SetHP(float h)
	{
		if (IsDead())
		{
			return;
		}
		if (IsPortalSystemAbility())
		{
			GetParameter().SetVirtualHp(h);
		}
		else
		{
			base.SetHP(h);
		}
	}

	public override float GetHP()
	{
		if (IsPortalSystemAbility())
		{
			return GetParameter().GetVirtualHp();
		}
		return GetBaseHP();
	}

	public override float GetMaxHP()
	{
		if (IsPortalSystemAbility())
		{
			return GetParameter().GetVirtualMaxHp();
		}
		return GetBaseMaxHP();
	}

	/// <summary>
	/// Subtracts whatever GetBaseBuffValue returns for AddReduceHPSpeed, measured against the raw
	/// drain from the parameter.
	/// </summary>
	public float GetBaseReduceHP()
	{
		return GetParameter().GetHPDrainPerSec() - GetBaseBuffValue(ItemTableMgr.Ability_Effect.AddReduceHPSpeed, GetParameter().GetHPDrainPerSec(), false);
	}

	public float GetBaseHP()
	{
		return base.GetHP();
	}

	public float GetBaseMaxHP()
	{
		return base.GetMaxHP();
	}

	/// <summary>
	/// HP bar scale, which is computed only in NORMAL mode; other modes return 1. It starts at 0.40
	/// and adds 0.02 for each leading entry in the character's ability-1 value table whose Value2
	/// is at or below max HP. Item 300001, when in use and when the booster flag allows it, adds
	/// its enhance Value2 × 1e-5. The result is capped at 1.
	/// </summary>
	public float GetNomalizedPercent(bool IsAttachBooster = true)
	{
		float maxHP = GetMaxHP();
		float num = 1f;
		if (m_controlMode == ATBattleManager.MODE.NORMAL)
		{
			TomRunnerController mainCharacter = ((TomInGameManager)InGameManager.Instance).GetMainCharacter();
			List<ItemAbilityInfo> listItemAbility = MonoSingleton<ItemTableMgr>.instance.GetItemData(mainCharacter.GetID()).ListItemAbility;
			ItemAbilityInfo itemAbilityInfo = listItemAbility.Find((ItemAbilityInfo item) => item.AbilityId == 1);
			List<ItemAbilityValueInfo> list = MonoSingleton<ItemTableMgr>.instance.GetItemAbilityValueTable()[itemAbilityInfo.ItemAbilityId];
			// The count stops at the first entry whose Value2 exceeds max HP. Example: ten
			// qualifying entries give 0.40 + 10 × 0.02 = 0.60.
			int hpStepCount = 0;
			foreach (ItemAbilityValueInfo abilityValue in list)
			{
				if (abilityValue.Value2 > maxHP)
				{
					break;
				}
				hpStepCount++;
			}
			num = ZenvoMex.Utils.RoundValue((40f + (float)hpStepCount * 2f) * 0.01f, 2);
			// The booster's enhance value is scaled by 1e-5 and rounded to 2 places. Example: a
			// Value2 of 10000 adds 0.10.
			if (MonoSingleton<OngoingGameDataMgr>.instance.GetUseItemInfo(300001) != null && IsAttachBooster)
			{
				num += ZenvoMex.Utils.RoundValue((float)MonoSingleton<ItemTableMgr>.instance.GetItemAbilityData(300001)[0].ListItemAbilityEnhanceValue[0].Value2 * 1E-05f, 2);
			}
			// The cap keeps a large booster from pushing the bar above full.
			if (num > 1f)
			{
				num = 1f;
			}
		}
		return num;
	}

	/// <summary>
	/// Multiplies the HP fraction by the normalized percent, so full HP can show as less than a
	/// full bar in NORMAL mode. A max HP of 0 returns 0 instead of dividing.
	/// </summary>
	public override float GetNormalizedHP()
	{
		float maxHP = GetMaxHP();
		if (maxHP != 0f)
		{
			return GetHP() / maxHP * GetNomalizedPercent();
		}
		return 0f;
	}

	public float GetNormalizeNotUsePercentHP()
	{
		float maxHP = GetMaxHP();
		if (maxHP != 0f)
		{
			return GetHP() / maxHP;
		}
		return 0f;
	}

	/// <summary>
	/// Only losses are intercepted. They first fire crash-condition buffs, then a raised shield
	/// absorbs the whole loss. The shield-point buff is cancelled if it exists, otherwise the
	/// HP-shield buff is cancelled, and 1 s of bump invincibility starts.
	/// </summary>
	public override void AddHPInternal(float offset, Tangent.Game.Action cause)
	{
		if (offset < 0f)
		{
			NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_Crash);
			// Returning here means base.AddHPInternal never runs, so a shielded hit leaves HP
			// unchanged.
			if (isProtect)
			{
				bool flag = CheckBuffEffect(ItemTableMgr.Ability_Effect.GetShieldPoint);
				if (flag)
				{
					CancelBuff(ItemTableMgr.Ability_Effect.GetShieldPoint, true);
				}
				else
				{
					CancelBuff(ItemTableMgr.Ability_Effect.AddHpShield, true);
				}
				SetBumpInvincibleTime(1f);
				return;
			}
		}
		base.AddHPInternal(offset, cause);
	}

	/// <summary>
	/// Any portal type other than None, Fixed included, clamps to 0..max and writes through SetHP.
	/// For Fixed, GetHP and SetHP use the base pool, so the clamp applies to base HP.
	/// </summary>
	public override void AddHP(float offset)
	{
		if (GetParameter().GetPortalSystemType() != PortalChangeSystemTableMgr.Type.None)
		{
			SetHP(Mathf.Clamp(GetHP() + offset, 0f, GetMaxHP()));
		}
		else
		{
			base.AddHP(offset);
		}
	}

	/// <summary>
	/// In a virtual mode, death means the virtual pool has reached 0 or below. The base pool's
	/// state is ignored.
	/// </summary>
	public override bool IsDead()
	{
		if (IsPortalSystemAbility())
		{
			return GetHP() <= 0f;
		}
		return base.IsDead();
	}

	/// <summary>
	/// Dead while a portal mode (any type but None) is set. OnUpdate treats virtual-HP deaths as a
	/// portal exit rather than a death.
	/// </summary>
	public bool IsRevive()
	{
		if (IsDead() && GetParameter().GetPortalSystemType() != PortalChangeSystemTableMgr.Type.None)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A hit with a cause shakes the camera, shows the blood effect and picks a left or right bump
	/// clip 50/50, except during the descent after a pogo. Editor invincibility and an active
	/// tutorial then refill HP after any hit.
	/// </summary>
	protected override void OnGetHit(Tangent.Game.Action cause)
	{
		if (cause != null)
		{
			if (m_jumpType == JUMPTYPE.PARAGLIDE && m_prevjumpType == JUMPTYPE.POGO)
			{
			}
			else if (Util.CheckProbability(50f))
			{
				PlayAnimation("Right_bump", 0f);
			}
			else
			{
				PlayAnimation("Left_bump", 0f);
			}
			gameManager.ShakeCamera(0.1f, Vector3.one * 0.1f);
			ATEffectAnimator.Bloodeffect(0.5f);
		}
		if (invincibleEditorMode)
		{
			SetHP(GetMaxHP());
		}
		if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null)
		{
			SetHP(GetMaxHP());
		}
	}

	public TomRunnerController.Character m_character
	{
		get
		{
			return characterType;
		}
	}

	private void OnGettingCharacterChangingItem()
	{
		gameManager.OnGettingCharacterChangingItem(TomInGameManager.ingameSetting.chargeSkillValue);
	}

	public Tangent.Game.Skill GetSkillAction()
	{
		return m_skill;
	}

	public bool CheckSkillLaunchable()
	{
		if (m_skill != null)
		{
			return m_skill.IsExecutable();
		}
		return false;
	}

	/// <summary>
	/// Only starts the tag cooldown from the settings. Calls made while it is still counting are
	/// ignored.
	/// </summary>
	public void DoSkill()
	{
		if (skillCooltime <= 0f)
		{
			skillCooltime = TomInGameManager.ingameSetting.tagCoolTime;
		}
	}

	public void CancelSkill()
	{
		if (IsSkillActive())
		{
			m_skill.Cancel();
		}
	}

	public void SetColor(Color c, float duration)
	{
		m_colorAnimator.SetColor(c, duration);
	}

	public Color GetColor()
	{
		return m_colorAnimator.GetColor();
	}

	/// <summary>
	/// Registers the helper actions with this runner. m_ai is created here, so OnInitialization and
	/// SetControlMode, which both use m_ai, depend on this having run first.
	/// </summary>
	protected override void SetupActionsOnce()
	{
		base.SetupActionsOnce();
		AddToActionPool(m_colorAnimator);
		AddToActionPool(m_sideMoveData);
		AddToActionPool(m_dragMove);
		AddToActionPool(m_speedController);
		m_ai = new ShooterAI();
		AddToActionPool(m_ai);
		AddToActionPool(new SimpleLocomotion());
		invincibleEditorMode = false;
	}

	/// <summary>
	/// Walks every Ability_Effect from AddHp up to, but not including, DelayFinish, then empties
	/// BuffList. It marks stats incomplete so SetAbilityStat will rebuild them.
	/// </summary>
	public void ClearBuffData()
	{
		for (ItemTableMgr.Ability_Effect ability_Effect = ItemTableMgr.Ability_Effect.AddHp; ability_Effect < ItemTableMgr.Ability_Effect.DelayFinish; ability_Effect++)
		{
			ClearBuffData(ability_Effect);
		}
		BuffList.Clear();
		CompleteStatusSetting(false);
	}

	/// <summary>
	/// Uses the per-effect variant that keeps base stats, leaves BuffList itself in place, and also
	/// marks stats incomplete.
	/// </summary>
	public void ClearBuffDataIgnoreBaseStat()
	{
		for (ItemTableMgr.Ability_Effect ability_Effect = ItemTableMgr.Ability_Effect.AddHp; ability_Effect < ItemTableMgr.Ability_Effect.DelayFinish; ability_Effect++)
		{
			ClearBuffDataIgnoreBaseStat(ability_Effect);
		}
		CompleteStatusSetting(false);
	}

	public void CompleteStatusSetting(bool complete)
	{
		completeSetStat = complete;
	}

	/// <summary>
	/// Client versions below 4 always hide the buddy. Otherwise the old buddy is removed, and an
	/// equipped buddy that isn't evolved is spawned as an ally under m_buddyRoot. A master buddy
	/// gets a sky or ground effect depending on its InGamePosY.
	/// </summary>
	public void SetBuddy()
	{
		if (GameDefine.Version_Client < 4)
		{
			m_buddyRoot.SetActive(false);
			return;
		}
		DestroyBuddy();
		PlayerData.UserBuddyItem equipBuddy = MonoSingleton<PlayerData>.instance.GetEquipBuddy(GetID());
		if (equipBuddy != null && !equipBuddy.isEvolve)
		{
			ItemInfo itemInfo = ((TomInGameManager)InGameManager.Instance).GetItemInfo(equipBuddy.ItemId);
			if (itemInfo != null)
			{
				// num is how far the runner's z scale exceeds 1. Subtracting it from the buddy's
				// scale offsets the parent's growth. Example: a runner scale of 1.2 gives the
				// buddy a local scale of 0.8.
				float num = base.transform.localScale.z - 1f;
				InGameObject inGameObject = ((ATBattleManager)BattleManager.Instance).CreateAlly(itemInfo.PrefabName, 1);
				inGameObject.transform.SetParent(m_buddyRoot.transform);
				inGameObject.transform.localScale = Vector3.one - Vector3.one * num;
				inGameObject.transform.localPosition = Vector3.up * itemInfo.InGamePosY;
				inGameObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				m_buddy = (inGameObject as ATBuddy);
				m_buddy.SetPosition(GetPosition());
				m_buddy.SetOffsetPosition(Vector3.up * itemInfo.InGamePosY + Vector3.back * 1f + Vector3.right * 0.5f);
				m_buddy.SetAbility(this, equipBuddy);
				if (MonoSingleton<PlayerData>.instance.IsBuddyMaster(equipBuddy.UID))
				{
					if (itemInfo.InGamePosY > 0f)
					{
						m_buddy.AttachEffect("FX_MasterBMO_sky", true, Vector3.up * 0.1f + Vector3.back * 0.2f);
					}
					else
					{
						m_buddy.AttachEffect("FX_MasterBMO_ground", false, default(Vector3));
					}
				}
			}
			// The root is shown only when both the item info was found and the spawned object cast
			// to ATBuddy.
			m_buddyRoot.SetActive(itemInfo != null && m_buddy != null);
		}
		else
		{
			m_buddyRoot.SetActive(false);
		}
	}

	public GameObject GetBuddyRoot()
	{
		return m_buddyRoot;
	}

	public ATBuddy GetCurBuddy()
	{
		return m_buddy;
	}

	/// <summary>
	/// Deletes the buddy through itself only if the battle manager still tracks it. The reference
	/// is dropped in either case.
	/// </summary>
	private void DestroyBuddy()
	{
		if (m_buddy != null)
		{
			if (BattleManager.Instance.CheckObject(m_buddy))
			{
				m_buddy.DeleteMe();
			}
			m_buddy = null;
		}
	}

	private void SetBuddyState(string state)
	{
		if (m_buddyRoot.activeSelf && m_buddy != null)
		{
			m_buddy.PlayAnimationByCharacterAniState(state);
		}
	}

	/// <summary>
	/// Rebuilds base stats as buffs from the parameter table. HP is filled right after the max-HP
	/// buffs, so it starts full at the new maximum.
	/// </summary>
	public void SetAbilityBaseStat()
	{
		ClearBuffData();
		ItemInfo itemInfo = ((TomInGameManager)InGameManager.Instance).GetItemInfo(GetID());
		if (itemInfo != null)
		{
			isFemale = itemInfo.isFemale;
		}
		AddBuffData(ItemTableMgr.Ability_Effect.AddMaxHp, GetID(), GetParameter().GetMaxHP(), ItemTableMgr.Ability_TriggerCondition.None);
		if (isFemale)
		{
			// A female character gets a second AddMaxHp entry under the Behavior_Girl trigger.
			AddBuffData(ItemTableMgr.Ability_Effect.AddMaxHp, GetID(), GetParameter().GetMaxHP(), ItemTableMgr.Ability_TriggerCondition.Behavior_Girl);
		}
		// In editor invincibility HP is filled again at the end, after the other base buffs.
		SetHP(GetMaxHP());
		AddBuffData(ItemTableMgr.Ability_Effect.AddDamage, GetID(), GetParameter().GetAttack(), ItemTableMgr.Ability_TriggerCondition.None);
		AddBuffData(ItemTableMgr.Ability_Effect.AddArmor, GetID(), GetParameter().GetDefense(), ItemTableMgr.Ability_TriggerCondition.None);
		AddBuffData(ItemTableMgr.Ability_Effect.AddSpeed, GetID(), GetParameter().GetMoveSpeed(), ItemTableMgr.Ability_TriggerCondition.None);
		AddBuffData(ItemTableMgr.Ability_Effect.AddCriticalChance, GetID(), GetParameter().GetCriticalChance(), ItemTableMgr.Ability_TriggerCondition.None);
		AddBuffData(ItemTableMgr.Ability_Effect.AddReduceHPSpeed, GetID(), GetParameter().GetHPDrainPerSec(), ItemTableMgr.Ability_TriggerCondition.None);
		SetInvincibleEditorMode(MonoSingleton<PlayerData>.instance.IsInvincibleEditorMode);
		invincibleButCanReduceHPByTime = MonoSingleton<PlayerData>.instance.IsInvincibleButCanReduceHPByTime;
		if (MonoSingleton<PlayerData>.instance.IsInvincibleEditorMode)
		{
			SetHP(GetMaxHP());
		}
	}

	/// <summary>
	/// Registers every conditional, chance, constant and cooldown buff for this character. It is
	/// skipped in the gold episode and once completeSetStat is set. Before registering, it resets
	/// the cooldown index and hides the skill icon.
	/// </summary>
	public void SetAbilityStat(bool pause = false)
	{
		if (MonoSingleton<PlayerData>.instance.IsGoldEpisode)
		{
			return;
		}
		if (completeSetStat)
		{
			return;
		}
		cooltimeIndex = 0;
		if (StageInGame.HideSkillIcon_Handler != null)
		{
			StageInGame.HideSkillIcon_Handler(0);
		}
		// Handlers passed here come from this class. Number-and-id callbacks include Heal and
		// CreateItemBuff, on/off toggles include SetMagnet and SetRush, and state predicates
		// include IsRush and IsChaseMode.
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.AddHp, Heal, ItemTableMgr.Ability_TriggerCondition.KillCount_Monsters, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.CreateObject1, CreateItemBuff, ItemTableMgr.Ability_TriggerCondition.BehaviorCount_Jump, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.CreateObject1, CreateItemBuff, ItemTableMgr.Ability_TriggerCondition.Behavior_SlideAvoid, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.CreateObject1, CreateItemBuff, ItemTableMgr.Ability_TriggerCondition.KillCount_Monsters, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.GainScore, GainItemBuff, ItemTableMgr.Ability_TriggerCondition.BehaviorCount_Roll, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.GainCoin, GainItemBuff, ItemTableMgr.Ability_TriggerCondition.KillCount_Monsters, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.GainCoin, GainItemBuff, ItemTableMgr.Ability_TriggerCondition.BehaviorCount_Jump, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.GainScore, GainItemBuff, ItemTableMgr.Ability_TriggerCondition.KillCount_Monsters, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.GainScore, GainItemBuff, ItemTableMgr.Ability_TriggerCondition.Behavior_ChaseMode_Avoid, IsChaseMode, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.AddDropCoin, null, ItemTableMgr.Ability_TriggerCondition.Behavior_BattleMode_KillMonster, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.AddHp, Heal, ItemTableMgr.Ability_TriggerCondition.Behavior_JumpOver, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.GainScoreCrush, GainItemBuff, ItemTableMgr.Ability_TriggerCondition.Behavior_SpeedUpCrash, IsRush, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.GainScore, GainItemBuff, ItemTableMgr.Ability_TriggerCondition.Behavior_GainItem, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.RushMagnetCharacter, AddRushMagnet, ItemTableMgr.Ability_TriggerCondition.Behavior_GainItem, null, null);
		AddBuffDataByCondition(ItemTableMgr.Ability_Effect.AddMagnetShield, AddMagnetShield, ItemTableMgr.Ability_TriggerCondition.Behavior_GainItem, null, null);
		// Chance entries that must fire only in a given state pass a predicate such as
		// IsNormalJumping or IsSlide. Those with null, or IsTrue, fire on the trigger alone.
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_Jump, IsNormalJumping, null, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_Jump, IsNormalJumping, null, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_SlideAvoid, IsSlide, null, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.BehaviorCount_Roll, IsTrue, null, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.BehaviorCount_Roll, IsTrue, null, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddMagnet, ItemTableMgr.Ability_TriggerCondition.BehaviorCount_Roll, null, SetMagnet, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddMagnet, ItemTableMgr.Ability_TriggerCondition.Behavior_Jump, null, SetMagnet, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.GetShieldPoint, ItemTableMgr.Ability_TriggerCondition.BehaviorCount_Roll, null, SetProtect, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.GetShieldPoint, ItemTableMgr.Ability_TriggerCondition.Behavior_Jump, null, SetProtect, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddMagnet, ItemTableMgr.Ability_TriggerCondition.Behavior_JumpOver, IsJumpOver, SetMagnet, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.ChangeAllBaddge, ItemTableMgr.Ability_TriggerCondition.Behavior_Jump, IsNormalJumping, null, ChangeScoreObject);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddRush, ItemTableMgr.Ability_TriggerCondition.Behavior_SlideAvoid, IsSlide, SetRush, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddMagnet, ItemTableMgr.Ability_TriggerCondition.Behavior_SpeedUp, IsRush, SetMagnet, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.GetShieldPoint, ItemTableMgr.Ability_TriggerCondition.Behavior_Crash, null, SetProtect, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddHpShield, ItemTableMgr.Ability_TriggerCondition.Behavior_Crash, null, SetHpShield, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddRush, ItemTableMgr.Ability_TriggerCondition.Behavior_GainItem, null, SetRush, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddHp, ItemTableMgr.Ability_TriggerCondition.Behavior_GainItem, null, null, Heal);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddHp, ItemTableMgr.Ability_TriggerCondition.Behavior_SlideAvoid, IsSlide, null, Heal);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddRush, ItemTableMgr.Ability_TriggerCondition.BehaviorCount_Roll, null, SetRush, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.ChangeObject, ItemTableMgr.Ability_TriggerCondition.BehaviorCount_Jump, null, null, ChangeObjcetAll);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddrandItemBooster, ItemTableMgr.Ability_TriggerCondition.Behavior_BigScoreGet, null, SetBigScore, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.AddRush, ItemTableMgr.Ability_TriggerCondition.Behavior_Tag, null, SetRush, null);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.TransferHpScore, ItemTableMgr.Ability_TriggerCondition.Behavior_BigScoreGet, null, null, SetTransferHpScore);
		AddBuffDataByConditionChance(ItemTableMgr.Ability_Effect.TransferScoreHp, ItemTableMgr.Ability_TriggerCondition.Behavior_FoodGet, null, null, SetTransferScoreHp);
		// Constant-check entries with trigger None and no predicate come first. The rest tie an
		// effect to a state predicate, such as IsNight, IsDay, IsRush, IsPogo or IsRolling, that
		// reads runner or battle state when checked.
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddCoinYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.None, null, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddScoreYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.None, null, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.None, null, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.None, null, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddReduceCrushDamage, ItemTableMgr.Ability_TriggerCondition.None, null, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddPogoDistance, ItemTableMgr.Ability_TriggerCondition.None, null, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddTagHPRecovery, ItemTableMgr.Ability_TriggerCondition.None, null, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_Pogo, IsPogo, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_Girl, IsFemale, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_Pogo, IsPogo, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddDamage, ItemTableMgr.Ability_TriggerCondition.Behavior_BattleMode, IsBattleMode, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddReduceCrushDamage, ItemTableMgr.Ability_TriggerCondition.Behavior_RushMode, IsRushMode, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddReduceCrushDamage, ItemTableMgr.Ability_TriggerCondition.Behavior_WaterMode, IsWaterMode, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.WheatherEffectDeffence, ItemTableMgr.Ability_TriggerCondition.None, null, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddItemTimeIncrease, ItemTableMgr.Ability_TriggerCondition.None, null, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddArmor, ItemTableMgr.Ability_TriggerCondition.Behavior_Night, IsNight, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddCoinYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_SpeedUp, IsRush, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddScoreYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_SpeedUp, IsRush, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddCoinYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_Jump, IsNormalJumping, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddScoreYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_Rolling, IsRolling, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddCoinYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_Pogo, IsPogo, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.GetShieldPoint, ItemTableMgr.Ability_TriggerCondition.Behavior_Jumping, IsNormalJumping, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddSpeed, ItemTableMgr.Ability_TriggerCondition.Behavior_Rolling, IsRolling, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddReduceHPSpeed, ItemTableMgr.Ability_TriggerCondition.Behavior_Night, IsNight, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddSpeed, ItemTableMgr.Ability_TriggerCondition.Behavior_Night, IsNight, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddReduceHPSpeed, ItemTableMgr.Ability_TriggerCondition.Behavior_Day, IsDay, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_Day, IsDay, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_Day, IsDay, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_Rolling, IsRolling, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame, ItemTableMgr.Ability_TriggerCondition.Behavior_SpeedUp, IsRush, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddReduceHPSpeed, ItemTableMgr.Ability_TriggerCondition.Behavior_SpeedUp, IsRush, null);
		AddBuffDataByConstanceCheckCondition(ItemTableMgr.Ability_Effect.AddInvincible, ItemTableMgr.Ability_TriggerCondition.Behavior_LowHp, IsLowHp, null);
		// Cooldown entries. CoolTimeType.Use is passed only for DoubleJump and GetShieldPoint, and
		// the day and night random-item creators take IsDay or IsNight as their last argument.
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.AddHp, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, Heal, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.ChangeAllObject, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, ChangeObjcetAll, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.ChangeAllBaddge, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, ChangeScoreObject, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, null, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, null, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.CreateObject1, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, CreateItemBuff, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.AddRush, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, null, SetRush, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.DoubleJump, Tangent.Game.CoolTimeBuff.CoolTimeType.Use, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, null, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.GetShieldPoint, Tangent.Game.CoolTimeBuff.CoolTimeType.Use, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, null, SetProtect, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.AddRushFinn, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, null, ActiveSkill, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.AddMagnet, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, null, SetMagnet, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.CrushObj, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, ClearItemBuff, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.AddHpTagFriend, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, TagHeal, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.CreateObject1, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_DayCoolTime, CreateRandomItemBuff, null, IsDay);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.CreateObject1, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_NightCoolTime, CreateRandomItemBuff, null, IsNight);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.ChangeScore, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, null, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.ChangeMoney, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, null, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.ChangeHp, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, null, null, null);
		AddBuffDataByCoolTime(ItemTableMgr.Ability_Effect.ChangeObject, Tangent.Game.CoolTimeBuff.CoolTimeType.None, ItemTableMgr.Ability_TriggerCondition.Behavior_CoolTime, null, null, null);
		if (GetParameter() != null)
		{
			m_accumulatedScore = 0f;
			// The skill exists only when an AddRushFinn buff was registered above. Its strength
			// and duration come from that buff's main value and execution time.
			if (GetBuff(ItemTableMgr.Ability_Effect.AddRushFinn, 0) != null)
			{
				m_skill = (ReplaceAction(m_skill, GetParameter().GetSkill(GetBuff(ItemTableMgr.Ability_Effect.AddRushFinn, 0).GetMainValue(), GetBuff(ItemTableMgr.Ability_Effect.AddRushFinn, 0).GetExecutionTime())) as Tangent.Game.Skill);
			}
		}
		// Order: abilities take the pause flag first, then stats are marked complete so later
		// calls return early, and finally the buddy is spawned.
		OnPauseAbility(pause, false);
		CompleteStatusSetting(true);
		SetBuddy();
	}

	public override void StopMove()
	{
		if (running && m_dragMove.IsEnable())
		{
			m_dragMove.StopMoving();
		}
		m_locomotion.Stop();
	}

	/// <summary>
	/// Only switching on changes the control mode and sets the drag boundary z. Switching off just
	/// clears the flag and leaves the current control mode as it is.
	/// </summary>
	public void SetBattleMode(bool on, float z = 0f)
	{
		if (m_battleMode != on)
		{
			m_battleMode = on;
			if (on)
			{
				SetControlMode(ATBattleManager.MODE.BATTLE);
				m_dragMove.SetMaginotZ(z);
			}
		}
	}

	/// <summary>
	/// Set also clears max mode in the speed controller, so the speed stops following the distance
	/// curve.
	/// </summary>
	public void StopRunning()
	{
		m_speedController.Set(0f, 0f);
		PlayAnimation("idle1");
	}

	public void SetSpeed(float s, float duration)
	{
		m_speedController.Set(s, duration);
	}

	/// <summary>
	/// NORMAL and COIN disable drag and AI, remove the weapon and enable the skill. CHASE and RUSH
	/// do the same except that they disable the skill. BATTLE enables AI and drag, attaches the
	/// weapon and disables the skill. Other modes, such as WATERLINE, only store the mode.
	/// </summary>
	public void SetControlMode(ATBattleManager.MODE mode)
	{
		m_controlMode = mode;
		switch (mode)
		{
		case ATBattleManager.MODE.NORMAL:
		case ATBattleManager.MODE.COIN:
			m_dragMove.Disable();
			m_ai.Disable();
			m_locomotion.Stop();
			DetachWeapon();
			if (GetSkillAction() != null)
			{
				GetSkillAction().Enable();
			}
			break;
		case ATBattleManager.MODE.CHASE:
		case ATBattleManager.MODE.RUSH:
			chaseModeAvoidBulletGroupId = -1;
			m_dragMove.Disable();
			m_ai.Disable();
			m_locomotion.Stop();
			DetachWeapon();
			if (GetSkillAction() != null)
			{
				GetSkillAction().Disable();
			}
			break;
		case ATBattleManager.MODE.BATTLE:
			m_ai.Enable();
			m_dragMove.Enable();
			AttachWeapon();
			if (GetSkillAction() != null)
			{
				GetSkillAction().Disable();
			}
			m_locomotion.Stop();
			break;
		}
		// Clearing the wave group lets the first wave of the new mode deal damage.
		m_prevCooliderGroupId = 0;
		// CHASE and NORMAL go back to distance-based max speed with a 0.5 s blend. Other modes get
		// their speed from KeepSpeed.
		if (mode == ATBattleManager.MODE.CHASE || mode == ATBattleManager.MODE.NORMAL)
		{
			m_speedController.SetMax(0.5f);
		}
		SetBuddyState(mode);
	}

	private void SetBuddyState(ATBattleManager.MODE mode)
	{
		if (m_buddy != null)
		{
			m_buddyRoot.SetActive(mode == ATBattleManager.MODE.NORMAL);
		}
	}

	/// <summary>
	/// Resumes max speed and snaps the lane target to the nearest lane. x may have drifted off-lane
	/// from drag moves or side bumps.
	/// </summary>
	public void StartNormalRunning()
	{
		m_speedController.SetMax(0.5f);
		// MoveToNearestLine uses sidestepSpeed, so the snap is faster at higher speed ratios.
		MoveToNearestLine();
		PlayAnimation("run");
	}

	public bool isGrounded
	{
		get
		{
			return m_footholdObject != null;
		}
	}

	public bool isOnTheGround
	{
		get
		{
			return m_footholdObject is PlatformNode;
		}
	}

	public bool isGoingDown
	{
		get
		{
			return m_verticalSpeed < 0f;
		}
	}

	public void SetTagHealValue(int v)
	{
		tagHealValue = v;
	}

	public void AddTagHealValue(int v)
	{
		tagHealValue += v;
	}

	public int GetTagHealValue()
	{
		return tagHealValue;
	}

	public void SetControllable(bool b)
	{
		isControllable = b;
	}

	public bool GetControllable()
	{
		return isControllable;
	}

	/// <summary>
	/// Zero in every state except Running and Tagging, which stops forward travel and score in
	/// lobby, death and finish.
	/// </summary>
	public float moveSpeed
	{
		get
		{
			if (running || tagging)
			{
				return GetCurrentSpeed();
			}
			return 0f;
		}
	}

	/// <summary>
	/// Current speed divided by the base speed, as an absolute value. Example: a current speed of
	/// 30 with a base of 20 gives 1.5.
	/// </summary>
	public float speedRatio
	{
		get
		{
			return Mathf.Abs(GetCurrentSpeed() / GetBaseSpeed());
		}
	}

	private float sidestepSpeed
	{
		get
		{
			return speedRatio * TomInGameManager.ingameSetting.sidestepSpeedMultiplier * DynamicPlatform.widthPerLine;
		}
	}

	/// <summary>
	/// speedRatio / 1.5 clamped to 1..1.5. A ratio of 1.5 or less gives 1, and 2.25 or more gives
	/// 1.5.
	/// </summary>
	private float rollSpeedFactor
	{
		get
		{
			return Mathf.Clamp(speedRatio / 1.5f, 1f, 1.5f);
		}
	}

	/// <summary>
	/// 1 plus 10% of the ratio above 1, capped at 1.3. Example: a ratio of 2 gives 1.1.
	/// </summary>
	private float animatorSpeed
	{
		get
		{
			return Mathf.Min(1.3f, 1f + (speedRatio - 1f) * 0.1f);
		}
	}

	public Vector3 GetGravity()
	{
		return gravity;
	}

	public override Vector3 GetPosition()
	{
		return m_pos;
	}

	public override Vector3 GetDirection()
	{
		return m_dir;
	}

	/// <summary>
	/// Re-seeding the lateral mover stops the next frame's Get() from pulling x back to an old
	/// target.
	/// </summary>
	public override void SetPosition(Vector3 p, Vector3 dir, Vector3 up)
	{
		m_pos = p;
		m_dir = dir;
		m_up = up;
		m_sideMoveData.Init(m_pos.x);
	}

	/// <summary>
	/// Jetpack speed overrides everything. Otherwise the result is speed × (1 + bonus) × 3 while
	/// Finn's skill is active. Example: 20 with a 50% speed-up gives 30, or 90 with Finn's skill.
	/// </summary>
	public float GetCurrentSpeed()
	{
		if (isJetpackOn)
		{
			return TomInGameManager.ingameSetting.jetpackSpeed;
		}
		float num = 0f;
		if (isSpeedUp || isRush)
		{
			// Rush always gives 100% and takes priority over speed-up. Speed-up uses its buff's
			// percent rounded to 2 places, divided by 100.
			num = ((!isRush) ? ZenvoMex.Utils.RoundValue(GetBuff(ItemTableMgr.Ability_Effect.SpeedUp, 0).GetMainValue(), 2) : 100f) * 0.01f;
		}
		// The ×3 applies only when the active skill belongs to a Finn model.
		return m_speedController.GetMainValue() * (1f + num) * (float)((!CheckActiveSkillbyType(TomRunnerController.Character.Finn)) ? 1 : 3);
	}

	public bool CheckActiveSkillbyType(TomRunnerController.Character type = TomRunnerController.Character.None)
	{
		if (!IsSkillActive())
		{
			return false;
		}
		if (type != TomRunnerController.Character.None && m_character != type)
		{
			return false;
		}
		return true;
	}

	public float GetSpeedAt(float z)
	{
		return GetSpeed() * GetCalcLerpSpeed(z);
	}

	/// <summary>
	/// The gold episode takes its curve from the coin-mode wave.
	/// </summary>
	private float GetCalcLerpSpeed(float z)
	{
		if (MonoSingleton<PlayerData>.instance.IsGoldEpisode)
		{
			return ((ATBattleManager)BattleManager.Instance).GetCoinModeWave().GetCalcLerpSpeed(z);
		}
		// The ratio rises linearly from baseSpeedRatio at z = 0 to finalSpeedRatio after (final −
		// base) / speedIncreasePerDistance units, and Lerp holds it there afterwards. Example:
		// base 1, final 2 and an increase of 0.001 per unit give 1.5 at z = 500 and 2 from z =
		// 1000.
		return Mathf.Lerp(TomInGameManager.ingameSetting.baseSpeedRatio, TomInGameManager.ingameSetting.finalSpeedRatio, z / ((TomInGameManager.ingameSetting.finalSpeedRatio - TomInGameManager.ingameSetting.baseSpeedRatio) / TomInGameManager.ingameSetting.speedIncreasePerDistance));
	}

	/// <summary>
	/// Assumes the distance-based speed for the current z stays constant for the whole duration.
	/// </summary>
	public float GetEstimatedZAfterDuration(float duration)
	{
		float z = GetPosition().z;
		float num = GetSpeedAt(z);
		return z + num * duration;
	}

	/// <summary>
	/// Returns the height at pos for curve-driven jumps and whether the jump should continue.
	/// Gravity-driven types return true and leave y at 0.
	/// </summary>
	public bool GetNextPositionHeight(Vector3 pos, out float y)
	{
		y = 0f;
		// Pogo descent: progress runs from 1 at the takeoff z down to 0 after the fall distance
		// plus the AddPogoDistance buff. y here is an absolute height scaled by pogoJumpHeight,
		// not an offset from takeoff.
		if (m_jumpType == JUMPTYPE.PARAGLIDE && m_prevjumpType == JUMPTYPE.POGO)
		{
			float num = TomInGameManager.ingameSetting.pogoDownFallDistance + GetBuffValue(ItemTableMgr.Ability_Effect.AddPogoDistance, (long)TomInGameManager.ingameSetting.pogoDownFallDistance);
			float descentProgress = (jumpStartPosition.z + num - pos.z) / num;
			y = m_pogoJumpCurve.Evaluate(descentProgress);
			y *= TomInGameManager.ingameSetting.pogoJumpHeight;
			// Continues while progress is above 0 and the height stays above 5.
			return descentProgress > 0f && y > 5f;
		}
		if (m_jumpType == JUMPTYPE.POGO)
		{
			// Progress is dz / pogoJumpHeight × 3. Example: with a height of 30, progress reaches
			// 1 after 10 units of z, and UpdateRunning then switches to paraglide.
			float riseProgress = (pos.z - jumpStartPosition.z) / TomInGameManager.ingameSetting.pogoJumpHeight * 3f;
			y = m_pogoJumpCurve.Evaluate(riseProgress);
			y = jumpStartPosition.y + y * TomInGameManager.ingameSetting.pogoJumpHeight;
			return riseProgress < 1f;
		}
		if (m_jumpType == JUMPTYPE.SHOES)
		{
			// Shoes progress covers a fixed 10 units of z. Height is the takeoff height plus the
			// curve value × shoesJumpHeight.
			float shoesProgress = (pos.z - jumpStartPosition.z) / 10f;
			y = m_shoesJumpCurve.Evaluate(shoesProgress);
			y = jumpStartPosition.y + y * TomInGameManager.ingameSetting.shoesJumpHeight;
			return shoesProgress < 1f;
		}
		return true;
	}

	private bool invincibleByRevival
	{
		get
		{
			return revivalInvincibleEndTime > Time.time;
		}
	}

	/// <summary>
	/// Cached on first use from the pooled model if there is one, otherwise from this object's
	/// children. InitModel and ReleaseModel clear the cache so the next read finds the new model's
	/// Animator.
	/// </summary>
	private Animator animator
	{
		get
		{
			if (_animator != null)
			{
				return _animator;
			}
			if (m_modelFromResourceManager != null)
			{
				_animator = m_modelFromResourceManager.GetComponentInChildren<Animator>();
			}
			else
			{
				_animator = base.gameObject.GetComponentInChildren<Animator>();
			}
			return _animator;
		}
	}

	protected TomInGameManager gameManager
	{
		get
		{
			return (TomInGameManager)InGameManager.Instance;
		}
	}

	private void Awake()
	{
		base.gameObject.layer = LayerMask.NameToLayer("Character");
		animatorProcessor = base.gameObject.GetComponent<AnimatorProcessor>();
	}

	private void Start()
	{
	}

	public bool running
	{
		get
		{
			return m_state == State.Running;
		}
	}

	public bool tagging
	{
		get
		{
			return m_state == State.Tagging;
		}
	}

	/// <summary>
	/// Records when the state changed. Entering Death also notifies the game manager, and this
	/// happens on every call that sets Death.
	/// </summary>
	protected void SetState(State s)
	{
		stateChangedTime = Time.time;
		m_state = s;
		if (s == State.Death)
		{
			gameManager.OnCharacterDead(this);
		}
	}

	public void StartTag()
	{
		SetState(State.Tagging);
	}

	public void CancelLooking()
	{
		if (animatorProcessor != null)
		{
			animatorProcessor.Cancel();
			PlayAnimation("lookaround");
		}
	}

	public void LookAt(Vector3 pos)
	{
		if (animatorProcessor != null)
		{
			PlayAnimation("nolook");
			animatorProcessor.LookAt(pos, 3f);
		}
	}

	protected override void OnFirstInitialization()
	{
		base.OnFirstInitialization();
	}

	/// <summary>
	/// Resets per-run state: moving-type flags and attachments, Lobby state, lane mover, jump and
	/// input buffers, score carry, collision memory, skill cooldown, AI timing and episode drain
	/// values.
	/// </summary>
	protected override void OnInitialization()
	{
		base.OnInitialization();
		if ((bool)m_shadow)
		{
			m_shadow.SetActive(true);
		}
		ResetItems();
		SetState(State.Lobby);
		m_sideMoveData.Init(m_pos.x);
		revivalInvincibleEndTime = 0f;
		m_jumpType = JUMPTYPE.NONE;
		lastJumpButtonTime = -10f;
		lastRollButtonTime = -10f;
		m_controlledByAnimator = false;
		smashing = false;
		m_accumulatedScore = 0f;
		m_prevCollidedObject = null;
		m_prevCooliderGroupId = 0;
		skillCooltime = 0f;
		TomRunnerController.Parameter parameter = GetParameter();
		if (parameter != null)
		{
			m_ai.SetCoolTime(GetParameter().GetCoolTime());
			m_ai.SetRange(GetParameter().GetAttackRange());
		}
		// RUSH speed blending starts from this weight on every run.
		rushreturnspeedtime = TomInGameManager.ingameSetting.chaseCrushtime;
		m_battleMode = false;
		paragrade = false;
		SetControllable(true);
		// Day and night drains come from the current episode entry, so GetReduceHP changes when
		// the episode changes.
		dayReduceHpSpeed = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(MonoSingleton<PlayerData>.instance.CurEpisodeID).DayReduceHpSpeed;
		nightReduceHpSpeed = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(MonoSingleton<PlayerData>.instance.CurEpisodeID).NightReduceHpSpeed;
	}

	private void ResetItems()
	{
		for (int i = 0; i < m_movingTypeOn.Length; i++)
		{
			m_movingTypeOn[i] = false;
		}
		ClearAllAttachments();
	}

	/// <summary>
	/// Lobby and initialization also play the idle clip once an Animator exists. START_INGAME only
	/// resets, and INGAME_PLAYING sets Running and starts the delayed start sequence.
	/// </summary>
	private void OnStateChanged(InGameManager.STATE state)
	{
		switch (state)
		{
		case InGameManager.STATE.INITIALIZED:
		case InGameManager.STATE.LOBBY:
			StopAllCoroutines();
			OnInitialization();
			if ((bool)animator)
			{
				PlayAnimation("idle1");
			}
			break;
		case InGameManager.STATE.START_INGAME:
			StopAllCoroutines();
			OnInitialization();
			break;
		// Running is set immediately, but forward speed is only raised 0.1 s later by
		// StartNormalRunning in the coroutine.
		case InGameManager.STATE.INGAME_PLAYING:
			SetState(State.Running);
			StartCoroutine(StartEffectDirectingCoroutine());
			break;
		case InGameManager.STATE.GAME_END:
			break;
		}
	}

	/// <summary>
	/// Runs 0.1 s after play starts. It faces forward, starts max-speed running, applies
	/// rush-magnet if item 300003 is in use, and sets skill charging from the TagBooster random
	/// ability (or 0 when that value isn't positive).
	/// </summary>
	private IEnumerator StartEffectDirectingCoroutine()
	{
		yield return new WaitForSeconds(0.1f);
		m_dir = Vector3.forward;
		StartNormalRunning();
		if (MonoSingleton<OngoingGameDataMgr>.instance.GetUseItemInfo(300003) != null)
		{
			ApplyItemBuff(ItemTableMgr.Ability_Effect.RushMagnet, SetRushMagnet, 300003, true);
		}
		TomInGameManager ingameManager = (TomInGameManager)InGameManager.Instance;
		float addtiveRandomItemAbilityValue = ingameManager.GetAddtiveRandomItemAbilityValue(ItemTableMgr.Ability_Effect.TagBooster);
		if (addtiveRandomItemAbilityValue > 0f)
		{
			ingameManager.SetCharacterSkillCharging(addtiveRandomItemAbilityValue, 1);
		}
		else
		{
			ingameManager.SetCharacterSkillCharging(0f, 0);
		}
	}

	/// <summary>
	/// Plays the revival sound, waits a frame, resumes the run clip and calls platform.Blowup at
	/// the runner's position.
	/// </summary>
	private IEnumerator StartRevivalCoroutine()
	{
		SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "Revival");
		yield return new WaitForSeconds(0f);
		PlayAnimation("run");
		platform.Blowup(base.transform.position, 100f, 10000f);
	}

	/// <summary>
	/// Restart after a revival or retry. Chase mode reinitializes its first hostile, running
	/// resumes at max speed, the tint is cleared, and 3 s of invincibility starts.
	/// </summary>
	public void Rerun(bool revival)
	{
		StopAllCoroutines();
		SetState(State.Running);
		InitChaseMode();
		StartNormalRunning();
		SetColor(Color.white, 0f);
		SetInvincibleTime(3f);
		if (revival)
		{
			// Stopping by name first ensures only one revival coroutine runs, because both are
			// started by the same string.
			StopCoroutine("StartRevivalCoroutine");
			StartCoroutine("StartRevivalCoroutine");
		}
	}

	public void Revive(bool revive)
	{
		// The config value is in hundredths of a second, since it is multiplied by 0.01 before
		// SetInvincibleTime. Example: 300 gives 3 s.
		float num = ((GameDefine.BuildType != GameDefine.eBuildType.GSP_NoSpecificPlatform_Global) ? ((float)MonoSingleton<ConfigTableMgr>.instance.GetConfigData("AdviewRelay_InvincibleTime")) : ((float)MonoSingleton<ConfigTableMgr>.instance.GetConfigData("AdviewRelay_InvincibleTime_Global")));
		SetInvincibleTime(num * 0.01f);
		if (revive)
		{
			StopCoroutine("StartRevivalCoroutine");
			StartCoroutine("StartRevivalCoroutine");
		}
	}

	/// <summary>
	/// Only extends. If the remaining time (duration − elapsed, floored at 0) already covers the
	/// request, nothing changes. Otherwise the flag is cleared and the timer restarts at 0, so
	/// UpdateInvincibleTime turns it back on. Example: 1 s left with a 3 s request gives a fresh 3
	/// s, while 4 s left keeps the 4 s.
	/// </summary>
	public void SetInvincibleTime(float duration)
	{
		float num = Mathf.Max(0f, invincibleDuration - invincibleTime);
		if (num < duration)
		{
			SetInvincible(false);
			invincibleDuration = duration;
			invincibleTime = 0f;
		}
	}

	/// <summary>
	/// Same extend-only rule as SetInvincibleTime, applied to the bump-invincibility timer.
	/// </summary>
	public void SetBumpInvincibleTime(float duration)
	{
		float num = Mathf.Max(0f, bumpInvincibleDuration - bumpInvincibleTime);
		if (num < duration)
		{
			SetBumpInvincible(false);
			bumpInvincibleDuration = duration;
			bumpInvincibleTime = 0f;
		}
	}

	/// <summary>
	/// Clears attachments and look-at, destroys the AnimatorProcessor, and returns the model to the
	/// pool. The animator cache is cleared so nothing keeps using the released model.
	/// </summary>
	public void ReleaseModel()
	{
		if (m_modelFromResourceManager != null)
		{
			ClearAllAttachments();
			CancelLooking();
			if ((bool)animatorProcessor)
			{
				UnityEngine.Object.DestroyImmediate(animatorProcessor);
			}
			gameManager.Release(m_modelFromResourceManager);
			m_modelFromResourceManager = null;
			_animator = null;
		}
	}

	private bool doubleJumpEnabled
	{
		get
		{
			return maxMultiJumpCount > 1;
		}
	}

	private bool superJumpEnabled
	{
		get
		{
			return isBoarding && gameManager.CanCurrentVehicleSuperJump();
		}
	}

	private bool bikeTrailEnabled
	{
		get
		{
			return gameManager.GetCurrentVehicleTrailType() != 0;
		}
	}

	private bool glidingEnabled
	{
		get
		{
			return isBoarding && gameManager.CanCurrentVehicleGlide();
		}
	}

	/// <summary>
	/// The board is parented at identity under the Dummy001 node and hidden until AttachBoard shows
	/// it.
	/// </summary>
	public void InitBoard(GameObject model)
	{
		currentBoard = model.transform;
		if (currentBoard != null)
		{
			Transform transform = Radical.FindChildIncludingDeactivated(base.transform, "Dummy001");
			currentBoard.parent = transform;
			currentBoard.localPosition = Vector3.zero;
			currentBoard.localRotation = Quaternion.identity;
			currentBoard.gameObject.SetActive(false);
		}
		else
		{
			CLog.LogError("Not found");
		}
	}

	public string GetModelName()
	{
		return m_modelName;
	}

	/// <summary>
	/// Takes a pooled model, returns the old board to the pool, and releases the previous model if
	/// it differs. It then parents the new model at identity, finds Dummy001, Bip001 and the
	/// AnimatorProcessor, and sets characterType from the model's name, defaulting to Finn.
	/// </summary>
	public void InitModel(string poolName)
	{
		m_modelName = poolName;
		GameObject gameObject = Pool.Instantiate(poolName);
		if ((bool)currentBoard)
		{
			currentBoard.parent = null;
			gameManager.Release(currentBoard.gameObject);
		}
		SetBumpInvincible(false);
		// The same pooled object can come back. Releasing it would then return the model that is
		// about to be used.
		if (m_modelFromResourceManager != null && m_modelFromResourceManager != gameObject)
		{
			ReleaseModel();
		}
		gameObject.SetActive(true);
		m_modelFromResourceManager = gameObject;
		m_modelFromResourceManager.transform.parent = base.transform;
		m_modelFromResourceManager.transform.localScale = Vector3.one;
		m_modelFromResourceManager.transform.localPosition = Vector3.zero;
		m_modelFromResourceManager.transform.localRotation = Quaternion.identity;
		// Clearing the cache makes the animator property search the new model.
		_animator = null;
		dummyTransform = Radical.FindChildIncludingDeactivated(base.transform, "Dummy001");
		ItemInfo itemInfo = ((TomInGameManager)InGameManager.Instance).GetItemInfo(GetID());
		if (itemInfo != null)
		{
			m_biped = GetTransform().FindChild(string.Format("{0}/Bip001", itemInfo.PrefabName));
		}
		else
		{
			m_biped = Radical.FindChildIncludingDeactivated(base.transform, "Bip001");
		}
		animatorProcessor = m_modelFromResourceManager.GetComponent<AnimatorProcessor>();
		if (animatorProcessor == null)
		{
			animatorProcessor = m_modelFromResourceManager.AddComponent<AnimatorProcessor>();
		}
		animatorProcessor.Init();
		// The runner becomes a child of the game manager's transform, which the platform-space
		// positions are applied under.
		base.transform.parent = ((Component)gameManager).transform;
		animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		OnModelChanged();
		// Name substrings decide the character. A name with none of them counts as Finn.
		if (m_modelFromResourceManager.name.Contains("finn"))
		{
			characterType = TomRunnerController.Character.Finn;
		}
		else if (m_modelFromResourceManager.name.Contains("jake"))
		{
			characterType = TomRunnerController.Character.Jake;
		}
		else if (m_modelFromResourceManager.name.Contains("bubblegum"))
		{
			characterType = TomRunnerController.Character.PB;
		}
		else if (m_modelFromResourceManager.name.Contains("marceline"))
		{
			characterType = TomRunnerController.Character.Marceline;
		}
		else if (m_modelFromResourceManager.name.Contains("flame"))
		{
			characterType = TomRunnerController.Character.Flame;
		}
		else if (m_modelFromResourceManager.name.Contains("lemongrab"))
		{
			characterType = TomRunnerController.Character.LemonGrab;
		}
		else
		{
			characterType = TomRunnerController.Character.Finn;
		}
		DetachWeapon();
	}

	/// <summary>
	/// Excludes only this object's own layer. A zero radius uses a line cast, otherwise a sphere
	/// cast of the same length along start→end. On a miss, the default RaycastHit is returned, with
	/// a null collider and a zero point.
	/// </summary>
	protected RaycastHit CheckCollision(Vector3 start, Vector3 end, float radius)
	{
		int layerMask = ~(1 << base.gameObject.layer);
		RaycastHit hitInfo;
		if (radius == 0f)
		{
			Physics.Linecast(start, end, out hitInfo, layerMask);
		}
		else
		{
			Vector3 vector = end - start;
			Physics.SphereCast(start, radius, vector, out hitInfo, vector.magnitude, layerMask);
		}
		return hitInfo;
	}

	/// <summary>
	/// Same own-layer exclusion as CheckCollision.
	/// </summary>
	private Collider[] OverlapSphere(Vector3 position, float radius)
	{
		int layerMask = ~(1 << base.gameObject.layer);
		return Physics.OverlapSphere(position, radius, layerMask);
	}

	protected DynamicPlatform platform
	{
		get
		{
			return DynamicPlatform.Instance;
		}
	}

	public void SetFocus(bool on)
	{
		if (on)
		{
			if (!IsAnimating("knockdown", 0))
			{
				PlayAnimation("listen");
			}
			idleTimer = 60f;
		}
		else
		{
			PlayAnimation("idle1");
			idleTimer = 5f;
		}
	}

	public void SetSpeaking(bool on)
	{
		if (on)
		{
			PlayAnimation("speak");
		}
		else
		{
			PlayAnimation("speakOver");
		}
	}

	protected float stepOffset
	{
		get
		{
			return sphereRadius * 0.6f;
		}
	}

	private bool isMainCharacter
	{
		get
		{
			return gameManager.GetMainCharacter() == this;
		}
	}

	/// <summary>
	/// Resolves ground and forward contacts for one step. currentPos is the world point for the
	/// frame-start position, nextPos the world point after the move, and groundPos the ground point
	/// under it; both refs may be moved. It sets m_footholdObject, may rewrite m_pos.x and m_pos.y
	/// and the lane target, runs landing or airborne logic, and ends by updating vertical speed,
	/// except after a front collision.
	/// </summary>
	private COLLISION_DIRECTION UpdatePhysics(float deltaTime, Vector3 currentPos, ref Vector3 nextPos, ref Vector3 groundPos, Vector3 forward, Vector3 right, Vector3 groundCenter)
	{
		COLLISION_DIRECTION result = COLLISION_DIRECTION.NONE;
		m_footholdObject = null;
		// The ground line starts at nextPos shifted back to the frame-start height, then
		// Bus.carHeight along gravity. It runs to the ground point, so it can find anything
		// between the runner and the ground.
		Vector3 vector = Vector3.Project(currentPos - nextPos, gravity);
		Vector3 start = (float)Bus.carHeight * gravity + vector + nextPos;
		RaycastHit raycastHit = CheckCollision(start, groundPos, 0f);
		bool flag = false;
		if (raycastHit.collider != null)
		{
			m_verticalHit = raycastHit;
			// Contact counts as walkable by angle when this value is at most slopeLimitAngle.
			float num = 90f - Vector3.Angle(currentPos - raycastHit.point, -gravity);
			// When the ray reaches a new collider just after a steep one, the contact isn't
			// walkable for that frame and prevColAngle keeps its steep value. prevcol is updated
			// below, so the next frame judges the new collider normally.
			if (prevcol != raycastHit.collider && prevColAngle > slopeLimitAngle)
			{
				flag = false;
			}
			else
			{
				flag = num <= slopeLimitAngle;
				prevColAngle = num;
				TomInGameObject.TYPE type = TomInGameObject.GetType(raycastHit.collider);
				// For every type except L, a walkable contact also needs the collider's bounds
				// height to be below the runner's current height.
				if (flag && type != TomInGameObject.TYPE.L)
				{
					flag = raycastHit.collider.bounds.size.y < GetPosition().y;
				}
			}
		}
		else
		{
			prevColAngle = 0f;
		}
		prevcol = raycastHit.collider;
		// A dot product under 0.01 means the frame-start and next positions lie on opposite sides
		// of the hit point, or touch it, so the step crossed the surface.
		float f = Vector3.Dot(currentPos - raycastHit.point, nextPos - raycastHit.point);
		bool crossedSurface = f < 0.01f;
		float distanceToHit = Vector3.Distance(nextPos, raycastHit.point);
		bool withinStepOffset = distanceToHit <= stepOffset;
		// The hit must lie closer along the ray than nextPos. It then counts when it is walkable,
		// crossed, or within stepOffset (0.36) of nextPos.
		if ((bool)raycastHit.collider && raycastHit.distance < Vector3.Distance(start, nextPos))
		{
			if (flag || crossedSurface || withinStepOffset)
			{
				m_footholdObject = TomInGameObject.GetTomInGameObject(raycastHit.collider);
				// Height becomes the distance from the ground point to the hit, nextPos is rebuilt
				// at that height, and the ground point moves up to the hit.
				m_pos.y = Vector3.Distance(groundPos, raycastHit.point);
				nextPos = groundPos + gravity * m_pos.y;
				groundPos = raycastHit.point;
			}
		}
		// The forward probe is a line from the frame-start position raised sphereRadius along
		// gravity. It reaches sphereRadius past the next position, so its length is the move plus
		// 0.6.
		float d = sphereRadius;
		Vector3 forwardCastStart = currentPos + gravity * d;
		float forwardCastRadius = 0f;
		Vector3 forwardCast = nextPos - currentPos;
		float magnitude = forwardCast.magnitude;
		float forwardCastLength = magnitude + (d - forwardCastRadius);
		Vector3 moveDirection = forwardCast / magnitude;
		forwardCast = forwardCast / magnitude * forwardCastLength;
		RaycastHit forwardHit = CheckCollision(forwardCastStart, forwardCastStart + forwardCast, forwardCastRadius);
		// Forward contacts are checked only when nothing is underfoot this frame, and the else
		// branch clears slidingObstacle. Trigger colliders are stored in m_forwardHit but cause no
		// response.
		if (m_footholdObject == null && forwardHit.collider != null)
		{
			m_forwardHit = forwardHit;
			if (!forwardHit.collider.isTrigger)
			{
				TomInGameObject.TYPE hitType = TomInGameObject.GetType(forwardHit.collider);
				Vector3 toHitPoint = forwardHit.point - forwardCastStart;
				float forwardAngle = Vector3.Angle(forward, toHitPoint);
				float rightAngle = Vector3.Angle(right, toHitPoint);
				// Type S always counts as frontal. Any other type must lie within 45° of forward,
				// with a surface normal at least 135° from forward, meaning it faces back at the
				// runner.
				bool isFrontHit = (hitType == TomInGameObject.TYPE.S) ? true : (forwardAngle < 45f && Vector3.Angle(forwardHit.normal, forward) >= 135f);
				bool canSideBump = !(IsSkillActive() || invincible || isRush);
				if (isFrontHit)
				{
					slidingObstacle = hitType == TomInGameObject.TYPE.S || hitType == TomInGameObject.TYPE.J2 || hitType == TomInGameObject.TYPE.IceFrog;
					// Type L never causes a front collision, and a sliding obstacle is passed
					// while rolling. A FRONT result returns at once, skipping ground snapping,
					// landing and vertical speed for this frame.
					if (hitType != TomInGameObject.TYPE.L && (!slidingObstacle || !rolling))
					{
						result = FrontCollision(forwardHit.collider.transform);
						if (result == COLLISION_DIRECTION.FRONT)
						{
							return result;
						}
					}
				}
				else if (forwardAngle < 135f && canSideBump && (rightAngle < 60f || rightAngle > 120f))
				{
					// Side bump, which needs the hit not behind, within 60° of the right or left
					// axis, and no skill, invincibility or rush. x is placed at the frame-start x
					// plus the lateral part of the travel up to the hit, minus the 0.6 extension,
					// and the lateral mover is re-seeded there.
					m_pos.x = Vector3.Dot(moveDirection * (forwardHit.distance - (d - forwardCastRadius)), right) + prevPlatfromPos.x;
					m_sideMoveData.Init(m_pos.x);
					groundPos = groundCenter + right * m_pos.x;
					nextPos = groundPos + gravity * m_pos.y;
					// The side the normal faces picks the clip and the new lane target. The target
					// is the mover's snapping value kept no lower than minX, or no higher than
					// maxX.
					if (Vector3.Dot(forwardHit.normal, right) < 0f)
					{
						PlayAnimation("Right_bump", 0f);
						m_sideMoveData.Move(Mathf.Max(m_sideMoveData.GetSnappingValue(), DynamicPlatform.minX), sidestepSpeed);
					}
					else
					{
						PlayAnimation("Left_bump", 0f);
						m_sideMoveData.Move(Mathf.Min(m_sideMoveData.GetSnappingValue(), DynamicPlatform.maxX), sidestepSpeed);
					}
					PlayCollisionSound();
					result = COLLISION_DIRECTION.SIDE;
				}
				// While rolling under a sliding obstacle, each forward hit reports a slide to the
				// task manager.
				if (IsSlide())
				{
					gameManager.NotifyTaskManager_OnSlide();
				}
			}
		}
		else
		{
			slidingObstacle = false;
		}
		// Falling to height 0 or below while not rising snaps onto the platform node. This always
		// gives a foothold when nothing else caught the runner.
		if (m_pos.y <= 0f && m_verticalSpeed <= 0f)
		{
			nextPos = groundPos;
			m_pos.y = 0f;
			m_footholdObject = GetPlatform();
		}
		// With gravity active, OnGrounded runs on every grounded frame and OnTheAir receives
		// whatever the ground ray hit. With gravity off (jetpack, pogo rise, animator control or
		// skill), jumpOver is cleared instead.
		if (m_applyGravity)
		{
			if (isGrounded)
			{
				OnGrounded();
			}
			else
			{
				OnTheAir(TomInGameObject.GetTomInGameObject(raycastHit.collider));
			}
		}
		else
		{
			jumpOver = false;
		}
		UpdateVerticalSpeed(deltaTime);
		return result;
	}

	private void OnJustGrounded()
	{
		CreateEffect("FX_landing_smoke", 1f);
	}

	/// <summary>
	/// A null object passes, so a spring still launches when nothing was jumped over. Dead or
	/// tagging runners never count.
	/// </summary>
	private bool checkJumpItem(TomInGameObject obj)
	{
		if (IsDead())
		{
			return false;
		}
		if (tagging)
		{
			return false;
		}
		if (obj != null && !obj.IsActiveObject)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Runs on every grounded frame, not only at touchdown. It resets multi-jump and gliding.
	/// jumpData returns a jumped-over object only on the first landing frame after a tracked jump,
	/// because OnLanding stops checking afterwards.
	/// </summary>
	private void OnGrounded()
	{
		lastGroundedTime = Time.time;
		curMultiJumpCount = 0;
		gliding = false;
		// OnLanding also compares the foothold, so it must run after UpdatePhysics has set
		// m_footholdObject.
		TomInGameObject tomInGameObject = jumpData.OnLanding(m_footholdObject, m_pos);
		bool flag = checkJumpItem(tomInGameObject);
		if (flag)
		{
			if (tomInGameObject != null)
			{
				jumpOver = true;
				gameManager.NotifyTaskManager_OnJumpOver(tomInGameObject);
			}
			TomInGameItem tomInGameItem = m_footholdObject as TomInGameItem;
			// Landing on a spring launches a pogo jump, lays a special coin pattern and removes
			// the spring after 0.1 s.
			if (tomInGameItem != null && tomInGameItem.m_type == TomInGameObject.TYPE.Spring)
			{
				SetJump(JUMPTYPE.POGO);
				DynamicPlatform.Instance.m_builder.AddSpecialCoinPattern(m_pos, tomInGameItem.m_type, 0f, null);
				PlatformBuilder.PLATFORM_ARRANGE_TYPE curNormalPlatformType = ((ATBattleManager)BattleManager.Instance).GetCurNormalPlatformType();
				int num = 0;
				// Some platform types credit one fixed item id for the spring. FireKingdom and any
				// unlisted type credit nothing, because num stays 0.
				switch (curNormalPlatformType)
				{
				case PlatformBuilder.PLATFORM_ARRANGE_TYPE.CandyKingdom:
					num = 500043;
					break;
				case PlatformBuilder.PLATFORM_ARRANGE_TYPE.IceKingdom:
					num = 500072;
					break;
				case PlatformBuilder.PLATFORM_ARRANGE_TYPE.MountainKingdom:
					num = 500063;
					break;
				case PlatformBuilder.PLATFORM_ARRANGE_TYPE.BMO:
					num = 500063;
					break;
				case PlatformBuilder.PLATFORM_ARRANGE_TYPE.FireKingdom:
					break;
				}
				if (num > 0)
				{
					MonoSingleton<OngoingGameDataMgr>.instance.AddGainItem(num, 1L);
				}
				tomInGameItem.Disappear(0.1f);
			}
		}
	}

	private IEnumerator DieTest()
	{
		yield return new WaitForSeconds(0.1f);
		Damaged(10000f, true, true);
	}

	/// <summary>
	/// A freefall starts only when not already jumping, not on a jetpack, not rolling, and more
	/// than 0.2 s after the last grounded frame. jumpData is fed on every airborne frame.
	/// </summary>
	private void OnTheAir(TomInGameObject objectBelow)
	{
		if (!isJumping && m_movingType != MOVING_TYPE.JETPACK && Time.time - lastGroundedTime > 0.2f && !rolling)
		{
			SetJump(JUMPTYPE.FREEFALL);
		}
		jumpData.OnTheAir(objectBelow, m_pos);
	}

	public PlatformNode GetPlatform()
	{
		return onPlatform;
	}

	/// <summary>
	/// Main character only. The fractional part of normalizedTime gives the phase within the loop,
	/// and a sound or smoke puff fires when the last phase was before a mark and this phase is at
	/// or past it. Example: a phase change from 0.15 to 0.25 crosses 0.2 and plays one shoes step.
	/// </summary>
	private void CheckFootstepEvent()
	{
		if (!isMainCharacter)
		{
			return;
		}
		AnimatorStateInfo currentAnimatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		int shortNameHash = currentAnimatorStateInfo.shortNameHash;
		if (shortNameHash == Animator.StringToHash("shoes_run"))
		{
			// The shoes run has two step marks per loop, at 0.2 and about 0.733.
			float f = currentAnimatorStateInfo.normalizedTime - (float)(int)currentAnimatorStateInfo.normalizedTime;
			float[] array = new float[2] { 0.2f, 0.733333349f };
			for (int i = 0; i < array.Length; i++)
			{
				if (prevRunAnimTime < array[i] && f >= array[i])
				{
					SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "ShoesRun");
				}
			}
			prevRunAnimTime = f;
		}
		else if (shortNameHash == Animator.StringToHash("run"))
		{
			// The plain run has smoke marks at about 0.067 and 0.6. A wrap from a late phase to an
			// early one doesn't cross 0.067 on that frame.
			float runLoopTime = currentAnimatorStateInfo.normalizedTime - (float)(int)currentAnimatorStateInfo.normalizedTime;
			float[] smokeTimes = new float[2] { 0.0666666701f, 0.6f };
			for (int j = 0; j < smokeTimes.Length; j++)
			{
				if (prevRunAnimTime < smokeTimes[j] && runLoopTime >= smokeTimes[j])
				{
					CreateEffect("FX_foot_smoke", 1f);
				}
			}
			prevRunAnimTime = runLoopTime;
		}
	}

	/// <summary>
	/// Score grows by 20 per unit travelled and distance by 1 per unit. Only whole numbers are
	/// reported and the fractions carry over. Example: speed 15 with dt 0.02 moves 0.3 units and
	/// adds 6 score.
	/// </summary>
	protected void UpdateForwardPosition(float deltaTime)
	{
		float num = moveSpeed * deltaTime;
		float speed = moveSpeed * (deltaTime * 20f);
		if (num > 0f)
		{
			m_accumulatedScore += speed;
			m_accumulatedDistance += num;
			int wholeScore = (int)m_accumulatedScore;
			gameManager.AddScore(wholeScore);
			m_accumulatedScore -= (float)wholeScore;
			// Distance is credited only in NORMAL mode. The whole part is subtracted in every
			// mode, so in other modes it is dropped.
			int a = (int)m_accumulatedDistance;
			if (((ATBattleManager)BattleManager.Instance).GetMode() == ATBattleManager.MODE.NORMAL)
			{
				gameManager.AddDistance(a);
			}
			m_accumulatedDistance -= (float)(int)m_accumulatedDistance;
		}
		m_pos.z += num;
	}

	/// <summary>
	/// One frame of motion in this order. Read the frame-start pose and gravity, run input and buff
	/// handling while running or tagging, advance z and copy the lane x, and work out the new
	/// height. Then convert to world space, resolve physics, sweep for items, handle the finish,
	/// tick invincibility, and push the pose to the transform and shadow.
	/// </summary>
	protected virtual void UpdateRunning(float deltaTime)
	{
		prevPlatfromPos = m_pos;
		Vector3 upVector;
		Vector3 groundPos;
		Vector3 forward;
		Vector3 groundCenter;
		Vector3 right;
		platform.Convert(m_pos, out groundPos, out forward, out groundCenter, out right, out upVector, out gravity);
		if (running || tagging)
		{
			CheckFootstepEvent();
			ApplyJumping();
			ApplyRolling();
			ApplyLowHp();
			ApplyChangeObject();
			CheckLowHp();
			AddRushMagnetControll();
			if (!m_controlledByAnimator)
			{
				UpdateForwardPosition(deltaTime);
			}
			m_pos.x = m_sideMoveData.Get();
			checkTutorialAnimationStanding(deltaTime);
		}
		float num;
		// Pogo rise and shoes take their height from curves, and a finished curve turns the jump
		// into paraglide on the same frame.
		if (m_jumpType == JUMPTYPE.POGO || m_jumpType == JUMPTYPE.SHOES)
		{
			float y;
			bool flag = !GetNextPositionHeight(m_pos, out y);
			num = y;
			if (flag)
			{
				SetJump(JUMPTYPE.PARAGLIDE);
			}
		}
		else if (m_prevjumpType == JUMPTYPE.POGO && m_jumpType == JUMPTYPE.PARAGLIDE)
		{
			// The pogo descent also uses the curve. Its continue flag is ignored here, so gravity
			// logic ends it through grounding.
			float descentY;
			GetNextPositionHeight(m_pos, out descentY);
			num = descentY;
		}
		else
		{
			// Gravity-driven step: height plus vertical speed × dt.
			num = m_pos.y + m_verticalSpeed * deltaTime;
		}
		// Under the "tunnel_mini" platform the ceiling is jumpHeight. A step that would rise
		// through it keeps the runner 0.1 below the ceiling, or at its current height if that is
		// lower.
		float ceilingY = float.MaxValue;
		if (onPlatform != null)
		{
			ceilingY = ((!onPlatform.GetPlatformName().Equals("tunnel_mini")) ? float.MaxValue : TomInGameManager.ingameSetting.jumpHeight);
		}
		if (ceilingY != float.MaxValue && ceilingY > m_pos.y && ceilingY <= num)
		{
			m_pos.y = Mathf.Min(m_pos.y, ceilingY - 0.1f);
		}
		else
		{
			m_pos.y = num;
		}
		Vector3 nextPos;
		onPlatform = platform.Convert(m_pos, out nextPos, out forward, out groundCenter, out right, out upVector, out gravity);
		// The ground point under the new position, passed to UpdatePhysics as groundPos.
		Vector3 vector = nextPos - gravity * m_pos.y;
		COLLISION_DIRECTION cOLLISION_DIRECTION = UpdatePhysics(deltaTime, groundPos, ref nextPos, ref vector, forward, right, upVector);
		forwardAtHit = forward;
		if (running || tagging)
		{
			Vector3 moveDelta = nextPos - groundPos;
			float itemCheckRadius = sphereRadius;
			Vector3 itemCheckStart = groundPos + gravity * itemCheckRadius;
			// Items are swept along this frame's ground motion raised by sphereRadius. This is
			// done for the main character only, and not on frames that ended in a front collision.
			if (isMainCharacter && cOLLISION_DIRECTION != COLLISION_DIRECTION.FRONT)
			{
				CheckItems(itemCheckStart, itemCheckStart + moveDelta, itemCheckRadius);
			}
		}
		// Both z values go through UMath.ToHalfAdjust to 3 places before comparison, so
		// differences below that precision count as standing still.
		isForwardMoving = !(UMath.ToHalfAdjust(m_pos.z, 3) == UMath.ToHalfAdjust(prevPlatfromPos.z, 3));
		// Once IsFinish(31) holds, the runner steps toward lane 0, drops to the ground, loses
		// control and pauses abilities. HorMove needs control, so only the first such frame moves
		// a lane.
		if (((ATBattleManager)BattleManager.Instance).IsFinish(31f))
		{
			if (m_pos.x > 0f)
			{
				HorMove(true);
			}
			else if (m_pos.x < 0f)
			{
				HorMove(false);
			}
			if (m_pos.y > 0f)
			{
				SetPosition(new Vector3(GetPosition().x, 0f, GetPosition().z));
			}
			SetControllable(false);
			OnPauseAbility(true, true);
			((ATBattleManager)BattleManager.Instance).SetBarrenEnvironment(false);
		}
		// An active skill pins the runner to the ground.
		if (IsSkillActive())
		{
			m_pos.y = 0f;
		}
		UpdateInvincibleTime();
		UpdatePosition(this, m_pos, m_dir, m_up);
		if ((bool)m_shadow)
		{
			// The shadow sits on the ground under the biped, 0.2 along gravity.
			Vector3 shadowPos = vector + Vector3.ProjectOnPlane(m_biped.position - vector, gravity);
			m_shadow.transform.position = shadowPos + gravity * 0.2f;
			// The scale shrinks linearly from 0.7 on the ground to 0.35 at jumpHeight, and Lerp
			// holds it there above that height.
			m_shadow.transform.localScale = Vector3.one * 0.7f * Mathf.Lerp(1f, 0.5f, Vector3.Distance(vector, base.transform.position) / TomInGameManager.ingameSetting.jumpHeight);
		}
	}

	public void ResetInvincibleTime()
	{
		invincibleDuration = 0f;
		invincibleTime = 0f;
		bumpInvincibleDuration = 0f;
		bumpInvincibleTime = 0f;
		SetInvincible(false);
		SetBumpInvincible(false);
	}

	/// <summary>
	/// Elapsed at exactly 0 marks the first frame and turns the flag on. When elapsed reaches the
	/// duration, both values reset to 0 and the flag turns off. Example: 1 s at 60 fps switches off
	/// after about 60 frames.
	/// </summary>
	private void UpdateInvincibleTime()
	{
		if (invincibleDuration > 0f)
		{
			if (invincibleTime == 0f)
			{
				SetInvincible(true);
			}
			invincibleTime += Time.deltaTime;
			if (invincibleTime >= invincibleDuration)
			{
				invincibleTime = (invincibleDuration = 0f);
				SetInvincible(false);
			}
		}
		if (bumpInvincibleDuration > 0f)
		{
			if (bumpInvincibleTime == 0f)
			{
				SetBumpInvincible(true);
			}
			bumpInvincibleTime += Time.deltaTime;
			if (bumpInvincibleTime >= bumpInvincibleDuration)
			{
				bumpInvincibleTime = (bumpInvincibleDuration = 0f);
				SetBumpInvincible(false);
			}
		}
	}

	/// <summary>
	/// The centre-line pose is refreshed before the base class applies the runner's own pose.
	/// </summary>
	protected override void UpdatePosition(InGameObject obj, Vector3 pos, Vector3 forward, Vector3 up)
	{
		UpdateOriginalPosition(m_pos, m_dir, m_up);
		base.UpdatePosition(obj, pos, forward, up);
	}

	/// <summary>
	/// Zeroing x and y gives the centre line at the runner's z. originalRot composes the platform's
	/// orientation there with the runner's own facing.
	/// </summary>
	private void UpdateOriginalPosition(Vector3 pos, Vector3 forward, Vector3 up)
	{
		pos.x = 0f;
		pos.y = 0f;
		Vector3 upVector;
		Vector3 platformForward;
		Vector3 platformUp;
		Vector3 right;
		Vector3 groundPos;
		Vector3 gravityDir;
		DynamicPlatform.Instance.Convert(pos, out upVector, out platformForward, out platformUp, out right, out groundPos, out gravityDir);
		originalPos = upVector;
		originalRot = Quaternion.LookRotation(platformForward, platformUp) * Quaternion.LookRotation(forward, up);
	}

	public Vector3 GetOriginalPos()
	{
		return originalPos;
	}

	public Quaternion GetOriginalRot()
	{
		return originalRot;
	}

	/// <summary>
	/// Classifies a contact from its normal. Normals more than 135° from forward are frontal,
	/// unless the collider is named "Slide" and the runner is rolling. Otherwise a lateral move
	/// within 60° of pushing into the surface is a side bump.
	/// </summary>
	private COLLISION_DIRECTION CheckCollider(Vector3 moveVector, Collider collider, Vector3 normal, Vector3 forward, Vector3 right)
	{
		if (collider != null && !collider.isTrigger)
		{
			float num = Vector3.Angle(forward, normal);
			Vector3 vector = Vector3.Project(moveVector, right);
			bool flag = num > 135f;
			if (flag)
			{
				slidingObstacle = collider.name.Contains("Slide");
				if (!slidingObstacle || !rolling)
				{
					return FrontCollision(collider.transform);
				}
				if (IsSlide())
				{
					gameManager.NotifyTaskManager_OnSlide();
				}
			}
			else if (Vector3.Angle(-normal, vector) < 60f)
			{
				if (Vector3.Dot(-normal, right) > 0f)
				{
					PlayAnimation("Right_bump", 0f);
				}
				else
				{
					PlayAnimation("Left_bump", 0f);
				}
				PlayCollisionSound();
				return COLLISION_DIRECTION.SIDE;
			}
		}
		return COLLISION_DIRECTION.NONE;
	}

	private void PlayCollisionSound()
	{
		if (isMainCharacter)
		{
			SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "Collision");
		}
	}

	private void SetRushMagnet(bool on)
	{
		SetRush(on);
		SetMagnet(on);
	}

	/// <summary>
	/// Turning on is refused while dead. Turning off is refused while any magnet ability is still
	/// executing, so overlapping sources keep the magnet on.
	/// </summary>
	public void SetMagnet(bool on)
	{
		if ((on && IsDead()) || (!on && (IsExecutingAbility(ItemTableMgr.Ability_Effect.Magnet) || IsExecutingAbility(ItemTableMgr.Ability_Effect.AddMagnet) || IsExecutingAbility(ItemTableMgr.Ability_Effect.RushMagnet) || IsExecutingAbility(ItemTableMgr.Ability_Effect.ScoreMagnet))))
		{
			return;
		}
		isMagnetOn = on;
		if (isMagnetOn)
		{
			if (ActiveBuff(ItemTableMgr.Ability_Effect.AddMagnet))
			{
				// The AddMagnet range is its value / 100, rounded to 2 places, and takes priority
				// over Magnet's raw value. If neither buff is active, the previous range stays.
				magnetRange = ZenvoMex.Utils.RoundValue(GetBuff(ItemTableMgr.Ability_Effect.AddMagnet, 0).GetMainValue() * 0.01f, 2);
			}
			else if (ActiveBuff(ItemTableMgr.Ability_Effect.Magnet))
			{
				magnetRange = GetBuff(ItemTableMgr.Ability_Effect.Magnet, 0).GetMainValue();
			}
			// Any range under 1 falls back to 10.
			if (magnetRange < 1f)
			{
				magnetRange = 10f;
			}
			AttachEffect("FX_Magnet", 0f, GetAttachEffectPos());
			SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "MagnetEffect");
		}
		else
		{
			DetachEffect("FX_Magnet");
		}
	}

	private void CancelMagnet()
	{
		CancelBuff(ItemTableMgr.Ability_Effect.Magnet, false);
		CancelBuff(ItemTableMgr.Ability_Effect.AddMagnet, false);
		CancelBuff(ItemTableMgr.Ability_Effect.RushMagnet, false);
		CancelBuff(ItemTableMgr.Ability_Effect.ScoreMagnet, false);
		isMagnetOn = false;
		DetachEffect("FX_Magnet");
	}

	/// <summary>
	/// Turning on is refused while dead, and turning off is refused while the Invincible ability
	/// executes. Every accepted change re-evaluates vulnerability.
	/// </summary>
	private void SetInvincible(bool on)
	{
		if ((!on || !IsDead()) && (on || !IsExecutingAbility(ItemTableMgr.Ability_Effect.Invincible)))
		{
			invincible = on;
			if (on)
			{
				float num = 0f;
				float scale = 1f;
				ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(GetID());
				if (itemData.characterType == ItemTableMgr.CharacterType.Finn)
				{
					num = 0f;
				}
				else if (itemData.characterType == ItemTableMgr.CharacterType.Jake)
				{
					num = 0.25f;
					scale = 0.6f;
				}
				else if (itemData.characterType == ItemTableMgr.CharacterType.Bublegum)
				{
					num = 0f;
				}
				AttachEffect("FX_Bumpinvincible", 0f, GetAttachEffectPos());
			}
			else
			{
				DetachEffect("FX_Bumpinvincible");
			}
			CheckInvincibleState();
		}
	}

	private void CancelInvincible()
	{
		CancelBuff(ItemTableMgr.Ability_Effect.Invincible, false);
		invincible = false;
		DetachEffect("FX_Bumpinvincible");
		CheckInvincibleState();
	}

	private void SetBumpInvincible(bool on)
	{
		if (!on || !IsDead())
		{
			isBumpInvincible = on;
			if (on)
			{
				AttachEffect("FX_Bumpinvincible", 0f, GetAttachEffectPos());
			}
			else
			{
				DetachEffect("FX_Bumpinvincible");
			}
			CheckInvincibleState();
		}
	}

	private void SetInvincibleEditorMode(bool on)
	{
		invincibleEditorMode = on;
		CheckInvincibleState();
	}

	/// <summary>
	/// Turning off is refused while Rush, AddRush or RushMagnet still executes. Each accepted
	/// change updates blur and vulnerability.
	/// </summary>
	private void SetRush(bool on)
	{
		if ((!on || !IsDead()) && (on || !IsExecutingAbility(ItemTableMgr.Ability_Effect.Rush)) && (on || !IsExecutingAbility(ItemTableMgr.Ability_Effect.AddRush)) && (on || !IsExecutingAbility(ItemTableMgr.Ability_Effect.RushMagnet)))
		{
			// A real on→off change grants 2 s of bump invincibility, which covers the moment rush
			// ends.
			if (!on && isRush != on)
			{
				SetBumpInvincibleTime(2f);
			}
			isRush = on;
			string text = "FX_Bodyspeed";
			if (on)
			{
				NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_SpeedUp);
				AttachEffect(text, 0f, Vector3.zero);
			}
			else
			{
				DetachEffect(text);
			}
			CheckBlurState();
			CheckInvincibleState();
		}
	}

	/// <summary>
	/// A forced reset that bypasses the guards in SetRush. It also cancels speed-up and grants no
	/// bump invincibility.
	/// </summary>
	private void CancelRush()
	{
		CancelSpeedUp();
		CancelBuff(ItemTableMgr.Ability_Effect.AddRush, false);
		CancelBuff(ItemTableMgr.Ability_Effect.Rush, false);
		CancelBuff(ItemTableMgr.Ability_Effect.RushMagnet, false);
		isRush = false;
		string text = "FX_Bodyspeed";
		DetachEffect(text);
		CheckBlurState();
		CheckInvincibleState();
	}

	private void SetSpeedUp(bool on)
	{
		if (!on || !IsDead())
		{
			isSpeedUp = on;
			if (on)
			{
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "SpeedUpEffect");
			}
			CheckBlurState();
		}
	}

	private void CancelSpeedUp()
	{
		CancelBuff(ItemTableMgr.Ability_Effect.SpeedUp, false);
		isSpeedUp = false;
		CheckBlurState();
	}

	/// <summary>
	/// Raises or drops the shield. Raising it also heals by the AddHpShield buff value when that
	/// value is positive.
	/// </summary>
	private void SetHpShield(bool on)
	{
		SetProtect(on);
		if (on)
		{
			float buffValue = GetBuffValue(ItemTableMgr.Ability_Effect.AddHpShield);
			if (buffValue > 0f)
			{
				TomInGameManager.ShowHUDText("Heal +" + buffValue, Tangent.Game.Buff.ColorType.Red);
				Heal(buffValue);
			}
		}
	}

	/// <summary>
	/// Effect height depends on character type: Jake 0.4, Bubblegum and Marceline 1.2, others 0.6.
	/// isProtect is written last, so the break check sees whether a shield was up.
	/// </summary>
	private void SetProtect(bool on)
	{
		if (on)
		{
			float y = 0.6f;
			ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(GetID());
			if (itemData.characterType == ItemTableMgr.CharacterType.Finn)
			{
				y = 0.6f;
			}
			else if (itemData.characterType == ItemTableMgr.CharacterType.Jake)
			{
				y = 0.4f;
			}
			else if (itemData.characterType == ItemTableMgr.CharacterType.Bublegum)
			{
				y = 1.2f;
			}
			else if (itemData.characterType == ItemTableMgr.CharacterType.Marceline)
			{
				y = 1.2f;
			}
			AttachEffect("FX_Shield", 0f, Vector3.up * y);
		}
		else
		{
			DetachEffect("FX_Shield");
			// The shield-break effect plays only when a raised shield is turned off.
			if (!on && isProtect)
			{
				BreakShield();
			}
		}
		isProtect = on;
	}

	private void CancelProtect()
	{
		CancelBuff(ItemTableMgr.Ability_Effect.GetShieldPoint, false);
		CancelBuff(ItemTableMgr.Ability_Effect.AddHpShield, false);
		isProtect = false;
		DetachEffect("FX_Shield");
	}

	private void BreakShield()
	{
		AttachEffect("FX_Shieldchip", 1f, Vector3.up * sphereRadius);
	}

	/// <summary>
	/// Updates the flag and the double effect on every live item marked as double-coin.
	/// </summary>
	private void SetDoubleCoin(bool on)
	{
		isDoubleCoin = on;
		for (int i = 0; i < TomInGameItem.m_items.Count; i++)
		{
			if (TomInGameItem.m_items[i].isDoubleCoin)
			{
				TomInGameItem.m_items[i].SetDoubleEffect(on);
			}
		}
	}

	private void CancelDoubleCoin()
	{
		SetDoubleCoin(false);
	}

	private void SetDoubleScore(bool on)
	{
		isDoubleScore = on;
		for (int i = 0; i < TomInGameItem.m_items.Count; i++)
		{
			if (TomInGameItem.m_items[i].isDoubleScore)
			{
				TomInGameItem.m_items[i].SetDoubleEffect(on);
			}
		}
	}

	private void CancelDoubleScore()
	{
		SetDoubleScore(false);
	}

	/// <summary>
	/// On picks one of three boosts (Range(1, 4) gives 1 to 3) and remembers it. Off reverses the
	/// remembered boost. The random draw happens on every call, but only on-calls use it.
	/// </summary>
	private void SetBigScore(bool on)
	{
		int num = UnityEngine.Random.Range(1, 4);
		if (on)
		{
			bigscorerandomid = num;
			switch (num)
			{
			case 1:
				SetMagnet(on);
				break;
			case 2:
				SetRush(on);
				break;
			case 3:
				SetDoubleScore(on);
				break;
			}
		}
		else
		{
			switch (bigscorerandomid)
			{
			case 1:
				SetMagnet(on);
				break;
			case 2:
				SetRush(on);
				break;
			case 3:
				SetDoubleScore(on);
				break;
			}
		}
	}

	private void CancelBigScore()
	{
		SetBigScore(false);
	}

	/// <summary>
	/// Heals by the acquired item's first enhance Value2 × buff value / 10000, truncated, then
	/// clears the acquired id. Items without ability rows are skipped.
	/// </summary>
	public void SetTransferHpScore(float id, int triggerid)
	{
		ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(GetAcquireItem());
		if (itemData.ListItemAbility.Count > 0 && itemData.ListItemAbility[0].ListItemAbilityEnhanceValue.Count > 0)
		{
			ItemAbilityValueInfo itemAbilityValueInfo = itemData.ListItemAbility[0].ListItemAbilityEnhanceValue[0];
			float buffValue = GetBuffValue(ItemTableMgr.Ability_Effect.TransferHpScore);
			// Example: a Value2 of 500 with a buff of 2000 heals 100.
			float num = (int)((float)itemAbilityValueInfo.Value2 * (buffValue / 10000f));
			BattleManager.Instance.UpdateHP(num, this);
			TomInGameManager.ShowHUDText("Heal +" + num, Tangent.Game.Buff.ColorType.Red);
			SetAcquireItem(0);
		}
	}

	public void SetAcquireItem(int id)
	{
		AcquireItemid = id;
	}

	private int GetAcquireItem()
	{
		return AcquireItemid;
	}

	/// <summary>
	/// Same formula as SetTransferHpScore, but the result is added to the score instead of HP.
	/// </summary>
	public void SetTransferScoreHp(float id, int triggerid)
	{
		ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(GetAcquireItem());
		if (itemData.ListItemAbility.Count > 0 && itemData.ListItemAbility[0].ListItemAbilityEnhanceValue.Count > 0)
		{
			ItemAbilityValueInfo itemAbilityValueInfo = itemData.ListItemAbility[0].ListItemAbilityEnhanceValue[0];
			float buffValue = GetBuffValue(ItemTableMgr.Ability_Effect.TransferScoreHp);
			int num = (int)((float)itemAbilityValueInfo.Value2 * (buffValue / 10000f));
			MonoSingleton<OngoingGameDataMgr>.instance.AddScore(num);
			TomInGameManager.ShowHUDText("Score +" + num, Tangent.Game.Buff.ColorType.Yellow);
			SetAcquireItem(0);
		}
	}

	public void SetBuddyBtnPress(bool on)
	{
		isbtnPress = on;
		CheckBlurState();
	}

	public void SetBuddyBtnClick(bool on)
	{
		isbtnClick = on;
	}

	/// <summary>
	/// Launching the skill cancels every other running ability first.
	/// </summary>
	private void ActiveSkill(bool on)
	{
		if (on && IsDead())
		{
			return;
		}
		if (on && m_skill != null)
		{
			CancelAbility();
			m_skill.ExcuteSkill();
		}
	}

	/// <summary>
	/// The runner is vulnerable only when none of invincible, rush, bump invincibility, editor
	/// invincibility or an active skill applies.
	/// </summary>
	public void CheckInvincibleState()
	{
		SetVulnerable(!(invincible || isRush || isBumpInvincible || invincibleEditorMode || IsSkillActive()));
	}

	/// <summary>
	/// Radial blur runs during rush, speed-up or a held buddy button, but never while dead.
	/// </summary>
	public bool CheckBlurState()
	{
		bool flag = (isRush || isSpeedUp || isbtnPress) && !IsDead();
		ATEffectAnimator.RadialBlur(flag);
		return flag;
	}

	public void OnExpireRunningItem(int nID)
	{
	}

	/// <summary>
	/// Attachment points differ by character. Marceline and LemonGrab use Dummy002, Flame carries a
	/// pair with the "_L" copy on Dummy002, and the rest use Dummy001. finish skips the shooting
	/// clips.
	/// </summary>
	public void AttachWeapon(bool finish = false)
	{
		if (!IsDead())
		{
			string weapon = GetParameter().GetWeapon();
			if (weapon != null)
			{
				if (m_character == TomRunnerController.Character.Marceline || m_character == TomRunnerController.Character.LemonGrab)
				{
					Attach(weapon, "Dummy002");
				}
				else if (m_character == TomRunnerController.Character.Flame)
				{
					Attach(weapon, "Dummy001");
					Attach(string.Format("{0}_L", weapon), "Dummy002");
				}
				else
				{
					Attach(weapon, "Dummy001");
				}
			}
			if (!finish)
			{
				PlayAnimation("shooting_run");
				PlayAnimation("shooting_move_forward");
			}
		}
	}

	public void AttachParachute()
	{
		if (!IsDead() && !paragrade)
		{
			paragrade = true;
			Attach("Obj_Parachute", "Dummy001", true);
		}
	}

	public void DetachPrachute()
	{
		if (paragrade)
		{
			Detach("Obj_Parachute");
		}
		paragrade = false;
	}

	public void DetachWeapon()
	{
		string weapon = GetParameter().GetWeapon();
		if (weapon != null)
		{
			Detach(weapon);
			if (m_character == TomRunnerController.Character.Flame)
			{
				Detach(string.Format("{0}_L", weapon));
			}
		}
		PlayAnimation("run");
		PlayAnimation("blank");
	}

	public void PlayAnimationFromStart(string state)
	{
		PlayAnimation(state, 0.2f, 0f);
	}

	/// <summary>
	/// curAniState keeps the unprefixed name, which SetMovingType replays when gear changes. The
	/// state then gets the moving-type prefix, so callers pass base names, and the buddy mirrors
	/// the prefixed state.
	/// </summary>
	public void PlayAnimation(string state, float transitionDuration = 0.2f, float normalizedTime = float.NegativeInfinity, int layer = -1)
	{
		curAniState = state;
		switch (m_movingType)
		{
		case MOVING_TYPE.SHOES:
			state = "shoes_" + state;
			break;
		case MOVING_TYPE.BOARD:
			state = "board_" + state;
			break;
		case MOVING_TYPE.JETPACK:
			state = "jetpack_" + state;
			break;
		}
		SetBuddyState(state);
		if ((bool)animator)
		{
			// A zero transition plays instantly, and any other value cross-fades over that
			// duration.
			if (transitionDuration != 0f)
			{
				animator.CrossFade(state, transitionDuration, layer, normalizedTime);
			}
			else
			{
				animator.Play(state, layer, normalizedTime);
			}
		}
	}

	/// <summary>
	/// Checks only the state the Animator is transitioning into, so it is false once the transition
	/// has finished.
	/// </summary>
	public bool IsPlayAnimation(string state)
	{
		return animator.GetNextAnimatorStateInfo(0).IsName(state);
	}

	public void PlayAnimationWithoutMovingType(string state, float transitionDuration = 0.2f, float normalizedTime = float.NegativeInfinity, int layer = -1)
	{
		curAniState = state;
		if ((bool)animator)
		{
			if (transitionDuration != 0f)
			{
				animator.CrossFade(state, transitionDuration, layer, normalizedTime);
			}
			else
			{
				animator.Play(state, layer, normalizedTime);
			}
		}
	}

	/// <summary>
	/// Returns the first moving-type flag that is on, in enum order, or FOOT when none is.
	/// </summary>
	public MOVING_TYPE m_movingType
	{
		get
		{
			for (int i = 0; i < 4; i++)
			{
				if (m_movingTypeOn[i])
				{
					return (MOVING_TYPE)i;
				}
			}
			return MOVING_TYPE.FOOT;
		}
	}

	private void AttachBoard()
	{
		if ((bool)currentBoard)
		{
			currentBoard.gameObject.SetActive(true);
		}
		if (bikeTrailEnabled)
		{
			AttachEffect("FX_StarTrail", 0f, default(Vector3));
		}
	}

	private void DetachBoard()
	{
		if ((bool)currentBoard)
		{
			currentBoard.gameObject.SetActive(false);
		}
		if (bikeTrailEnabled)
		{
			DetachEffect("FX_StarTrail");
		}
	}

	public void OnMegaHeadStart(float remainSecs)
	{
		if (m_movingType != MOVING_TYPE.JETPACK)
		{
			SetMovingType(MOVING_TYPE.JETPACK, true, remainSecs);
		}
		else
		{
			DynamicPlatform.Instance.m_builder.UpdateJetpackDuration(remainSecs);
		}
	}

	/// <summary>
	/// Captures the old type, flips one flag, removes the gear of an old type that is no longer on
	/// top, and attaches the gear of the new top type. A jetpack toggles wide FOV. Turning the
	/// jetpack on also clears the jump type and lays a jetpack coin pattern for the duration.
	/// </summary>
	private void SetMovingType(MOVING_TYPE m, bool on, float duration = 0f)
	{
		// This local hides the property. m_movingType is the old type, and this.m_movingType is
		// the type after the flag change.
		MOVING_TYPE m_movingType = this.m_movingType;
		if (m == MOVING_TYPE.JETPACK)
		{
			ATEffectAnimator.WideFOV(on);
		}
		// Flags below MAX are the only ones stored, because m_movingTypeOn has four entries.
		m_movingTypeOn[(int)m] = on;
		if (m_movingType == MOVING_TYPE.SHOES && this.m_movingType != MOVING_TYPE.SHOES)
		{
			Detach("LShoeForAttachment");
			Detach("RShoeForAttachment");
		}
		if (m_movingType == MOVING_TYPE.JETPACK && this.m_movingType != MOVING_TYPE.JETPACK)
		{
			Detach("JetpackForAttachment");
		}
		if (m_movingType == MOVING_TYPE.BOARD && this.m_movingType != MOVING_TYPE.BOARD)
		{
			DetachBoard();
		}
		switch (this.m_movingType)
		{
		case MOVING_TYPE.SHOES:
			Attach("LShoeForAttachment", "Dummy_Shoes_L");
			Attach("RShoeForAttachment", "Dummy_Shoes_R");
			break;
		case MOVING_TYPE.BOARD:
			AttachBoard();
			break;
		// The jump type is set directly rather than through SetJump, which returns early while the
		// jetpack is on.
		case MOVING_TYPE.JETPACK:
			SetJumpType(JUMPTYPE.NONE);
			DynamicPlatform.Instance.m_builder.AddSpecialCoinPattern(m_pos, TomInGameObject.TYPE.Jetpack, duration, null);
			break;
		}
		animator.SetInteger("MovingType", (int)this.m_movingType);
		// Switching off replays the current clip under the new prefix when grounded, or starts a
		// freefall when airborne on foot. Switching on plays "start" for a board and "run"
		// otherwise.
		if (!on)
		{
			if (isGrounded)
			{
				PlayAnimation(curAniState);
			}
			else if (this.m_movingType == MOVING_TYPE.FOOT)
			{
				SetJump(JUMPTYPE.FREEFALL);
			}
		}
		else if (this.m_movingType == MOVING_TYPE.BOARD)
		{
			PlayAnimation("start");
		}
		else
		{
			PlayAnimation("run");
		}
	}

	private bool isShoesOn
	{
		get
		{
			return m_movingTypeOn[2];
		}
	}

	private bool isJetpackOn
	{
		get
		{
			return m_movingTypeOn[0];
		}
	}

	private TomRunnerController.Parameter GetParameter()
	{
		return (TomRunnerController.Parameter)base.GetParameter();
	}

	public void SetNormalSpeedDuration(float d)
	{
		normalSpeedDuration = d;
	}

	/// <summary>
	/// Sets the speed target each running frame according to the control mode. The speed controller
	/// then blends toward it.
	/// </summary>
	private void KeepSpeed()
	{
		float z = GetPosition().z;
		float num = 0f;
		switch (m_controlMode)
		{
		// In a reward wave, battle mode just follows the distance speed.
		case ATBattleManager.MODE.BATTLE:
			if (((ATBattleManager)BattleManager.Instance).GetModeWave(m_controlMode).IsReward())
			{
				SetSpeed(GetSpeedAt(GetPosition().z), normalSpeedDuration);
				break;
			}
			List<InGameObject> hostileObjects = BattleManager.Instance.GetHostileObjects(this);
			// targetZ is the nearest non-rush mob ahead. With none, it stays float.MaxValue, the
			// gap is hugely negative, and the runner heads for 2 × speedDuringBattle.
			float targetZ = float.MaxValue;
			for (int i = 0; i < hostileObjects.Count; i++)
			{
				ATMob aTMob = hostileObjects[i] as ATMob;
				if (aTMob != null && !aTMob.CheckAIType(typeof(RushAI)))
				{
					float mobZ = aTMob.GetPosition().z;
					if (mobZ < targetZ && mobZ > z)
					{
						targetZ = mobZ;
					}
				}
			}
			float range = GetRange();
			// The target is pulled back by the weapon range × battleSpeedDownRangeRatio, so the
			// runner holds short of the mob.
			targetZ -= range * TomInGameManager.ingameSetting.battleSpeedDownRangeRatio;
			float distancePastTarget = z - targetZ;
			float backwardDistanceInBattle = TomInGameManager.ingameSetting.backwardDistanceInBattle;
			// The blend time is 1 / |gap| clamped to 0.1..1 s. Example: a gap of 4 gives 0.25 s.
			float duration = Mathf.Clamp(1f / Mathf.Abs(distancePastTarget), 0.1f, 1f);
			// Too far past the target, the runner backs off at backwardSpeedDuringBattle, or stops
			// when at or behind the back-step limit. Behind the target, speed rises from 1× to 2×
			// speedDuringBattle as the gap grows to the range. Within the band it stops.
			if (distancePastTarget > backwardDistanceInBattle)
			{
				if (((ATBattleManager)BattleManager.Instance).GetBackStepLimit().z >= GetPosition().z)
				{
					m_speedController.Set(0f, duration);
				}
				else
				{
					m_speedController.Set(0f - TomInGameManager.ingameSetting.backwardSpeedDuringBattle, duration);
				}
			}
			else if (distancePastTarget < 0f)
			{
				num = Mathf.Lerp(1f, 2f, (0f - distancePastTarget) / range) * TomInGameManager.ingameSetting.speedDuringBattle;
				m_speedController.Set(num, duration);
			}
			else
			{
				m_speedController.Set(0f, duration);
			}
			break;
		// Tagging slows to 0 over 0.8 s. When IsFinish(30) holds or the runner is dead, it stops
		// over 1.5 s. Otherwise it follows the distance speed unless a skill has started.
		case ATBattleManager.MODE.NORMAL:
			if (tagging)
			{
				SetSpeed(0f, 0.8f);
			}
			else
			{
				tagtime = 0f;
				if (((ATBattleManager)BattleManager.Instance).IsFinish(30f) || IsDead())
				{
					SetSpeed(0f, 1.5f);
				}
				else if (m_skill == null || !m_skill.IsStartSkill())
				{
					SetSpeed(GetSpeedAt(GetPosition().z), normalSpeedDuration);
				}
			}
			break;
		// Same as NORMAL without tagging, plus the coin wave's speed increase.
		case ATBattleManager.MODE.COIN:
		{
			float increaseSpeed = ((ATBattleManager)BattleManager.Instance).GetCoinModeWave().GetIncreaseSpeed();
			if (((ATBattleManager)BattleManager.Instance).IsFinish(30f) || IsDead())
			{
				SetSpeed(0f, 1.5f);
			}
			else if (m_skill == null || !m_skill.IsStartSkill())
			{
				SetSpeed(GetSpeedAt(GetPosition().z) + increaseSpeed, normalSpeedDuration);
			}
			break;
		}
		// CHASE only re-arms max mode after a blend ends, so speed keeps following z.
		case ATBattleManager.MODE.CHASE:
			m_speedController.CheckMaxSpeed();
			break;
		case ATBattleManager.MODE.RUSH:
		{
			// Whenever the weight exceeds chaseMinSpeed, it is set back to that value, otherwise
			// it grows by dt. Lerp then blends speed between 0 and max speed plus the rush wave's
			// increase. Example: weight 0.5, max 20 and increase 4 give 12.
			if (rushreturnspeedtime > TomInGameManager.ingameSetting.chaseMinSpeed)
			{
				rushreturnspeedtime = TomInGameManager.ingameSetting.chaseMinSpeed;
			}
			else
			{
				rushreturnspeedtime += Time.deltaTime;
			}
			float rushIncreaseSpeed = ((ATBattleManager)BattleManager.Instance).GetRushModeWave().GetIncreaseSpeed();
			num = Mathf.Lerp(0f, m_speedController.GetMaxSpeed() + rushIncreaseSpeed, rushreturnspeedtime);
			SetSpeed(num, 0.5f);
			break;
		}
		// Falling into the water stops at once. Otherwise speed is max speed plus the wave's
		// increase.
		case ATBattleManager.MODE.WATERLINE:
			if (((ATBattleManager)BattleManager.Instance).GetWaterLineModeWave().IsFallWater())
			{
				SetSpeed(0f, 0f);
				break;
			}
			float waterLineIncreaseSpeed = ((ATBattleManager)BattleManager.Instance).GetWaterLineModeWave().GetIncreaseSpeed();
			SetSpeed(m_speedController.GetMaxSpeed() + waterLineIncreaseSpeed, 0.5f);
			break;
		}
	}

	/// <summary>
	/// Does nothing while paused. Movement runs first, then per-second drain and the speed target,
	/// then death handling, then the finish sequence.
	/// </summary>
	protected override void OnUpdate()
	{
		if (TimeManager.IsPaused())
		{
			return;
		}
		float deltaTime = Time.deltaTime;
		if (skillCooltime > 0f && m_controlMode == ATBattleManager.MODE.NORMAL)
		{
			skillCooltime -= deltaTime;
		}
		UpdateRunning(deltaTime);
		// Drain applies only while running, outside the gold episode, when the parameter allows
		// it, with HP above 0, outside reward waves of non-NORMAL modes, and not during portal
		// clips. It is amount per second × dt and counts as hunger.
		if (running || tagging)
		{
			if (running && !MonoSingleton<PlayerData>.instance.IsGoldEpisode)
			{
				bool num = ((m_controlMode != ATBattleManager.MODE.NORMAL) ? ((ATBattleManager)BattleManager.Instance).GetModeWave(m_controlMode).IsReward() : false);
				if (GetParameter().GetAbleReduce() && GetHP() > 0f && !num && checkNotReduceHpAnimation())
				{
					Damaged(Time.deltaTime * GetReduceHP(), true, true);
				}
			}
			KeepSpeed();
		}
		// In a virtual-HP mode, running out exits the portal instead of dying.
		if (IsDead())
		{
			if (IsPortalSystemAbility() && !MonoSingleton<PlayerData>.instance.IsGoldEpisode)
			{
				((TomInGameManager)InGameManager.Instance).OnExitingFromPortal(null);
				ATEffectAnimator.Twirl(false, 1f);
			}
			else if (m_state != State.Death)
			{
				// The first dead frame enters Death, pauses abilities and starts the hunger or
				// attacked death. Any earlier death coroutine is stopped first.
				SetState(State.Death);
				if (DeathAni != null)
				{
					StopCoroutine(DeathAni);
				}
				OnPauseAbility(true, true);
				DeathAni = ProcessDeathAni((!bHunger) ? DEATH_TYPE.ATTACKED : DEATH_TYPE.HUNGER);
				StartCoroutine(DeathAni);
			}
		}
		// Runs once when IsFinish(0) first holds. It stops coroutines, stops the runner, plays the
		// ending, sets the last platform node's animated children to idle, and then either
		// finishes through the battle manager for cut scenes or shows the finish text and finishes
		// here.
		if (((ATBattleManager)BattleManager.Instance).IsFinish(0f) && m_state != State.Finish)
		{
			StopAllCoroutines();
			if (m_character == TomRunnerController.Character.Marceline)
			{
				AttachWeapon(finish: true);
			}
			SetState(State.Finish);
			StopRunning();
			PlayAnimation("CutSceneEnding");
			PlatformNode episodeLastPlatformNode = DynamicPlatform.Instance.GetEpisodeLastPlatformNode();
			if (episodeLastPlatformNode != null)
			{
				Transform transform = episodeLastPlatformNode.transform;
				for (int j = 0; j < transform.childCount; j++)
				{
					Animator component = transform.GetChild(j).GetComponent<Animator>();
					if (component != null)
					{
						component.Play("Idle");
					}
				}
			}
			if (((ATBattleManager)BattleManager.Instance).IsCutScene())
			{
				((ATBattleManager)BattleManager.Instance).FinishGame();
			}
			else
			{
				ATEffectAnimator.SetText(LocalizationMgr.GetMessage(11114));
				FinishGame();
			}
		}
	}

	/// <summary>
	/// Drain is skipped while the last requested clip is a portal transition.
	/// </summary>
	private bool checkNotReduceHpAnimation()
	{
		if (curAniState == "PortalIn")
		{
			return false;
		}
		if (curAniState == "PortalOut")
		{
			return false;
		}
		return true;
	}

	public void FinishGame()
	{
		gameManager.OnEpisodeFinish(this);
	}

	/// <summary>
	/// Ignored during a skill, editor invincibility, tagging, or when IsFinish(30) holds. It
	/// records whether the cause was hunger and applies the loss through BattleManager, passing
	/// m_ai for non-hunger damage. It returns false in every case.
	/// </summary>
	private bool Damaged(float amount, bool byHunger, bool drainReduce = false)
	{
		if (IsSkillActive() || invincibleEditorMode || tagging || ((ATBattleManager)BattleManager.Instance).IsFinish(30f))
		{
			return false;
		}
		bHunger = byHunger;
		// drainReduce is passed through unchanged. OnUpdate's drain sets it true, while collision
		// damage uses the default false.
		BattleManager.Instance.UpdateHP(0f - amount, this, (!bHunger) ? m_ai : null, drainReduce);
		return false;
	}

	public void SetPet(ATPet pet)
	{
		m_pet = pet;
	}

	/// <summary>
	/// Entering a portal stops the runner, moves it toward targetPos with the z distance as Move's
	/// third argument, gives control to the animator and locks input.
	/// </summary>
	public void OnEnteringPortal(Vector3 targetPos)
	{
		StopRunning();
		Vector3 vector = GetPosition();
		Move(targetPos, Vector3.forward, Mathf.Abs(targetPos.z - vector.z));
		SetControlledByAnimator(true);
		PlayAnimation("PortalIn");
		SetControllable(false);
	}

	/// <summary>
	/// Stores where normal mode should resume, together with the in-game centre and rotation.
	/// </summary>
	public void RememberCurPosbyEnterPortal(bool ingameStart)
	{
		TomInGameManager tomInGameManager = (TomInGameManager)InGameManager.Instance;
		PlatformNode node = DynamicPlatform.Instance.GetNode(tomInGameManager.GetPlatformCenter());
		float num = ((node == null) ? 0f : (node.GetMax().z - tomInGameManager.GetPlatformCenter().z));
		rememberPos = tomInGameManager.GetPlatformCenter();
		if (!ingameStart)
		{
			// Outside game start, the resume point is 15 units past the end of the current
			// platform node (node max z + 15).
			rememberPos.z += num + 15f;
		}
		remember_ingamecenter = tomInGameManager.GetInGameCenter();
		remember_ingameRot = tomInGameManager.GetInGameRotation();
	}

	/// <summary>
	/// A zero vector means nothing was remembered. Height is reset to 0 before the runner is
	/// placed.
	/// </summary>
	public void ApplyRememberbyChangeMode()
	{
		if (rememberPos != Vector3.zero)
		{
			Vector3 zero = rememberPos;
			zero.y = 0f;
			SetPosition(zero);
			((TomInGameManager)InGameManager.Instance).SetInGameCenterReturnNormalMode(rememberPos, remember_ingamecenter, remember_ingameRot);
		}
	}

	/// <summary>
	/// Mirrors OnEnteringPortal on the way out: the runner is grounded, given to the animator, and
	/// locked until FinishPortalProcess.
	/// </summary>
	public void OnExitingFromPortal()
	{
		StopRunning();
		Vector3 vector = GetPosition();
		vector.y = 0f;
		SetPosition(vector);
		SetControlledByAnimator(true);
		SetControllable(false);
		PlayAnimation("PortalOut", 0f);
	}

	/// <summary>
	/// Returns control and resumes max-speed running in the nearest lane.
	/// </summary>
	public void FinishPortalProcess()
	{
		SetControlledByAnimator(false);
		SetControllable(true);
		StartNormalRunning();
	}

	/// <summary>
	/// Runs while the ChangeObject buff's execution time is not negative. A negative time resets
	/// the seconds counter.
	/// </summary>
	private void ApplyChangeObject()
	{
		float buffExecutionTime = GetBuffExecutionTime(ItemTableMgr.Ability_Effect.ChangeObject);
		if (buffExecutionTime >= 0f)
		{
			// Fires on a frame where the execution time reads exactly 0, then again every
			// accumulated second while the buff is executing.
			if (buffExecutionTime == 0f && GetBuffExcuting(ItemTableMgr.Ability_Effect.ChangeObject))
			{
				ChangeObject();
			}
			SecondexcuteTime += Time.deltaTime;
			if (SecondexcuteTime >= 1f && GetBuffExcuting(ItemTableMgr.Ability_Effect.ChangeObject))
			{
				SecondexcuteTime = 0f;
				ChangeObject();
			}
		}
		else
		{
			SecondexcuteTime = 0f;
		}
	}

	/// <summary>
	/// Outside NORMAL mode, invincibility is switched off every frame. In NORMAL, an AddInvincible
	/// buff with a positive value makes HP at or below that value turn invincibility on, and above
	/// it off.
	/// </summary>
	private void ApplyLowHp()
	{
		if (m_controlMode != ATBattleManager.MODE.NORMAL)
		{
			SetInvincible(false);
			return;
		}
		Buff buff = GetBuff(ItemTableMgr.Ability_Effect.AddInvincible, 0);
		if (buff != null)
		{
			float mainValue = buff.GetMainValue();
			if (mainValue > 0f)
			{
				isLowHp = GetHP() <= mainValue;
				SetInvincible(isLowHp);
			}
		}
	}

	/// <summary>
	/// Config type 0 compares HP with an absolute value. Any other type treats the value as
	/// ten-thousandths of max HP, so 2000 means 20%. Only NORMAL mode with HP above 0 is checked.
	/// </summary>
	public bool CheckLowHp()
	{
		TomInGameManager tomInGameManager = (TomInGameManager)InGameManager.Instance;
		int configData = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("HplowAlram_Type");
		if (m_controlMode == ATBattleManager.MODE.NORMAL && GetHP() > 0f)
		{
			if (configData == 0)
			{
				int lowHpValue = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("HplowAlram_Value");
				if (GetHP() <= (float)lowHpValue)
				{
					Color color = GetColor();
					// The red tint starts only from white, so a tint that is already running isn't
					// restarted every frame.
					if (color == Color.white)
					{
						SetColor(Color.red, 1f);
					}
					return true;
				}
			}
			else
			{
				int lowHpRatio = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("HplowAlram_Value");
				float num = GetHP() / GetMaxHP();
				if (num <= (float)lowHpRatio * 0.0001f)
				{
					Color color = GetColor();
					if (color == Color.white)
					{
						SetColor(Color.red, 1f);
					}
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Accessing Renderer.material gives each renderer its own material instance before the colour
	/// is set.
	/// </summary>
	public void SetCharacterColor(Color c)
	{
		SkinnedMeshRenderer[] componentsInChildren = GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].material.SetColor("Main Color", c);
		}
	}

	/// <summary>
	/// Scans every live item. Pickup needs the sweep's end to be within radius of the item, minus a
	/// slack of 3 units for portals and 1 otherwise. In a tutorial, or for exit portals, any item
	/// behind the runner's z counts. Items not picked up may be pulled by the magnet or by a shoes
	/// jump.
	/// </summary>
	private void CheckItems(Vector3 start, Vector3 end, float radius = 0f)
	{
		if (IsDead() || tagging)
		{
			return;
		}
		for (int i = 0; i < TomInGameItem.m_items.Count; i++)
		{
			TomInGameItem tomInGameItem = TomInGameItem.m_items[i];
			if (!(tomInGameItem != null) || !tomInGameItem.IsActiveObject)
			{
				continue;
			}
			// Example: a portal 3.5 units from the sweep end gives a distance of 0.5, which is
			// within the 0.6 radius.
			float num = (tomInGameItem.IsPortal() ? 3 : 1);
			float distanceToItem = Vector3.Distance(end, tomInGameItem.transform.position) - num;
			// During a tutorial every item uses the z rule. An exit portal uses it in any case.
			bool isTutorial = MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null || tomInGameItem.m_type == TomInGameObject.TYPE.ExitPortal;
			bool flag = ((!isTutorial) ? (distanceToItem < radius) : (tomInGameItem.GetPosition().z < GetPosition().z));
			if (!flag)
			{
				if (!isMagnetOn)
				{
					continue;
				}
				Vector3 vector = base.transform.InverseTransformPoint(end);
				// Magnetized items head for the runner's local sweep end, pushed ahead by 0.1 s of
				// travel.
				vector.z += moveSpeed * 0.1f;
				if (isMagnetOn && distanceToItem < magnetRange)
				{
					if (tomInGameItem.IsMagnetizable())
					{
						tomInGameItem.SetMagnetized(base.transform, vector);
					}
				}
				else if (m_jumpType == JUMPTYPE.SHOES && tomInGameItem.IsMagnetizable())
				{
					// During a shoes jump, an item in exactly the same lane and below the runner
					// is pulled in once its z distance minus the slack falls within radius.
					Vector3 position = tomInGameItem.GetPosition();
					if (position.x == m_pos.x && position.y < m_pos.y && radius > Mathf.Abs(position.z - m_pos.z) - num)
					{
						tomInGameItem.SetMagnetized(base.transform, vector);
					}
				}
				continue;
			}
			// Non-portal items always count. Portals also need the runner within half a lane of
			// their x.
			bool isCollected = isTutorial ? true : (tomInGameItem.IsPortal() ? CheckEnterPortal(tomInGameItem) : true);
			int arg = 0;
			if (isCollected)
			{
				arg = gameManager.OnGettingItem(tomInGameItem.GetID(), this);
				((TomInGameManager)InGameManager.Instance).NotifyTaskManager_OnGainItem(tomInGameItem.GetID());
				ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(tomInGameItem.GetID());
				if (itemData != null)
				{
					if (itemData.InGameItemSubType == TomInGameObject.ItemSubType.BigScore)
					{
						((TomInGameManager)InGameManager.Instance).NotifyTaskManager_OnGainBigScore(tomInGameItem.GetID());
					}
					if (itemData.InGameItemSubType == TomInGameObject.ItemSubType.Food)
					{
						((TomInGameManager)InGameManager.Instance).NotifyTaskManager_OnGainFood(tomInGameItem.GetID());
					}
				}
			}
			// Delay before the item disappears: 0.1 s, or 3 s for portals.
			float delayInSecs = 0.1f;
			switch (tomInGameItem.m_type)
			{
			case TomInGameObject.TYPE.SkillItem:
				AttachEffect("FX_firering_get", 2f, GetAttachEffectPos());
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "RingItemGet");
				OnGettingCharacterChangingItem();
				break;
			// Every entering portal does the same steps: lock control, cancel the skill, pause
			// abilities, drop the parachute and hand off to the game manager. Only the recorded
			// behaviour differs.
			case TomInGameObject.TYPE.BattlePortal:
			case TomInGameObject.TYPE.BattlePortal_Big:
				if (isCollected)
				{
					MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.EncounterPortal_Battle);
					((ATBattleManager)BattleManager.Instance).SetBarrenEnvironment(false);
					SetControllable(false);
					if (IsSkillActive())
					{
						m_skill.Cancel();
					}
					OnPauseAbility(true, false);
					DetachPrachute();
					gameManager.OnEnteringPortal(tomInGameItem);
				}
				delayInSecs = 3f;
				break;
			case TomInGameObject.TYPE.EscapePortal:
			case TomInGameObject.TYPE.EscapePortal_Big:
				if (isCollected)
				{
					MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.EncounterPortal_Escape);
					((ATBattleManager)BattleManager.Instance).SetBarrenEnvironment(false);
					SetControllable(false);
					if (IsSkillActive())
					{
						m_skill.Cancel();
					}
					OnPauseAbility(true, false);
					DetachPrachute();
					gameManager.OnEnteringPortal(tomInGameItem);
				}
				delayInSecs = 3f;
				break;
			case TomInGameObject.TYPE.RushPortal:
			case TomInGameObject.TYPE.RushPortal_Big:
				if (isCollected)
				{
					MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.EncounterPortal_Rush);
					((ATBattleManager)BattleManager.Instance).SetBarrenEnvironment(false);
					SetControllable(false);
					if (IsSkillActive())
					{
						m_skill.Cancel();
					}
					OnPauseAbility(true, false);
					DetachPrachute();
					gameManager.OnEnteringPortal(tomInGameItem);
				}
				delayInSecs = 3f;
				break;
			case TomInGameObject.TYPE.WaterLinePortal:
			case TomInGameObject.TYPE.WaterLinePortal_Big:
				if (isCollected)
				{
					MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.EncounterPortal_Water);
					((ATBattleManager)BattleManager.Instance).SetBarrenEnvironment(false);
					SetControllable(false);
					if (IsSkillActive())
					{
						m_skill.Cancel();
					}
					OnPauseAbility(true, false);
					DetachPrachute();
					gameManager.OnEnteringPortal(tomInGameItem);
				}
				delayInSecs = 3f;
				break;
			// Random portals record no behaviour.
			case TomInGameObject.TYPE.RandomPortal:
			case TomInGameObject.TYPE.RandomPortal_Big:
				if (isCollected)
				{
					((ATBattleManager)BattleManager.Instance).SetBarrenEnvironment(false);
					SetControllable(false);
					if (IsSkillActive())
					{
						m_skill.Cancel();
					}
					OnPauseAbility(true, false);
					DetachPrachute();
					gameManager.OnEnteringPortal(tomInGameItem);
				}
				delayInSecs = 3f;
				break;
			// Ignored in NORMAL mode. Elsewhere it stops the runner and exits, without checking
			// isCollected.
			case TomInGameObject.TYPE.ExitPortal:
				if (m_controlMode == ATBattleManager.MODE.NORMAL)
				{
					break;
				}
				StopRunning();
				gameManager.OnExitingFromPortal(tomInGameItem);
				delayInSecs = 3f;
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "PortalExit");
				break;
			case TomInGameObject.TYPE.Coin1:
			case TomInGameObject.TYPE.Coin2:
			{
				// Pickups less than 0.3 s apart raise the pitch.
				bool quickPickup = Time.time - coinPitchTimer < 0.3f;
				coinPitchTimer = Time.time;
				if (quickPickup)
				{
					coinPitch = Mathf.Min(coinPitch + 0.01f, 1.5f);
				}
				else
				{
					coinPitch = 1f;
				}
				// While a skill is active, the effect goes at the biped's local position.
				Vector3 localPos = GetAttachEffectPos();
				if (IsSkillActive())
				{
					localPos = m_biped.localPosition;
				}
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "Coin", coinPitch, 0.8f);
				if (!CheckBuffEffect(ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame))
				{
					AttachEffect("FX_coin_gain", 0f, localPos);
				}
				else
				{
					AttachEffect("FX_coin_gain_Big", 0f, localPos);
				}
				break;
			}
			case TomInGameObject.TYPE.SpeedUp:
			{
				// While the skill is ready to launch, the speed-up gives no buff, though the item
				// is still collected below.
				bool skillReady = false;
				if (m_skill != null && m_skill.IsExecutable())
				{
					skillReady = true;
				}
				if (!skillReady)
				{
					SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "ItemSpecialGet");
					ApplyItemBuff(ItemTableMgr.Ability_Effect.SpeedUp, SetSpeedUp, tomInGameItem.GetID(), true);
				}
				break;
			}
			case TomInGameObject.TYPE.Magnet:
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "ItemSpecialGet");
				ApplyItemBuff(ItemTableMgr.Ability_Effect.Magnet, SetMagnet, tomInGameItem.GetID(), true);
				break;
			case TomInGameObject.TYPE.Food:
			case TomInGameObject.TYPE.Food1:
			case TomInGameObject.TYPE.Food2:
			case TomInGameObject.TYPE.Food3:
			{
				// Food heals its table HP plus the AddFoodHp buff computed against that amount.
				float itemValue = gameManager.GetItemValue(tomInGameItem.GetID(), ItemTableMgr.Ability_Effect.AddHp);
				itemValue += GetBaseBuffValue(ItemTableMgr.Ability_Effect.AddFoodHp, itemValue, true);
				TomInGameManager.ShowHUDText("Heal +" + itemValue, Tangent.Game.Buff.ColorType.Red);
				Heal(itemValue);
				break;
			}
			case TomInGameObject.TYPE.Score:
			case TomInGameObject.TYPE.Soul:
				// arg is what OnGettingItem returned, and the sound plays only when it is
				// positive.
				if (arg > 0)
				{
					SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "InGameScoreGet", 1f, 0.8f);
				}
				break;
			case TomInGameObject.TYPE.Rush:
				ApplyItemBuff(ItemTableMgr.Ability_Effect.Rush, SetRush, tomInGameItem.GetID(), true);
				break;
			case TomInGameObject.TYPE.RandomBox:
			case TomInGameObject.TYPE.MysteryBox:
				break;
			case TomInGameObject.TYPE.Shoes:
				break;
			case TomInGameObject.TYPE.Jetpack:
				break;
			// Springs are not collected by this sweep. Clearing isCollected leaves them in place
			// for OnGrounded to launch the pogo.
			case TomInGameObject.TYPE.Spring:
				isCollected = false;
				break;
			case TomInGameObject.TYPE.DailyItem:
				gameManager.OnGettingLetter();
				break;
			case TomInGameObject.TYPE.WeeklyItem:
				break;
			case TomInGameObject.TYPE.CashItem:
				break;
			case TomInGameObject.TYPE.FlyingDoubleScore:
			case TomInGameObject.TYPE.DoubleScore:
				ApplyItemBuff(ItemTableMgr.Ability_Effect.DoubleScore, SetDoubleScore, tomInGameItem.GetID(), false);
				break;
			case TomInGameObject.TYPE.FlyingItem:
			case TomInGameObject.TYPE.DoubleCoin:
				ApplyItemBuff(ItemTableMgr.Ability_Effect.DoubleCoin, SetDoubleCoin, tomInGameItem.GetID(), false);
				break;
			}
			if (isCollected)
			{
				// Bridges stay in the world. Everything else detaches and disappears after the
				// delay.
				if (tomInGameItem.m_type != TomInGameObject.TYPE.LeftBridge && tomInGameItem.m_type != TomInGameObject.TYPE.RightBridge && tomInGameItem.m_type != TomInGameObject.TYPE.MiniBridge)
				{
					tomInGameItem.transform.parent = null;
					tomInGameItem.Disappear(delayInSecs);
				}
				// Coins have their own effect above. Score items show a score or coin effect
				// depending on ChangeScore, and everything else shows the gift effect.
				if (tomInGameItem.m_type != TomInGameObject.TYPE.Coin1 && tomInGameItem.m_type != TomInGameObject.TYPE.Coin2)
				{
					Vector3 effectPos = GetAttachEffectPos();
					if (IsSkillActive())
					{
						effectPos = m_biped.localPosition;
					}
					if (tomInGameItem.m_type == TomInGameObject.TYPE.Score)
					{
						if (!CheckBuffEffect(ItemTableMgr.Ability_Effect.ChangeScore))
						{
							AttachEffect("FX_score_Up", 0f, effectPos);
						}
						else
						{
							AttachEffect("FX_coin_gain", 0f, effectPos);
						}
					}
					else
					{
						AttachEffect("FX_giftset", 0f, effectPos);
					}
				}
				if (tomInGameItem.m_type == TomInGameObject.TYPE.BattlePortal || tomInGameItem.m_type == TomInGameObject.TYPE.BattlePortal_Big)
				{
					SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "PortalShooting");
				}
				else if (tomInGameItem.m_type == TomInGameObject.TYPE.EscapePortal || tomInGameItem.m_type == TomInGameObject.TYPE.EscapePortal_Big)
				{
					SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "PortalChase");
				}
				else if (tomInGameItem.m_type != TomInGameObject.TYPE.Coin1 && tomInGameItem.m_type != TomInGameObject.TYPE.Coin2 && tomInGameItem.m_type != TomInGameObject.TYPE.Score && tomInGameItem.m_type != TomInGameObject.TYPE.Magnet && tomInGameItem.m_type != TomInGameObject.TYPE.SpeedUp && tomInGameItem.m_type != TomInGameObject.TYPE.SkillItem && tomInGameItem.m_type != TomInGameObject.TYPE.ExitPortal && tomInGameItem.m_type != TomInGameObject.TYPE.Spring)
				{
					SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "ItemGet");
				}
			}
		}
	}

	/// <summary>
	/// Jake's effects sit at 0.6 and everyone else's at 0.9 above the runner.
	/// </summary>
	private Vector3 GetAttachEffectPos()
	{
		Character character = characterType;
		if (character != Character.Jake)
		{
			return Vector3.up * sphereRadius * 1.5f;
		}
		return Vector3.up * sphereRadius;
	}

	/// <summary>
	/// The runner must lie within half a lane of the portal's x. Example: with a lane width of 2,
	/// |dx| must be below 1.
	/// </summary>
	private bool CheckEnterPortal(TomInGameItem item)
	{
		float x = item.GetPosition().x;
		float num = DynamicPlatform.widthPerLine / 2f;
		if (x + num > GetPosition().x && x - num < GetPosition().x)
		{
			return true;
		}
		return false;
	}

	protected override void OnDestroyedByAction(Tangent.Game.Action cause)
	{
		base.OnDestroyedByAction(cause);
		CancelJump();
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.color = Color.green;
		foreach (RaycastHit item in m_forwardHits)
		{
			Gizmos.DrawLine(item.point, item.point + item.normal * 5f);
		}
		Gizmos.color = Color.blue;
		for (int i = 0; i < m_rayQueue.Count; i++)
		{
			Line line = m_rayQueue[i];
			Gizmos.DrawLine(line.start, line.end);
			if (i == m_rayQueue.Count - 1)
			{
				Gizmos.DrawWireSphere(line.start, line.radius);
				Gizmos.DrawWireSphere(line.end, line.radius);
			}
		}
	}

	public void AddExplosionEffect()
	{
		AttachEffect("FX_Smoke_explosion", 5f, Vector3.up * sphereRadius);
	}

	/// <summary>
	/// Only the main character collides. Collisions are skipped for test invincibility, revival
	/// invincibility, jetpack, and a repeat of the object last collided with.
	/// </summary>
	private bool checkFrontCollision(InGameObject target)
	{
		if (!isMainCharacter)
		{
			return false;
		}
		if (invincibleButCanReduceHPByTime)
		{
			return false;
		}
		if (invincibleEditorMode)
		{
			return false;
		}
		if (invincibleByRevival)
		{
			return false;
		}
		if (m_movingType == MOVING_TYPE.JETPACK)
		{
			return false;
		}
		// Blocks repeated responses while the runner is still touching the same object.
		if (m_prevCollidedObject == target)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns FRONT only when the hit costs HP, which stops this frame's movement. The protected,
	/// bump-invincible and board cases return NONE so the runner keeps going.
	/// </summary>
	private COLLISION_DIRECTION FrontCollision(Transform target)
	{
		ATInGameObject aTInGameObject = ATInGameObject.GetATInGameObject(target);
		bool flag = checkFrontCollision(aTInGameObject);
		if (!flag)
		{
			return COLLISION_DIRECTION.NONE;
		}
		// Skill, invincibility or rush knocks the obstacle away instead and remembers it so it
		// isn't handled again.
		if (IsSkillActive() || invincible || isRush)
		{
			TomInGameObject tomInGameObject = TomInGameObject.GetTomInGameObject(target);
			m_prevCollidedObject = aTInGameObject;
			if (tomInGameObject != null)
			{
				float force = 2000f;
				tomInGameObject.AddForceAtPosition(force, base.transform.position, 0.001f);
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "Crush_Object");
				((TomInGameManager)InGameManager.Instance).NotifyTaskManager_OnBlowCrash(tomInGameObject.GetID());
			}
			return COLLISION_DIRECTION.NONE;
		}
		if (isBumpInvincible)
		{
			return COLLISION_DIRECTION.NONE;
		}
		// On a board, the crash blows up nearby objects, ends the ride and spares the runner.
		if (isBoarding)
		{
			platform.Blowup(base.transform.position, 100f, 5000f);
			SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "Crush");
			AddExplosionEffect();
			gameManager.CancelRide();
			return COLLISION_DIRECTION.NONE;
		}
		PlayCollisionSound();
		Bus bus = Bus.CheckIfBus(target);
		// A moving bus shakes the camera twice as hard as a still obstacle.
		bool num = bus != null && bus.GetSpeed() != 0f;
		gameManager.ShakeCamera(0.3f, (!num) ? (Vector3.one * 0.05f) : (Vector3.one * 0.1f));
		if (isMainCharacter && aTInGameObject != null && aTInGameObject != m_prevCollidedObject)
		{
			TomInGameObject.TYPE targetType = TomInGameObject.GetType(aTInGameObject);
			gameManager.NotifyTaskManager_OnBump(targetType, aTInGameObject.GetID());
		}
		GetDamagedBy(aTInGameObject);
		return COLLISION_DIRECTION.FRONT;
	}

	/// <summary>
	/// Covers revival, bump and item invincibility, tagging, and the no-collision test mode. Editor
	/// invincibility is checked separately.
	/// </summary>
	public bool isInvincible
	{
		get
		{
			return invincibleByRevival || isBumpInvincible || invincible || tagging || invincibleButCanReduceHPByTime;
		}
	}

	public override void DotDamage(float executionTime, float repeatingTime, float damage)
	{
		if (!isInvincible)
		{
			base.DotDamage(executionTime, repeatingTime, damage);
		}
	}

	/// <summary>
	/// Handles each object once and never during invincibility or rush. The amount is attack minus
	/// defence in every mode except COIN. Example (default branch): attack 30, defence 10 and a
	/// reduce buff of 5 give 15. In NORMAL, a surviving runner then gets the configured bump
	/// invincibility.
	/// </summary>
	public bool GetDamagedBy(InGameObject what)
	{
		float amount = 0f;
		if (what != m_prevCollidedObject && !isInvincible && !invincibleEditorMode && !isBumpInvincible && !isRush)
		{
			m_prevCollidedObject = what;
			gameManager.OnCharacterDamageEvent(this, what);
			if (what != null)
			{
				switch (m_controlMode)
				{
				case ATBattleManager.MODE.BATTLE:
					amount = what.GetAttack() - GetDefense();
					break;
				case ATBattleManager.MODE.CHASE:
				{
					ATElectricWave aTElectricWave = what as ATElectricWave;
					if (aTElectricWave != null)
					{
						// Each wave group hurts once, and a second wave of the same group returns
						// false without damage.
						if (aTElectricWave.GetGroupId() != m_prevCooliderGroupId)
						{
							m_prevCooliderGroupId = aTElectricWave.GetGroupId();
						}
						else
						{
							return false;
						}
						// Rolling dodges the double-static wave, and the big ice ball when out of
						// the centre lane.
						if (aTElectricWave.GetMoveType() == ATElectricWave.MyAI.MoveType.HOR_DOUBLESTATIC && rolling)
						{
							return false;
						}
						if (aTElectricWave.GetMoveType() == ATElectricWave.MyAI.MoveType.BIGICEBALL && rolling && GetPosition().x != 0f)
						{
							return false;
						}
						CheckChaseBump();
					}
					amount = what.GetAttack() - GetDefense();
					break;
				}
				case ATBattleManager.MODE.COIN:
					// COIN mode treats any hit as fatal.
					amount = 1E+09f;
					break;
				default:
					amount = what.GetAttack() - GetDefense();
					// Only the default branch subtracts the crush-damage reduction buff.
					amount -= GetBaseBuffValue(ItemTableMgr.Ability_Effect.AddReduceCrushDamage, amount, false);
					break;
				}
			}
			if (amount > 0f)
			{
				Damaged(amount, false);
			}
			// Bump invincibility is granted even when the amount was 0 or less.
			if (m_controlMode == ATBattleManager.MODE.NORMAL && GetHP() > 0f)
			{
				float configData = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("BumpInvincibleTime");
				if (configData > 0f)
				{
					SetBumpInvincibleTime(configData);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears the animation and sets the buddy to its dead state. A crash pins the body to the bump
	/// position with a random offset and roll for 3 s. Attacked and hunger deaths step back one
	/// unit and play their clip for 4 or 5 s.
	/// </summary>
	protected IEnumerator ProcessDeathAni(DEATH_TYPE deathType)
	{
		PlayAnimation("blank");
		SetBuddyState("Dead");
		if (deathType == DEATH_TYPE.CRASHED)
		{
			if ((bool)m_shadow)
			{
				m_shadow.SetActive(false);
			}
			SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "Squash");
			PlayAnimationWithoutMovingType("bumpwall");
			ATEffectAnimator.FlyToCamera();
			// The loop runs every frame for 3 s, overriding the transform that UpdateRunning
			// writes.
			float flyingTime = Time.time + 3f;
			Vector3 posOffset = UnityEngine.Random.insideUnitSphere * 0.25f;
			posOffset.y = 0f;
			float zRot = UnityEngine.Random.Range(0f, 180f);
			while (Time.time < flyingTime)
			{
				base.transform.position = gameManager.m_bumpPosition.TransformPoint(posOffset);
				base.transform.rotation = gameManager.m_bumpPosition.rotation * Quaternion.AngleAxis(zRot, Vector3.forward);
				yield return 0;
			}
		}
		else if (deathType == DEATH_TYPE.ATTACKED)
		{
			// Stepping back one unit moves the body off the object it ran into.
			m_pos.z--;
			PlayAnimationWithoutMovingType("object_fail", 0.2f, float.NegativeInfinity, -1);
			yield return new WaitForSeconds(4f);
		}
		else if (deathType == DEATH_TYPE.HUNGER)
		{
			m_pos.z--;
			PlayAnimationWithoutMovingType("Timeover", 0.2f, float.NegativeInfinity, -1);
			yield return new WaitForSeconds(5f);
		}
	}

	public bool GetChaseRollCheck(InGameObject obj)
	{
		ATElectricWave aTElectricWave = obj as ATElectricWave;
		return aTElectricWave.GetMoveType() == ATElectricWave.MyAI.MoveType.HOR_DOUBLESTATIC && rolling;
	}

	public void SetControlledByAnimator(bool b)
	{
		m_controlledByAnimator = b;
	}

	/// <summary>
	/// Gravity is off on the jetpack, during the pogo rise, under animator control, and during a
	/// skill.
	/// </summary>
	private bool m_applyGravity
	{
		get
		{
			if (m_movingType != MOVING_TYPE.JETPACK && m_jumpType != JUMPTYPE.POGO && !m_controlledByAnimator && !IsSkillActive())
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// With gravity on, this manages jump phases and falling speed. On the jetpack, speed chases
	/// jetpackJumpHeight. Otherwise vertical speed stays 0.
	/// </summary>
	private void UpdateVerticalSpeed(float deltaTime)
	{
		if (m_applyGravity)
		{
			// While control is locked, vertical speed is frozen as it is.
			if (!isControllable)
			{
				return;
			}
			// The apex is flagged on the first frame the speed is no longer rising.
			if (isJumping && !jumpingReachedApex && (double)m_verticalSpeed <= 0.0)
			{
				jumpingReachedApex = true;
			}
			// Grounded and not rising: speed is zeroed, and an ongoing jump ends with the landing
			// smoke.
			if (isGrounded && m_verticalSpeed <= 0f)
			{
				m_verticalSpeed = 0f;
				if (isJumping)
				{
					SetJump(JUMPTYPE.NONE);
					OnJustGrounded();
				}
			}
			else if (glidingEnabled && m_verticalSpeed < 0f && !rolling)
			{
				// A board that can glide falls at a tenth of gravity once descending, unless
				// rolling.
				gliding = true;
				m_verticalSpeed -= TomInGameManager.ingameSetting.gravityScale * 0.1f * deltaTime;
			}
			else if (m_prevjumpType == JUMPTYPE.POGO && m_jumpType == JUMPTYPE.PARAGLIDE)
			{
				// Outside gliding, the pogo paraglide descent uses half gravity.
				m_verticalSpeed -= TomInGameManager.ingameSetting.gravityScale / 2f * deltaTime;
			}
			else
			{
				m_verticalSpeed -= TomInGameManager.ingameSetting.gravityScale * deltaTime;
			}
		}
		else if (m_movingType == MOVING_TYPE.JETPACK)
		{
			// Speed is 5 × the gap to the target height, with the gap limited to 1000 × dt.
			// Example: at dt 0.02, a gap of 2 gives 10, so the height closes in smoothly.
			float to = TomInGameManager.ingameSetting.jetpackJumpHeight;
			m_verticalSpeed = Mathf.MoveTowards(0f, to - m_pos.y, 1000f * deltaTime) * 5f;
		}
		else
		{
			m_verticalSpeed = 0f;
		}
	}

	public JUMPTYPE GetJumpType()
	{
		return m_jumpType;
	}

	public JUMPTYPE GetPrevJumpType()
	{
		return m_prevjumpType;
	}

	private bool isJumping
	{
		get
		{
			return m_jumpType != JUMPTYPE.NONE;
		}
	}

	private void CancelJump()
	{
		SetJump(JUMPTYPE.FREEFALL);
	}

	/// <summary>
	/// Every change resets the start time and position that curve heights measure from, and keeps
	/// the previous type for the pogo-then-paraglide checks. The main character widens FOV entering
	/// pogo and restores it on leaving.
	/// </summary>
	private void SetJumpType(JUMPTYPE t)
	{
		if (isMainCharacter)
		{
			if (m_jumpType == JUMPTYPE.POGO && t != JUMPTYPE.POGO)
			{
				ATEffectAnimator.WideFOV(false);
			}
			else if (t == JUMPTYPE.POGO && m_jumpType != JUMPTYPE.POGO)
			{
				ATEffectAnimator.WideFOV(true);
			}
		}
		// Called for NONE too, so landing also moves jumpStartPosition.
		jumpStartTime = Time.time;
		jumpStartPosition = m_pos;
		m_prevjumpType = m_jumpType;
		m_jumpType = t;
	}

	/// <summary>
	/// Refused on the jetpack. NONE ends the jump, and every other type starts one with its own
	/// clip and vertical speed.
	/// </summary>
	private void SetJump(JUMPTYPE type)
	{
		if (m_movingType == MOVING_TYPE.JETPACK)
		{
			return;
		}
		SetJumpType(type);
		if (isJumping)
		{
			// Any real jump other than freefall ends a roll.
			if (m_jumpType != JUMPTYPE.FREEFALL)
			{
				lastRollTime = 0f;
				rolling = false;
			}
			switch (type)
			{
			case JUMPTYPE.NORMAL:
				// The first jump plays jump1 or jump2 (Range(1, 3)) with smoke, and later
				// multi-jumps play jump3 instantly.
				if (curMultiJumpCount <= 1)
				{
					PlayAnimation("jump" + UnityEngine.Random.Range(1, 3));
					CreateEffect("FX_jump_smoke", 1f);
				}
				else
				{
					PlayAnimation("jump3", 0f);
				}
				// sqrt(2 × g × h) is the launch speed that peaks at jumpHeight. Example: h = 2 and
				// g = 40 give about 12.65.
				m_verticalSpeed = CalculateJumpVerticalSpeed(TomInGameManager.ingameSetting.jumpHeight);
				if (isMainCharacter)
				{
					gameManager.NotifyTaskManager_OnJump(m_sideMoveData.GetTarget());
				}
				break;
			case JUMPTYPE.SHOES:
				PlayAnimation("jump" + UnityEngine.Random.Range(1, 5));
				m_verticalSpeed = 0f;
				break;
			case JUMPTYPE.POGO:
				PlayAnimation("super_jump");
				m_verticalSpeed = 0f;
				break;
			case JUMPTYPE.PARAGLIDE:
				if (m_prevjumpType == JUMPTYPE.POGO)
				{
					AttachParachute();
				}
				else
				{
					PlayAnimation("jumping1");
				}
				break;
			}
			if (isMainCharacter)
			{
				switch (type)
				{
				case JUMPTYPE.NORMAL:
					if (isBoarding)
					{
						SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "BikeJump");
					}
					else
					{
						SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "Jump");
					}
					break;
				case JUMPTYPE.SHOES:
					if (isShoesOn)
					{
						SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "ShoesJump");
					}
					break;
				}
				// Only normal and shoes jumps start jump-over tracking, from the current foothold.
				if (type == JUMPTYPE.NORMAL || type == JUMPTYPE.SHOES)
				{
					jumpData.StartJump(m_footholdObject, m_pos);
				}
			}
			jumpingReachedApex = false;
			lastJumpTime = Time.time;
			lastJumpStartHeight = base.transform.position.y;
			// Consuming the buffered press makes one tap give one jump.
			lastJumpButtonTime = -10f;
		}
		else
		{
			// Ending a jump drops the parachute and resumes the run clip when alive, moving,
			// grounded and not rolling.
			DetachPrachute();
			if (!IsDead() && moveSpeed != 0f && !rolling && isGrounded)
			{
				PlayAnimation("run");
			}
		}
	}

	/// <summary>
	/// Two jumps with a double-jumping vehicle or the DoubleJump ability, otherwise one.
	/// </summary>
	private int maxMultiJumpCount
	{
		get
		{
			bool flag = IsExecutingAbility(ItemTableMgr.Ability_Effect.DoubleJump);
			return ((isBoarding && gameManager.CanCurrentVehicleDoubleJump()) || flag) ? 2 : 1;
		}
	}

	/// <summary>
	/// A buffered press jumps from the ground, or in the air after a first jump while jumps remain.
	/// The last allowed jump notifies the DoubleJump ability.
	/// </summary>
	private void ApplyJumping()
	{
		if (lastJumpTime + jumpRepeatTime > Time.time)
		{
			return;
		}
		// A curMultiJumpCount of 0 in the air, such as after walking off an edge, allows no air
		// jump.
		if (isGrounded || (doubleJumpEnabled && curMultiJumpCount != 0 && curMultiJumpCount < maxMultiJumpCount))
		{
			if (Time.time < lastJumpButtonTime + jumpTimeout)
			{
				curMultiJumpCount++;
				if (doubleJumpEnabled && curMultiJumpCount == maxMultiJumpCount)
				{
					NotifyBuff(ItemTableMgr.Ability_Effect.DoubleJump);
				}
				SetJump(JUMPTYPE.NORMAL);
			}
		}
	}

	/// <summary>
	/// Ends a roll after rollingDuration, or starts one from a buffered down press.
	/// </summary>
	private void ApplyRolling()
	{
		if (rolling)
		{
			if (lastRollTime + TomInGameManager.ingameSetting.rollingDuration < Time.time)
			{
				SetRoll(start: false);
			}
		}
		else if (Time.time < lastRollButtonTime + jumpTimeout)
		{
			SetRoll(start: true);
		}
	}

	/// <summary>
	/// Launch speed for a jump peaking at the given height under gravityScale.
	/// </summary>
	private static float CalculateJumpVerticalSpeed(float targetJumpHeight)
	{
		return Mathf.Sqrt(2f * targetJumpHeight * TomInGameManager.ingameSetting.gravityScale);
	}

	/// <summary>
	/// Time up and back down, 2 × v / g. Example: 2 × 12.65 / 40 ≈ 0.63 s.
	/// </summary>
	public static float CalculateJumpDuration()
	{
		return CalculateJumpVerticalSpeed(TomInGameManager.ingameSetting.jumpHeight) / TomInGameManager.ingameSetting.gravityScale * 2f;
	}

	/// <summary>
	/// Starting resets jump timing so a jump can follow at once, plays the roll sound and clip, and
	/// drops the parachute. Ending plays the getting-up clip and clears the roll time.
	/// </summary>
	private void SetRoll(bool start)
	{
		rolling = start;
		if (start)
		{
			// lastJumpTime 0 lets ApplyJumping accept a jump right away.
			lastJumpTime = 0f;
			if (isMainCharacter)
			{
				if (isBoarding)
				{
					SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "BikeRoll");
				}
				else
				{
					SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "Roll");
				}
				gameManager.NotifyTaskManager_OnRoll(m_sideMoveData.GetTarget());
			}
			smashing = false;
			PlayAnimation("tumble_start");
			if (isBoarding)
			{
				AttachEffect("FX_Bike_Sliding", 2f, default(Vector3));
			}
			DetachPrachute();
			lastRollTime = Time.time;
			lastRollButtonTime = -10f;
			// A roll in the air slams downward at 1.5 × gravity × rollSpeedFactor, then turns the
			// jump into freefall. Freefall keeps rolling set.
			if (isJumping)
			{
				m_verticalSpeed = (0f - TomInGameManager.ingameSetting.gravityScale) * 1.5f * rollSpeedFactor;
				CancelJump();
			}
			gliding = false;
		}
		else
		{
			smashing = false;
			PlayAnimation("tumbling_end", 0.25f);
			lastRollTime = -1f;
		}
	}

	/// <summary>
	/// Only while running, controllable, not when IsFinish(40) holds, not in a skill, and not in
	/// BATTLE mode. The jetpack blocks down presses only.
	/// </summary>
	private bool IsControlAbleUpDown(bool up = false)
	{
		bool flag = m_movingType != MOVING_TYPE.JETPACK;
		bool nearFinish = ((ATBattleManager)BattleManager.Instance).IsFinish(40f);
		if (!running)
		{
			return false;
		}
		if (!up && !flag)
		{
			return false;
		}
		if (!isControllable)
		{
			return false;
		}
		if (nearFinish)
		{
			return false;
		}
		if (IsSkillActive())
		{
			return false;
		}
		if (m_controlMode == ATBattleManager.MODE.BATTLE)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Records the press for the roll buffer and counts the input.
	/// </summary>
	public void Down()
	{
		if (IsControlAbleUpDown())
		{
			lastRollButtonTime = Time.time;
			((ATBattleManager)BattleManager.Instance).AddInputCount(TomInGameInputManager.InputType.Down);
		}
	}

	/// <summary>
	/// Records the press for the jump buffer and counts the input.
	/// </summary>
	public void Up()
	{
		if (IsControlAbleUpDown(up: true))
		{
			lastJumpButtonTime = Time.time;
			((ATBattleManager)BattleManager.Instance).AddInputCount(TomInGameInputManager.InputType.Up);
		}
	}

	private void PlaySidestepSound()
	{
		if (isMainCharacter)
		{
			if (isBoarding)
			{
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "BikeSidestep");
			}
			else
			{
				SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "Sidestep");
			}
		}
	}

	public void MoveOffset(Vector3 offset)
	{
		if (running && m_dragMove.IsEnable())
		{
			m_dragMove.MoveOffset(offset);
		}
	}

	private void checkTutorialAnimationStanding(float deltaTime)
	{
		if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null)
		{
			if (curAniState == "shooting_standing")
			{
				if (playstandingAniTime > 0f)
				{
					playstandingAniTime -= deltaTime;
				}
				if (playstandingAniTime <= 0f)
				{
					StopMove();
				}
			}
			else
			{
				playstandingAniTime = 0.5f;
			}
		}
	}

	/// <summary>
	/// Rounds the lane target to a multiple of the lane width. Example: a target of 3.2 with a
	/// width of 2 gives 4.
	/// </summary>
	private void MoveToNearestLine()
	{
		float target = m_sideMoveData.GetTarget();
		target = Mathf.Round(target / DynamicPlatform.widthPerLine) * DynamicPlatform.widthPerLine;
		m_sideMoveData.Move(target, sidestepSpeed);
	}

	/// <summary>
	/// Ignored when not running, without control, or while drag movement is on. It moves the lane
	/// target one lane width, clamped to the board and snapped to a lane, picks a clip for the
	/// skill, pogo glide, jump or run, and ends a roll.
	/// </summary>
	public void HorMove(bool left)
	{
		if (!running || !isControllable || m_dragMove.IsEnable())
		{
			return;
		}
		// When the camera's right points against the game's right, left and right are swapped so
		// input matches the screen.
		if (Vector3.Dot(TomInGameCamera.Instance.m_camera.transform.right, gameManager.GetInGameRight()) < 0f)
		{
			left = !left;
		}
		string state = null;
		float target = m_sideMoveData.GetTarget();
		if (left)
		{
			target -= DynamicPlatform.widthPerLine;
			if (IsSkillActive())
			{
				state = "ActiveSkill_move_left";
			}
			else if (isJumping && m_prevjumpType == JUMPTYPE.POGO && m_jumpType == JUMPTYPE.PARAGLIDE)
			{
				state = "super_jump_fall_left";
			}
			else if (isJumping)
			{
				state = "jump_leftmove";
			}
			else
			{
				state = "leftmove";
			}
		}
		else
		{
			target += DynamicPlatform.widthPerLine;
			if (IsSkillActive())
			{
				state = "ActiveSkill_move_right";
			}
			else if (isJumping && m_prevjumpType == JUMPTYPE.POGO && m_jumpType == JUMPTYPE.PARAGLIDE)
			{
				state = "super_jump_fall_right";
			}
			else if (isJumping && m_jumpType != JUMPTYPE.POGO)
			{
				state = "jump_rightmove";
			}
			else
			{
				state = "rightmove";
			}
		}
		// No sidestep clip plays during the pogo rise.
		if (m_jumpType != JUMPTYPE.POGO)
		{
			PlayAnimationFromStart(state);
		}
		PlaySidestepSound();
		// Clamped first, then snapped. Example: with minX −2 and width 2, a target of −4 becomes
		// −2.
		target = Mathf.Clamp(target, DynamicPlatform.minX, DynamicPlatform.maxX);
		target = Mathf.Round(target / DynamicPlatform.widthPerLine) * DynamicPlatform.widthPerLine;
		m_sideMoveData.Move(target, sidestepSpeed);
		// A sidestep ends a roll immediately.
		if (rolling)
		{
			SetRoll(start: false);
		}
		((ATBattleManager)BattleManager.Instance).AddInputCount(left ? TomInGameInputManager.InputType.Left : TomInGameInputManager.InputType.Right);
	}

	private bool isBoarding
	{
		get
		{
			return m_movingTypeOn[1];
		}
	}

	public void RideBoard(bool on)
	{
		SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "ItemGet");
		SetMovingType(MOVING_TYPE.BOARD, on);
	}

	public void TryRide()
	{
		if (m_movingType == MOVING_TYPE.FOOT || m_movingType == MOVING_TYPE.SHOES)
		{
			gameManager.TryRide();
		}
	}

	public void LookAWhile(Vector3 pos)
	{
	}

	public override void Anim_FootstepCallback(int index)
	{
		gameManager.ShakeCamera(0.1f, Vector3.one * 0.3f);
	}

	/// <summary>
	/// Test toggles: "v" flips editor invincibility and "c" flips collision-free mode with drain.
	/// </summary>
	public void ControlKeyCodeFunction(string input)
	{
		if (input == "v")
		{
			SetInvincibleEditorMode(!invincibleEditorMode);
		}
		if (input == "c")
		{
			invincibleButCanReduceHPByTime = !invincibleButCanReduceHPByTime;
		}
	}

	private void CheckChaseBump()
	{
		AttachEffect("fx_10_02_ice_beam_hit", 1f, Vector3.up * sphereRadius * 1.5f);
	}

	/// <summary>
	/// CHASE only. It reinitializes the first hostile as the chase boss.
	/// </summary>
	private void InitChaseMode()
	{
		if (m_controlMode != ATBattleManager.MODE.CHASE)
		{
			return;
		}
		List<InGameObject> hostileObjects = BattleManager.Instance.GetHostileObjects(this);
		if (hostileObjects.Count != 0 && hostileObjects[0] != null)
		{
			ATIceKing aTIceKing = (ATIceKing)hostileObjects[0];
			if (aTIceKing != null)
			{
				aTIceKing.InitIceKing();
			}
		}
	}

	/// <summary>
	/// Id 0 clears the portal data, which puts HP back on the base pool. The runner is recentred on
	/// lane 0, gets 2 s of invincibility unless at game start, and loses all active abilities.
	/// </summary>
	public void SetChangeMode(int portalsystemId, bool ingamestart)
	{
		PortalChangeSystemInfo portalChangeSystemInfo = null;
		if (portalsystemId != 0)
		{
			portalChangeSystemInfo = MonoSingleton<PortalChangeSystemTableMgr>.instance.GetPortalChangeSystemData(portalsystemId);
		}
		SetPortalSystemData(portalChangeSystemInfo);
		Vector3 position = GetPosition();
		position.x = 0f;
		SetPosition(position);
		if (!ingamestart)
		{
			SetInvincibleTime(2f);
		}
		SetColor(Color.white, 0f);
		DetachPrachute();
		CancelAbility();
	}

	/// <summary>
	/// Cancels every timed ability, clears the buddy button state and resets the invincibility
	/// timers.
	/// </summary>
	public void CancelAbility()
	{
		CancelSkill();
		CancelProtect();
		CancelRush();
		CancelDoubleCoin();
		CancelDoubleScore();
		CancelInvincible();
		CancelMagnet();
		SetBuddyBtnClick(false);
		SetBuddyBtnPress(false);
		CancelBigScore();
		// Runs last, so no timer-based invincibility survives.
		ResetInvincibleTime();
	}

	public void SetAvoidBulletGroupId(int id)
	{
		chaseModeAvoidBulletGroupId = id;
	}

	public int GetAvoidBulletGroupId()
	{
		return chaseModeAvoidBulletGroupId;
	}

	public float GetTagCoolTime()
	{
		return skillCooltime;
	}

	public float GetPlayerSightRange()
	{
		return GetPosition().z + InGameLightManager.cameraFar;
	}

	public void SetPortalSystemData(PortalChangeSystemInfo data)
	{
		GetParameter().SetPortalSystemData(data);
	}

	public PortalChangeSystemTableMgr.Type GetPortalSystemType()
	{
		return GetParameter().GetPortalSystemType();
	}

	/// <summary>
	/// Heals through BattleManager. Dead runners are ignored.
	/// </summary>
	public void Heal(float amount, int targetId = 0)
	{
		if (!IsDead())
		{
			BattleManager.Instance.UpdateHP(amount, this, null, false);
			AttachEffect("FX_Hprecovery", 2f, (Vector3.forward + Vector3.up) * sphereRadius);
		}
	}

	public void TagHeal(float amount, int targetId = 0)
	{
		MonoSingleton<ListenerManager>.instance.SendDirectEvent("TagHeal", amount);
	}

	/// <summary>
	/// Unlike Heal, this runs even while dead.
	/// </summary>
	public void Revive(float amount)
	{
		BattleManager.Instance.UpdateHP(amount, this, null, false);
		AttachEffect("FX_Angel", 2f, (Vector3.forward + Vector3.up) * sphereRadius);
	}

	public void FallWater()
	{
		AttachEffect("FX_Water_Wave", 2f, Vector3.back + Vector3.up * sphereRadius + Vector3.right * sphereRadius);
	}

	public void SetStartRun()
	{
		SetState(State.Running);
	}

	/// <summary>
	/// Removes up to number obstacles of the listed types that lie more than 20 units ahead, each
	/// fading out over 0.25 s.
	/// </summary>
	private void ClearItemBuff(float number = 0f, int itemid = 0)
	{
		int num = (int)number;
		Vector3 p = GetPosition();
		p.z += 20f;
		for (int i = 0; i < TomInGameObject.m_items.Count; i++)
		{
			if (p.z < TomInGameObject.m_items[i].GetPosition().z && (TomInGameObject.m_items[i].m_type == TomInGameObject.TYPE.Fence3 || TomInGameObject.m_items[i].m_type == TomInGameObject.TYPE.S || TomInGameObject.m_items[i].m_type == TomInGameObject.TYPE.BB || TomInGameObject.m_items[i].m_type == TomInGameObject.TYPE.BB2 || TomInGameObject.m_items[i].m_type == TomInGameObject.TYPE.BB3))
			{
				ATInGameObject aTInGameObject = TomInGameObject.m_items[i].GetComponent<ATInGameObject>();
				if (aTInGameObject != null)
				{
					aTInGameObject.SetEffect("FX_Shapefog", 1f);
				}
				TomInGameObject.m_items[i].Delete(0.25f);
				// The count is checked after each removal, so a number of 1 or less still removes
				// one.
				num--;
				if (num <= 0)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Places number items 70 to 99 units ahead in a random lane (−1, 0 or 1 lane widths). A
	/// random-item id is resolved through the drop table first.
	/// </summary>
	private void CreateItemBuff(float number = 0f, int itemid = 0)
	{
		ItemInfo itemInfo = ((TomInGameManager)InGameManager.Instance).GetItemInfo(itemid);
		if (itemInfo != null && itemInfo.InGameItemType == TomInGameObject.TYPE.RandomItem)
		{
			InGameDropItemInfo inGameDropItemInfo = MonoSingleton<InGameDropItemTableMgr>.instance.CheckDropItemChance(itemInfo.ItemId);
			if (inGameDropItemInfo != null)
			{
				itemid = inGameDropItemInfo.DropItemId;
			}
		}
		Vector3 vector = Vector3.zero;
		for (int i = 0; i < number; i++)
		{
			// Range(70, 100) on integers gives 70 to 99.
			vector = new Vector3((float)UnityEngine.Random.Range(-1, 2) * DynamicPlatform.widthPerLine, 0f, GetPosition().z + (float)UnityEngine.Random.Range(70, 100));
			TomInGameObject item = CheckColRangeObjects(TomInGameObject.m_items, vector);
			TomInGameObject itemInTheWay = CheckColRangeItems(TomInGameItem.m_items, item, vector);
			// If something lies within 4 units of z in that lane, the spawn moves onto it. A coin
			// or score item there is replaced.
			if (itemInTheWay != null)
			{
				ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemInTheWay.GetID());
				vector = GetCreateObjectPos(itemInTheWay, itemData, itemid);
				if (itemData.InGameItemType == TomInGameObject.TYPE.Coin1 || itemData.InGameItemType == TomInGameObject.TYPE.Coin2 || itemData.InGameItemType == TomInGameObject.TYPE.Coin3 || itemData.InGameItemType == TomInGameObject.TYPE.Coin4 || itemData.InGameItemType == TomInGameObject.TYPE.Score)
				{
					itemInTheWay.DeleteMe();
				}
			}
			if (vector != Vector3.zero)
			{
				Transform transform = DynamicPlatform.Instance.AddItem(vector, itemid);
				ATInGameObject component = transform.GetComponent<ATInGameObject>();
				if (component != null)
				{
					component.SetEffect("FX_Shapefog", 1f);
				}
			}
		}
	}

	/// <summary>
	/// Same placement as CreateItemBuff, but the item comes from the drop-table index for itemid. A
	/// 0 index skips that slot.
	/// </summary>
	private void CreateRandomItemBuff(float number = 0f, int itemid = 0)
	{
		Vector3 vector = Vector3.zero;
		for (int i = 0; i < number; i++)
		{
			vector = new Vector3((float)UnityEngine.Random.Range(-1, 2) * DynamicPlatform.widthPerLine, 0f, GetPosition().z + (float)UnityEngine.Random.Range(70, 100));
			TomInGameObject item = CheckColRangeObjects(TomInGameObject.m_items, vector);
			TomInGameObject itemInTheWay = CheckColRangeItems(TomInGameItem.m_items, item, vector);
			if (itemInTheWay != null)
			{
				ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemInTheWay.GetID());
				int dropItemIndex = MonoSingleton<InGameDropItemTableMgr>.instance.GetDropItemIndex(itemid, 1);
				// The index is drawn again below for the item actually added.
				if (dropItemIndex == 0) continue;
				vector = GetCreateObjectPos(itemInTheWay, itemData, dropItemIndex);
				if (itemData.InGameItemType == TomInGameObject.TYPE.Coin1 || itemData.InGameItemType == TomInGameObject.TYPE.Coin2 || itemData.InGameItemType == TomInGameObject.TYPE.Coin3 || itemData.InGameItemType == TomInGameObject.TYPE.Coin4 || itemData.InGameItemType == TomInGameObject.TYPE.Score)
				{
					itemInTheWay.DeleteMe();
				}
			}
			if (vector != Vector3.zero)
			{
				int itemId = MonoSingleton<InGameDropItemTableMgr>.instance.GetDropItemIndex(itemid, 1);
				if (itemId == 0) continue;
				Transform transform = DynamicPlatform.Instance.AddItem(vector, itemId);
				ATInGameObject component = transform.GetComponent<ATInGameObject>();
				if (component != null)
				{
					component.SetEffect("FX_Shapefog", 1f);
				}
			}
		}
	}

	/// <summary>
	/// Replaces random world objects lying more than 20 units ahead with the buff's item.
	/// </summary>
	private void ChangeObject()
	{
		List<Buff> list = BuffList[ItemTableMgr.Ability_Effect.ChangeObject];
		CoolTimeBuff coolTimeBuff = list[0] as CoolTimeBuff;
		if (coolTimeBuff == null)
		{
			return;
		}
		int subValue = coolTimeBuff.GetSubValue();
		// The buff's sub value is the item id, and 0 aborts.
		if (subValue == 0)
		{
			Debug.LogWarning(" buffdata itemid is 0" + subValue);
			return;
		}
		List<ItemAbilityInfo> listItemAbility = MonoSingleton<ItemTableMgr>.instance.GetItemData(GetID()).ListItemAbility;
		ItemAbilityInfo itemAbilityInfo = listItemAbility.Find((ItemAbilityInfo item) => item.AbilityId == 3164);
		List<ItemAbilityValueInfo> abilityValues = MonoSingleton<ItemTableMgr>.instance.GetItemAbilityValueTable()[itemAbilityInfo.ItemAbilityId];
		Vector3 p = GetPosition();
		p.z += 20f;
		// The number of replacements is Value2 from the first value row of ability 3164.
		int value = abilityValues[0].Value2;
		for (int i = 0; i < value; i++)
		{
			ItemInfo itemInfo = ((TomInGameManager)InGameManager.Instance).GetItemInfo(subValue);
			if (itemInfo != null && itemInfo.InGameItemType == TomInGameObject.TYPE.RandomItem)
			{
				InGameDropItemInfo inGameDropItemInfo = MonoSingleton<InGameDropItemTableMgr>.instance.CheckDropItemChance(itemInfo.ItemId);
				if (inGameDropItemInfo != null)
				{
					subValue = inGameDropItemInfo.DropItemId;
				}
			}
			if (TomInGameObject.m_items.Count == 0 || TomInGameObject.m_items == null)
			{
				break;
			}
			int index = UnityEngine.Random.Range(0, TomInGameObject.m_items.Count);
			Vector3 aheadPos = GetPosition();
			aheadPos.z += 20f;
			Vector3 position = TomInGameObject.m_items[index].GetPosition();
			// A pick that lands too close doesn't count and adds one more try. Tries stop once the
			// target passes 100.
			if (aheadPos.z < position.z)
			{
				if (TomInGameObject.m_items[index] != null)
				{
					TomInGameObject.m_items[index].DeleteMe();
					Transform transform = DynamicPlatform.Instance.AddItem(position, subValue);
					ATInGameObject component = transform.GetComponent<ATInGameObject>();
					if (component != null)
					{
						component.SetEffect("FX_Shapefog", 1f);
					}
				}
			}
			else
			{
				// This bound limits how many extra tries too-close picks can add.
				if (value > 100)
				{
					break;
				}
				value++;
			}
		}
	}

	/// <summary>
	/// Replaces world objects with itemid at the same positions. A random-item id is resolved
	/// through the drop table first.
	/// </summary>
	private void ChangeObjcetAll(float number = 0f, int itemid = 0)
	{
		Debug.Log((object)("itemid  " + itemid));
		Debug.Log((object)("number  " + number));
		ItemInfo itemInfo = ((TomInGameManager)InGameManager.Instance).GetItemInfo(itemid);
		if (itemInfo != null && itemInfo.InGameItemType == TomInGameObject.TYPE.RandomItem)
		{
			InGameDropItemInfo inGameDropItemInfo = MonoSingleton<InGameDropItemTableMgr>.instance.CheckDropItemChance(itemInfo.ItemId);
			if (inGameDropItemInfo != null)
			{
				itemid = inGameDropItemInfo.DropItemId;
			}
		}
		// The loop runs at most the starting count of objects and always works on the list's first
		// entry. A null entry is removed directly.
		int num = TomInGameObject.m_items.Count;
		while (TomInGameObject.m_items.Count > 0)
		{
			Vector3 position = TomInGameObject.m_items[0].GetPosition();
			if (TomInGameObject.m_items[0] != null)
			{
				TomInGameObject.m_items[0].DeleteMe();
				Transform transform = DynamicPlatform.Instance.AddItem(position, itemid);
				ATInGameObject component = transform.GetComponent<ATInGameObject>();
				if (component != null)
				{
					component.SetEffect("FX_Shapefog", 1f);
				}
			}
			else
			{
				TomInGameObject.m_items.RemoveAt(0);
			}
			num--;
			if (num == 0)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Converts score items whose id differs from itemid into itemid. The number of conversions is
	/// bounded by the starting item count.
	/// </summary>
	private void ChangeScoreObject(float number = 0f, int itemid = 0)
	{
		ItemInfo itemInfo = ((TomInGameManager)InGameManager.Instance).GetItemInfo(itemid);
		if (itemInfo != null && itemInfo.InGameItemType == TomInGameObject.TYPE.RandomItem)
		{
			InGameDropItemInfo inGameDropItemInfo = MonoSingleton<InGameDropItemTableMgr>.instance.CheckDropItemChance(itemInfo.ItemId);
			if (inGameDropItemInfo != null)
			{
				itemid = inGameDropItemInfo.DropItemId;
			}
		}
		int num = TomInGameItem.m_items.Count;
		for (int i = 0; i < TomInGameItem.m_items.Count; i++)
		{
			if (TomInGameItem.m_items[i].m_type == TomInGameObject.TYPE.Score && TomInGameItem.m_items[i].GetID() != itemid && TomInGameItem.m_items[i] != null)
			{
				Vector3 position = TomInGameItem.m_items[i].GetPosition();
				TomInGameItem.m_items[i].DeleteMe();
				Transform transform = DynamicPlatform.Instance.AddItem(position, itemid);
				ATInGameObject component = transform.GetComponent<ATInGameObject>();
				if (component != null)
				{
					component.SetEffect("FX_Shapefog", 1f);
				}
				num--;
				// After each conversion the scan restarts near the front of the list.
				i = 0;
			}
			if (num == 0)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Applies one of Magnet, Rush or DoubleScore at random, using Range(1, 4), which gives 1 to 3.
	/// </summary>
	private void RanItemBooster(float number = 0f, int itemid = 0)
	{
		int num = UnityEngine.Random.Range(1, 4);
		switch (num)
		{
		case 1:
			ApplyItemBuff(ItemTableMgr.Ability_Effect.Magnet, SetMagnet, itemid);
			break;
		case 2:
			ApplyItemBuff(ItemTableMgr.Ability_Effect.Rush, SetRush, itemid);
			break;
		case 3:
			ApplyItemBuff(ItemTableMgr.Ability_Effect.DoubleScore, SetDoubleScore, itemid);
			break;
		}
	}

	private void AddRush(float number = 0f, int itemid = 0)
	{
		ApplyItemBuff(ItemTableMgr.Ability_Effect.Rush, SetRush, 500038);
	}

	/// <summary>
	/// Acts only when the RushMagnetCharacter buff exists. It reads this character's effective
	/// time, stores it as both the countdown and the buff's execution time, and turns rush and
	/// magnet on.
	/// </summary>
	private void AddRushMagnet(float number = 0f, int itemid = 0)
	{
		ItemTableMgr.Ability_Effect key = ItemTableMgr.Ability_Effect.RushMagnetCharacter;
		if (!BuffList.ContainsKey(key) || BuffList[key].Count <= 0)
		{
			return;
		}
		itemid = GetID();
		ItemAbilityInfo itemAbilityInfo = ((TomInGameManager)InGameManager.Instance).GetItemAbilityInfo(itemid, key);
		if (itemAbilityInfo != null)
		{
			AddRushMagnetExcuteTime = itemAbilityInfo.GetAbilityValueInfo().EffectiveTime;
			BuffList[key][0].SetExecutionTime(AddRushMagnetExcuteTime);
			bAddRushMagnet = true;
			SetRushMagnet(on: true);
		}
	}

	/// <summary>
	/// Counts the rush-magnet time down each running frame and turns both effects off once it goes
	/// below 0.
	/// </summary>
	private void AddRushMagnetControll()
	{
		if (bAddRushMagnet)
		{
			AddRushMagnetExcuteTime -= Time.deltaTime;
			if (AddRushMagnetExcuteTime < 0f)
			{
				SetRushMagnet(on: false);
				bAddRushMagnet = false;
			}
		}
	}

	private void AddInvincible(float number = 0f, int itemid = 0)
	{
		ApplyItemBuff(ItemTableMgr.Ability_Effect.Invincible, SetInvincible, itemid);
	}

	/// <summary>
	/// Grants a magnet and a shield point, each through a fixed item id.
	/// </summary>
	private void AddMagnetShield(float number = 0f, int itemid = 0)
	{
		ApplyItemBuff(ItemTableMgr.Ability_Effect.Magnet, SetMagnet, 200011);
		ApplyItemBuff(ItemTableMgr.Ability_Effect.GetShieldPoint, SetProtect, 200057);
	}

	/// <summary>
	/// Chooses where a created item goes when something already occupies the spot.
	/// </summary>
	private Vector3 GetCreateObjectPos(TomInGameObject item, ItemInfo info, int createItemid)
	{
		Vector3 zero = Vector3.zero;
		ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(createItemid);
		Collider component = item.GetComponent<Collider>();
		switch (info.PrefabName)
		{
		case "IceFrog_I":
		case "Slide_M":
		case "Slide2":
		case "Fence3_M":
		case "IceFrog2_I":
		case "Fence3_C":
		case "Fence3_I":
		case "Slide_C":
		case "Slide_I":
			zero = new Vector3(item.GetPosition().x, 0f, item.GetPosition().z);
			break;
		case "Coin1":
		case "Coin2":
		case "Coin3":
		case "Coin4":
		case "Score1":
		case "Score2":
		case "Score3":
		case "obj_ghost_01":
		{
			float num;
			// Coin and score prefabs keep the existing item's height minus the new item's own
			// InGamePosY, or 0 when the existing item is on the ground.
			if (item.GetPosition().y == 0f)
			{
				num = 0f;
			}
			else
			{
				Vector3 position = item.GetPosition();
				num = position.y - itemData.InGamePosY;
			}
			float itemY = num;
			zero = new Vector3(item.GetPosition().x, itemY, item.GetPosition().z);
			break;
		}
		default:
			// Anything else puts the new item on top: collider height plus the existing item's
			// InGamePosY, or 3 above it without a collider.
			zero = ((!(component != null)) ? new Vector3(item.GetPosition().x, item.GetPosition().y + 3f, item.GetPosition().z) : new Vector3(item.GetPosition().x, component.bounds.size.y + info.InGamePosY, item.GetPosition().z));
			break;
		}
		return zero;
	}

	/// <summary>
	/// Finds objects in exactly the same lane x within ±4 of z and returns the one with the
	/// smallest z, or null.
	/// </summary>
	private TomInGameObject CheckColRangeObjects(List<TomInGameObject> items, Vector3 pos)
	{
		int colrangeZ = 4;
		// Lanes are compared with exact float equality, so only objects placed on the same lane
		// value match.
		List<TomInGameObject> list = items.FindAll((TomInGameObject item) => item.GetPosition().x == pos.x && item.GetPosition().z >= pos.z - (float)colrangeZ && item.GetPosition().z <= pos.z + (float)colrangeZ);
		if (list.Count == 0)
		{
			return null;
		}
		return GetDistanceNearestToObject(list);
	}

	/// <summary>
	/// Searches around the found object, or around pos when there is none. With no item nearby, the
	/// object itself is returned.
	/// </summary>
	private TomInGameObject CheckColRangeItems(List<TomInGameItem> items, TomInGameObject objItem, Vector3 pos)
	{
		int colrangeZ = 4;
		// Centring on the object makes the item search follow its exact position.
		pos = ((!(objItem == null)) ? objItem.GetPosition() : pos);
		List<TomInGameItem> list = items.FindAll((TomInGameItem item) => item.GetPosition().x == pos.x && item.GetPosition().z >= pos.z - (float)colrangeZ && item.GetPosition().z <= pos.z + (float)colrangeZ);
		if (list.Count == 0)
		{
			return objItem;
		}
		return GetDistanceNearestToObject(list);
	}

	/// <summary>
	/// Smallest z wins and ties keep the earlier entry. An empty list gives null.
	/// </summary>
	private TomInGameObject GetDistanceNearestToObject(List<TomInGameObject> list)
	{
		TomInGameObject result = null;
		for (int i = 0; i < list.Count; i++)
		{
			if (i == 0)
			{
				result = list[i];
			}
			else if (result.GetPosition().z > list[i].GetPosition().z)
			{
				result = list[i];
			}
		}
		return result;
	}

	private TomInGameObject GetDistanceNearestToObject(List<TomInGameItem> list)
	{
		TomInGameObject result = null;
		for (int i = 0; i < list.Count; i++)
		{
			if (i == 0)
			{
				result = list[i];
			}
			else if (result.GetPosition().z > list[i].GetPosition().z)
			{
				result = list[i];
			}
		}
		return result;
	}

	/// <summary>
	/// Resolves a random-item id through the drop table, then grants that item number times.
	/// </summary>
	private void GainItemBuff(float number = 0f, int itemid = 0)
	{
		ItemInfo itemInfo = ((TomInGameManager)InGameManager.Instance).GetItemInfo(itemid);
		if (itemInfo != null && itemInfo.InGameItemType == TomInGameObject.TYPE.RandomItem)
		{
			InGameDropItemInfo inGameDropItemInfo = MonoSingleton<InGameDropItemTableMgr>.instance.CheckDropItemChance(itemInfo.ItemId);
			if (inGameDropItemInfo != null)
			{
				itemid = inGameDropItemInfo.DropItemId;
			}
		}
		gameManager.OnGettingItem(itemid, (int)number);
	}

	private bool IsProtect()
	{
		return isProtect;
	}

	private bool IsRolling()
	{
		return rolling;
	}

	private bool IsRush()
	{
		return isRush;
	}

	private bool IsLowHp()
	{
		return isLowHp;
	}

	private bool IsRushMagnet()
	{
		return isRush && isMagnetOn;
	}

	/// <summary>
	/// True during the pogo rise, during any paraglide, or whenever the previous jump was a pogo.
	/// </summary>
	public bool IsPogo()
	{
		if (m_jumpType != JUMPTYPE.POGO && m_jumpType != JUMPTYPE.PARAGLIDE)
		{
			return m_prevjumpType == JUMPTYPE.POGO;
		}
		return true;
	}

	private bool IsDay()
	{
		return ((ATBattleManager)BattleManager.Instance).IsDay();
	}

	private bool IsNight()
	{
		return !((ATBattleManager)BattleManager.Instance).IsDay();
	}

	private bool IsBattleMode()
	{
		return m_controlMode == ATBattleManager.MODE.BATTLE;
	}

	private bool IsRushMode()
	{
		return m_controlMode == ATBattleManager.MODE.RUSH;
	}

	private bool IsChaseMode()
	{
		return m_controlMode == ATBattleManager.MODE.CHASE;
	}

	private bool IsWaterMode()
	{
		return m_controlMode == ATBattleManager.MODE.WATERLINE;
	}

	private bool IsJumpOver()
	{
		return jumpOver;
	}

	private bool IsSkillActive()
	{
		if (GetSkillAction() != null)
		{
			return GetSkillAction().IsActiveNow();
		}
		return false;
	}

	private bool IsNormalJumping()
	{
		return m_jumpType == JUMPTYPE.NORMAL;
	}

	public bool IsDoubleScore()
	{
		return isDoubleScore;
	}

	public bool IsDoubleCoin()
	{
		return isDoubleCoin;
	}

	/// <summary>
	/// Rolling under a sliding obstacle.
	/// </summary>
	public bool IsSlide()
	{
		return slidingObstacle && rolling;
	}

	public bool IsInvincibleEditMode()
	{
		return invincibleEditorMode;
	}

	public bool IsBtnPress()
	{
		return isbtnPress;
	}

	public bool IsBtnClick()
	{
		return isbtnClick;
	}

	public bool IsFemale()
	{
		return isFemale;
	}

	public bool IsTag()
	{
		return tagging;
	}

	/// <summary>
	/// Predicate for chance buffs that fire on their trigger without further condition.
	/// </summary>
	private bool IsTrue()
	{
		return true;
	}
}
