/*
 * Runs the runner game's battle on top of BattleManager. It builds character and enemy parameters
 * from item and stat tables, spawns the main runner and relay characters, and switches between the
 * normal run and the portal modes (chase, battle, rush, waterline, coin). SetMode starts
 * ChangeMode_Coroutine, which clears reserved items, enemies and every mode wave, rebuilds the
 * platform for the new mode, sets lighting and music, and then hands control back to the runner.
 * OnBattleUpdate culls items or enemies, moves the day/night cycle forward by the distance run
 * since the last sample, and checks the barren debuff. Tag, revival and character-change sequences
 * run as coroutines that swap m_runner and wait until the new runner catches up.
 */
using RennoTro;
using Tangent.Game;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ATBattleManager : BattleManager {
	/// <summary>
	/// Latitudes below this value count as day. The day half of the cycle maps the remaining
	/// fraction 1→0 onto latitude 0→120.
	/// </summary>
	private const int dayLatitudeMax = 120;
 	/// <summary>
 	/// Upper end of the night range. The night half runs latitude from 120 up to this value, a span
 	/// of 180, as the remaining fraction falls from 1 to 0.
 	/// </summary>
 	private const int nightLatitudeMax = 300;
	/// <summary>
	/// The active mode chooses the camera, platform, wave, lighting and music setup in
	/// ChangeMode_Coroutine. Any value without its own case there, NORMAL included, takes the
	/// default branch.
	/// </summary>
	public enum MODE { NORMAL,CHASE,BATTLE,RUSH,WATERLINE,COIN, MAX, }

	/// <summary>
	/// AddBarrenDistance casts item IDs straight to this enum, so only IDs equal to these values
	/// reach a debuff. ClearBarrenData steps from TagDebuff up to, but not including, None, so that
	/// loop depends on the values being consecutive.
	/// </summary>
	public enum BarrenType
	{
		TagDebuff = 800001,
		AbilityDebuff = 800002,
		None = 800003
	}

	/// <summary>
	/// Filled by CreateTwoSides. Enemies are created on m_enemyTeam, while allies and runners go on
	/// m_ourTeam.
	/// </summary>
	int m_ourTeam, m_enemyTeam;
	/// <summary>
	/// Runner controllers keyed by character ID. InitCharacter reuses an existing entry instead of
	/// spawning again, so a character that was swapped out keeps its object when it returns. The
	/// dictionary is cleared in OnBattleFinish.
	/// </summary>
	Dictionary<int, TomRunnerController> m_friends = new Dictionary<int, TomRunnerController>();
	/// <summary>
	/// Holds only the TagDebuff and AbilityDebuff workers created in SetupActionsOnce. There is no
	/// entry for None.
	/// </summary>
	Dictionary<BarrenType,BarrenDebuff> m_barrenDebuffs = new Dictionary<BarrenType, BarrenDebuff>();
	/// <summary>
	/// The runner currently under control, returned by GetMain. OnBattleStart, TagAnimation and
	/// ChangeCharacterAnimation replace it.
	/// </summary>
	TomRunnerController m_runner;
	ATInGameCutScene m_cutScene = null;
	/// <summary>
	/// Set by SetCutSceneEndingItem and given an effect in FinishiAnimation. At each battle start,
	/// ClearCutSceneEndingItem deletes it and sets it to null.
	/// </summary>
	TomInGameItem m_cutSceneEndingItem = null;

	/// <summary>
	/// Only read here. While true, OnBattleStart plays the intro cut scene unless the start mode is
	/// COIN.
	/// </summary>
	bool cutScene = true;
	/// <summary>
	/// Each entry is the heal amount for one revival. ReviveAnimation dequeues one entry per
	/// revival, and IsRevival reports whether any are left. Both fill methods clear the queue
	/// first.
	/// </summary>
	Queue<int> qRevivalCount = new Queue<int>();

	/// <summary>
	/// These stay at their defaults until SetCurStage finds stage info for an ID.
	/// </summary>
	int stageId;
	int stageHpReduce = 0;
	float stageSpeedVariation = 0f;
	MODE m_gameMode = MODE.NORMAL;
	/// <summary>
	/// Empty subclass that serves as the type of the shared mode timer. The remaining-time and
	/// portal-progress queries read that timer.
	/// </summary>
	public class ModeChanger : SimpleWorker {}

	ModeChanger m_modeTimer = null;
	int m_EnterModeNumber = 0;
	PlatformBuilder.PLATFORM_ARRANGE_TYPE curNormalPlatformType;
	/// <summary>
	/// Holds the running mode-change coroutine so that SetMode can stop a transition still in
	/// progress before it starts the next one.
	/// </summary>
	IEnumerator changeMode = null;
	float timer = 0.0f;
	int m_modeSeqIndex = 0; //for normalmode
	/// <summary>
	/// One counter per input type. AddInputCount ignores any type whose integer value is 4 or more.
	/// </summary>
	int[] InputCount = new int[4];
	/// <summary>
	/// The last ability-debuff state that was applied. UpdateBarrenDebuff acts only when the
	/// worker's IsExecuting differs from it.
	/// </summary>
	bool isBarrenDebuff = false;
	/// <summary>
	/// Previous runner positions. Distances are accumulated as z differences between these and the
	/// current position, so sideways or vertical movement is not counted.
	/// </summary>
	Vector3 prevPortalPos = Vector3.zero;
	Vector3 prevBattlePartalPos = Vector3.zero;
	Vector3 prevDayAndNightPos = Vector3.zero;
	/// <summary>
	/// z distance run in NORMAL since the last portal node or mode change. exitportalDistance is
	/// the same measure in BATTLE, used toward the exit portal.
	/// </summary>
	float portalDistance = 0f;
	float exitportalDistance = 0f;
	/// <summary>
	/// z distance run in the current day/night phase. It is reset to 0 when SetDayAndNight moves to
	/// the next phase.
	/// </summary>
	float dayAndNightDistance = 0;
	/// <summary>
	/// Phase counter that starts at 1 each battle. Odd values pick the day text ID and even values
	/// pick the night text ID in ShowChangeDayAndNightText_Coroutine.
	/// </summary>
	int changeDayAndNightCount = 1;
	bool isday = true;

	/// <summary>
	/// Caches one parameter object per (name, level) pair, so repeated spawns of the same enemy
	/// share it.
	/// </summary>
	GenericPool<System.Tuple<string, int>, InGameObject.Parameter> m_paramPool = new GenericPool<System.Tuple<string, int>, InGameObject.Parameter>();
	/// <summary>
	/// Has waves for CHASE, BATTLE, RUSH, WATERLINE and COIN only. NORMAL has no key, which is why
	/// GetModeWave returns null for it.
	/// </summary>
	Dictionary<MODE, ATModeWave> m_ModeWave = new Dictionary<MODE, ATModeWave>();
	List<TomInGameObject.TYPE> m_portalPool = new List<TomInGameObject.TYPE>();

	protected override void OnInitializationBattle() {
		// Assigns the two team IDs used by every later New call.
		m_teamManager.CreateTwoSides(out m_ourTeam, out m_enemyTeam);
	}

	public TomRunnerController GetMain() { return m_runner; }

	/// <summary>
	/// Builds a fresh runner parameter on every call; unlike GetParameter it uses no pool. The
	/// character type picks the subclass, equipment prefabs are copied when equip data exists, and
	/// stats come from the character's stat info at the player's enhance level. Speed, attack range
	/// and critical chance are scaled by 0.01, so a Speed value of 850 gives a move speed of 8.5.
	/// </summary>
	InGameObject.Parameter BuildInGameObjectParameters(int characterID)
	{
		TomRunnerController.Parameter newparam = null;

		ItemInfo iteminfo = ingameManager.GetItemInfo(characterID);

		//캐릭터 별로 매개변수가 달라진다.
		if(iteminfo.characterType == ItemTableMgr.CharacterType.Finn)		{
			// Finn and Jake each get their own subclass.
			newparam = new FinnParameter();
		}else if(iteminfo.characterType == ItemTableMgr.CharacterType.Jake)		{
			newparam = new JakeParameter();
		}else if(iteminfo.characterType == ItemTableMgr.CharacterType.Bublegum)		{
			// Bublegum, Marceline, Flame, LemonGrab and Fionna all share PBParameter.
			newparam = new PBParameter();
		}
		else if(iteminfo.characterType == ItemTableMgr.CharacterType.Marceline)		{
			newparam = new PBParameter();
		}
		else if(iteminfo.characterType == ItemTableMgr.CharacterType.Flame)		{
			newparam = new PBParameter();
		}
		else if(iteminfo.characterType == ItemTableMgr.CharacterType.LemonGrab)		{
			newparam = new PBParameter();
		}
		else if(iteminfo.characterType == ItemTableMgr.CharacterType.Fionna)		{
			newparam = new PBParameter();
		}
		else{
			CLog.LogError("invalid characterID");
		}

		CharacterEquipmentInfo characterEquipData = ingameManager.GetCharacterEquipData(characterID);
		if (characterEquipData != null)
		{
			newparam.SetWeapon(characterEquipData.EquipmentItemInfo.PrefabName);
			newparam.SetMissile(characterEquipData.BulletItemInfo.PrefabName);
			newparam.SetExplosion(characterEquipData.ExplosionPrefab);
		}

		StatInfo statinfo = ingameManager.GetCharacterStat(characterID);
		int iAbilityValue = statinfo.GetStatInfo(ItemTableMgr.StatType.HP).GetAbilityValue();
		// HP is the HP stat's ability value converted to float, unlike attack and defense, which
		// come from GetStatAbilityValue.
		float HP = (float)iAbilityValue;
		newparam.InitHP(HP);
		newparam.SetLevel(PlayerData.instance.GetUserCharacterInfo(characterID).EnhanceLevel);
		newparam.SetAttack((float)statinfo.GetStatAbilityValue(ItemTableMgr.StatType.Damage));
		newparam.SetDefense((float)statinfo.GetStatAbilityValue(ItemTableMgr.StatType.Armor));
		// Cooldown range, duration and execution chance are all read from the Damage stat's
		// ability data.
		newparam.SetCooltime(statinfo.GetAbilityMinCoolTime(ItemTableMgr.StatType.Damage), statinfo.GetAbilityMaxCoolTime(ItemTableMgr.StatType.Damage));
		newparam.SetDuration(statinfo.GetAbilityEffectiveTime(ItemTableMgr.StatType.Damage));
		newparam.SetExecutionChance(statinfo.GetExecuteChange(ItemTableMgr.StatType.Damage));
		newparam.SetMoveSpeed(statinfo.GetStatAbilityValue(ItemTableMgr.StatType.Speed) * 0.01f);
		newparam.SetHPDrainPerSec(statinfo.GetStatAbilityValue(ItemTableMgr.StatType.ReduceHPSpeed));
		// Starts with no portal system data. On each mode change, ChangeMode_Coroutine passes a
		// portal system ID to the runner through SetChangeMode.
		newparam.SetPortalSystemData(null);
		newparam.SetAttackRange(statinfo.GetStatAbilityValue(ItemTableMgr.StatType.AttackRange) * 0.01f);
		newparam.SetCriticalChance(statinfo.GetStatAbilityValue(ItemTableMgr.StatType.CriticalChance)*0.01f);
		newparam.SetRadius(iteminfo.Radius);
		return newparam;
	}

	/// <summary>
	/// Returns the cached parameter for (name, level), or builds one for an enemy or ally prefab.
	/// Base stats are read at item level 1 and then scaled by level. When the name has no item
	/// info, an empty parameter is cached anyway, so the error is logged only once per key.
	/// </summary>
	public override InGameObject.Parameter GetParameter(string name, int level)
	{
		System.Tuple<string, int> key = new System.Tuple<string, int>(name, level );
		InGameObject.Parameter val = m_paramPool.Find( key );
		if ( val != null) {
			return val;
		}
		val = new InGameObject.Parameter();
		ItemInfo iteminfo = ingameManager.GetItemInfo(name);
		if (iteminfo != null)
		{
			CharacterEquipmentInfo characterEquipData = ingameManager.GetCharacterEquipData(iteminfo.ItemId);
			if(characterEquipData != null) {
				if(characterEquipData.EquipmentItemInfo != null)
					val.SetWeapon(characterEquipData.EquipmentItemInfo.PrefabName);
				if(characterEquipData.BulletItemInfo != null)
					val.SetMissile(characterEquipData.BulletItemInfo.PrefabName);
				val.SetAI(characterEquipData.AI);
				val.SetExplosion(characterEquipData.ExplosionPrefab);

				CharacterEquipmentInfo charequip = ingameManager.GetCharacterEquipData(iteminfo.ItemId);
				val.SetEnemyMoveType(charequip == null ? CharacterEquipmentInfoTableMgr.MoveType.None : charequip.MoveType);
			}


			// Uses the enhance type of the first listed ability, or 0 when the item lists no
			// abilities.
			StatInfo statinfo = ingameManager.GetItemStat(iteminfo.ItemId, 1, (ItemTableMgr.ItemAbility_EnhanceType)(iteminfo.ListItemAbility.Count == 0? 0 : (int)iteminfo.ListItemAbility[0].EnhanceType));
			// HP, attack, defense and critical chance grow with level through
			// GetLevelWithIncreaseStatValue.
			int hp = GetLevelWithIncreaseStatValue(statinfo.GetStatAbilityValue(ItemTableMgr.StatType.HP), level);
			val.InitHP(hp);
			val.SetLevel(level);
			val.SetAttack(GetLevelWithIncreaseStatValue(statinfo.GetStatAbilityValue(ItemTableMgr.StatType.Damage), level));
			val.SetCooltime(statinfo.GetAbilityMinCoolTime(ItemTableMgr.StatType.Damage), statinfo.GetAbilityMaxCoolTime(ItemTableMgr.StatType.Damage));
			val.SetDuration(statinfo.GetAbilityEffectiveTime(ItemTableMgr.StatType.Damage));
			val.SetExecutionChance(statinfo.GetExecuteChange(ItemTableMgr.StatType.Damage));
			val.SetDefense(GetLevelWithIncreaseStatValue(statinfo.GetStatAbilityValue(ItemTableMgr.StatType.Armor), level));
			// Passing level 1 makes (level - 1) zero, so move speed and attack range do not grow
			// with monster level. For example, Speed 350 gives 3.5 at every level.
			float moveSpeed = ZenvoMex.Utils.RoundValue(GetLevelWithIncreaseStatValue(statinfo.GetStatAbilityValue(ItemTableMgr.StatType.Speed), 1) * 0.01f, 2);
			val.SetMoveSpeed(moveSpeed);
			val.SetAttackRange(ZenvoMex.Utils.RoundValue(GetLevelWithIncreaseStatValue(statinfo.GetStatAbilityValue(ItemTableMgr.StatType.AttackRange), 1) * 0.01f, 2));
			val.SetScore(statinfo.GetStatAbilityValue(ItemTableMgr.StatType.Score));
			// Critical chance is scaled by level first, then multiplied by 0.01 and rounded to two
			// decimals.
			val.SetCriticalChance(ZenvoMex.Utils.RoundValue(GetLevelWithIncreaseStatValue(statinfo.GetStatAbilityValue(ItemTableMgr.StatType.CriticalChance), level)*0.01f, 2));
			val.SetRadius(iteminfo.Radius);
		}
		else
		{
			CLog.LogError("Invalid name:" + name);
		}
		// The entry is stored even when the name was invalid.
		m_paramPool.Add(key, val);
		return val;
	}

	/// <summary>
	/// Adds (level - 1) steps of a per-level growth rate from config to the value. The config value
	/// is in 1/10000 units and is rounded to two decimals. Example: config 1000 gives 0.1, so value
	/// 200 at level 5 becomes 200 + (int)(200 * 4 * 0.1) = 280. Levels 0 and 1 both return the
	/// value unchanged.
	/// </summary>
	private int GetLevelWithIncreaseStatValue(int value, int level)
	{
		if (level == 0)
			return value;

		int ConfigValue = ingameManager.GetConfigData("MonsterLvWithIncreaseStatValueByPacent");
		value += (int)(value * ( ( level - 1) * (ZenvoMex.Utils.RoundValue(ConfigValue * 0.0001f, 2)) ));

		return value;
	}

	/// <summary>
	/// Float overload that uses the same config rate and formula as the int version.
	/// </summary>
	private float GetLevelWithIncreaseStatValue(float value, int level)
	{
		if (level == 0)
			return value;

		int ConfigValue = ingameManager.GetConfigData("MonsterLvWithIncreaseStatValueByPacent");
		value += (int)(value * ( ( level - 1) * (ZenvoMex.Utils.RoundValue(ConfigValue * 0.0001f, 2)) ));

		return value;
	}

	/// <summary>
	/// The level is capped at the MaxMonsterLevel config value before the lookup, so every
	/// requested level above the cap shares one cached parameter.
	/// </summary>
	public InGameObject CreateEnemy(string name, int level) {
		level = Mathf.Min(ingameManager.GetConfigData("MaxMonsterLevel"), level);
		return New(name, m_enemyTeam, GetParameter(name, level));
	}

	/// <summary>
	/// Unlike CreateEnemy, the level is not capped here.
	/// </summary>
	public InGameObject CreateAlly(string name, int level)
	{
		return New(name, m_ourTeam, GetParameter(name, level));
	}

	public MODE GetMode() {
		return m_gameMode;
	}

	/// <summary>
	/// Enemies are the objects hostile to the current main runner.
	/// </summary>
	public void DeleteAllEnemies() {
		List<InGameObject> enemies = GetAllEnemies();
		for ( int i = 0; i < enemies.Count; i++ ) {
			Delete( enemies[ i ] );
		}
	}

	/// <summary>
	/// Depends on GetMain, so the result changes when m_runner is swapped.
	/// </summary>
	public List<InGameObject> GetAllEnemies() {
		return GetHostileObjects( GetMain() );
	}

	public float GetRemainingTimeForCurrentMode() {
		// m_modeTimer is only assigned in SetupActionsOnce.
		return m_modeTimer.GetRemainingExecutionTime();
	}

	public ModeChanger GetModeTimer(){return m_modeTimer;}


	/// <summary>
	/// Registers the mode timer, one wave worker per portal mode, the cut scene and the two barren
	/// debuff workers in the action pool, and keeps each returned instance. OnBattleStart and
	/// ChangeMode_Coroutine use all of these.
	/// </summary>
	protected override void SetupActionsOnce() {
		m_modeTimer = (ModeChanger)AddToActionPool(new ModeChanger());
		m_ModeWave[MODE.BATTLE] = (ATModeWave)AddToActionPool(new ATBattleModeWave());
		m_ModeWave[MODE.CHASE] = (ATModeWave)AddToActionPool(new ATChaseModeWave());
		m_ModeWave[MODE.RUSH] = (ATModeWave)AddToActionPool(new ATRushModeWave());
		m_ModeWave[MODE.WATERLINE] = (ATModeWave)AddToActionPool(new ATWaterLineModeWave());
		m_ModeWave[MODE.COIN] = (ATModeWave)AddToActionPool(new ATCoinWave());

		m_cutScene = (ATInGameCutScene)AddToActionPool(new ATInGameCutScene());//cutscene
		m_cutScene.Disable(); //should be disable till all the initialization of the battle is done.

		m_barrenDebuffs[BarrenType.TagDebuff] = (BarrenDebuff)AddToActionPool(new BarrenDebuff());
		m_barrenDebuffs[BarrenType.AbilityDebuff] = (BarrenDebuff)AddToActionPool(new BarrenDebuff());
	}

	/// <summary>
	/// The item ID is cast to BarrenType. Only IDs 800001 and 800002 find a worker; any other ID is
	/// ignored.
	/// </summary>
	public void AddBarrenDistance(int itemid , int graphicId, float start, float end)
	{
		if(m_barrenDebuffs.ContainsKey((BarrenType)itemid))
			m_barrenDebuffs[(BarrenType)itemid].AddBarrenDist(graphicId, start, end);
	}

	/// <summary>
	/// Returns null for None, because no worker is stored under it.
	/// </summary>
	public BarrenDebuff GetBareenData(BarrenType type)
	{
		if(m_barrenDebuffs.ContainsKey(type))
			return m_barrenDebuffs[type];

		return null;
	}

	/// <summary>
	/// Called after each mode change and whenever a newly swapped-in runner takes control.
	/// </summary>
	void ApplyModeToMainCharacter() {
		GetMain().SetControlMode(m_gameMode);
	}

	/// <summary>
	/// Starts with reddish colors for COIN and replaces them with near-white and white for every
	/// other mode. The bottom color goes into the last key of the day sky gradient and the top
	/// color into the last key of the ambient gradient. Each edited key array is written back with
	/// SetKeys, keeping the existing alpha keys.
	/// </summary>
	void SetupSkyColor(MODE m){
		Color bottomColor = new Color(246f/255f, 36f/255f, 36f/255f);
		Color topColor = new Color(227f/255f, 184f/255f, 184f/255f);
		if(m != MODE.COIN){
			bottomColor = new Color(255f/255f, 243f/255f, 234f/255f);
			topColor = Color.white;
		}
		Gradient gradient = TOD_Sky.Instance.Day.SkyColor;
		GradientColorKey[] colorKeys = gradient.colorKeys;
		colorKeys[colorKeys.Length - 1].color = bottomColor;
		TOD_Sky.Instance.Day.SkyColor.SetKeys(colorKeys, gradient.alphaKeys);

		Gradient gradient2 = TOD_Sky.Instance.Day.AmbientColor;
		GradientColorKey[] colorKeys2 = gradient2.colorKeys;
		colorKeys2[colorKeys2.Length - 1].color = topColor;
		TOD_Sky.Instance.Day.AmbientColor.SetKeys(colorKeys2, gradient2.alphaKeys);

	}

	/// <summary>
	/// Steps run in a fixed order. First comes the fade when a portal caused the change. Next, the
	/// position is remembered when leaving NORMAL. Then reserved items, enemies and all waves are
	/// cleared before m_gameMode changes. After that the switch builds the new mode's platform and
	/// wave. Only then does the runner get the mode and control back. ingameStart marks the call
	/// from OnBattleStart.
	/// </summary>
	IEnumerator ChangeMode_Coroutine(MODE m,InGameObject cause, bool ingameStart) {
		SetupSkyColor(m);

		// cause is the portal object. When it is null, there is no fade and no portal entry or
		// exit sequence.
		if(cause != null){
			// Returning to NORMAL uses a 0.2 s fade. Entering another mode first plays the
			// runner's portal entry at the portal position and then fades over 1 s.
			if(m == MODE.NORMAL) {
				float transitionDuration = 0.2f;
				InGameLightManager.Instance.SetColor( Color.black, Color.grey, Color.black, transitionDuration );
				yield return new WaitForSeconds(transitionDuration);
			}
			else {
				TomRunnerController runner = GetMain();
				runner.OnEnteringPortal(cause.GetPosition());
				float transitionDuration = 1f;
				InGameLightManager.Instance.SetColor( Color.black, Color.grey, Color.black, transitionDuration );
				yield return new WaitForSeconds(transitionDuration);
			}
		}
		MODE prevmode = m_gameMode;
		// && binds tighter than ||, so this reads as (leaving NORMAL for another mode) or game
		// start. The stored position is restored by ApplyRememberbyChangeMode in the NORMAL branch
		// below.
		if(m != MODE.NORMAL && m_gameMode == MODE.NORMAL || ingameStart)
			GetMain().RememberCurPosbyEnterPortal(ingameStart);

		// Clears every reserved slot from PORTAL up to NONE, so stale portals and food do not
		// appear in the new mode.
		for(PlatformBuilder.RESERVEED_TYPE type = PlatformBuilder.RESERVEED_TYPE.PORTAL; type < PlatformBuilder.RESERVEED_TYPE.NONE; type++)
			DynamicPlatform.Instance.m_builder.CancelReservedItem(type);

		// Removes enemies left over from the old mode before the new wave starts.
		DeleteAllEnemies();
		// NORMAL keeps ID 0. COIN also gets 0 from GetPortalSystemId.
		int portalsystemId = 0;
		if(m != MODE.NORMAL)
			portalsystemId = GetPortalSystemId(m);

		GetMain().SetChangeMode(portalsystemId, ingameStart);

		// Clears the completion callback left on the shared mode timer by the previous mode.
		m_modeTimer.SetExecutionCompletionCallback(null);
		{
			// Every wave is cleared, not only the one for the mode being left.
			Dictionary<MODE, ATModeWave>.Enumerator iter = m_ModeWave.GetEnumerator();
			while (iter.MoveNext()) {
				iter.Current.Value/*ModeWave*/.ClearMode();
			}
		}

		// The mode is stored before the camera and platform are told about it and before the
		// switch runs.
		m_gameMode = m;
		TomInGameCamera.Instance.SetMode(m);
		DynamicPlatform.Instance.SetMode(m);

		// Defaults for modes that do not override them: white lights, skybox at 70% of ambient,
		// the default fog start, an immediate color change, and a light at height 5 with range 100
		// and intensity 0.5.
		Color ambientLightColor = Color.white;
		Color pointLightColor = Color.white;
		Color skyboxColor = ambientLightColor * 0.7f;
		float fog = InGameLightManager.cameraFogStart;
		float untwirlDuration = 0f;
		bool fogEnable = false;
		bool lightEnable = false;
		float lightHeight = 5f;
		float lightRange = 100;
		float lightIntensity = 0.5f;

		// Portal progress in NORMAL starts over after every mode change.
		portalDistance = 0.0f;
		switch ( m )
		{
			/////////////////////////////////////////////////////////////////////
			// CHASE WAVE
		case MODE.CHASE:
			fogEnable = true;
			lightEnable = true;
			pointLightColor = Color.black;

			// In chase, the platform is rebuilt 50 units behind the platform center and the wave
			// enters 50 units ahead of it.
			Vector3 pos = ingameManager.GetPlatformCenter() + Vector3.forward * 50;
			DynamicPlatform.Instance.ReplacePlatformByModeChange(ingameManager.GetPlatformCenter() - Vector3.forward * 50);
			m_ModeWave[MODE.CHASE].EnterMode(pos);
		    ambientLightColor = Color.white * 0.8f;
		    skyboxColor = ambientLightColor * 0.5f;
				break;
		/////////////////////////////////////////////////////////////////////
		// BATTLE WAVE
		case MODE.BATTLE:
			fogEnable = true;
			lightEnable = true;
			// In battle, the platform is rebuilt 10 units behind the center and the wave enters 70
			// units ahead. This mode overrides the lights and uses a fog start of 30.
			Vector3 Pos = ingameManager.GetPlatformCenter() + Vector3.forward * 70;
			DynamicPlatform.Instance.ReplacePlatformByModeChange(ingameManager.GetPlatformCenter() - Vector3.forward * 10);
			m_ModeWave[MODE.BATTLE].EnterMode(Pos);
			pointLightColor = new Color32(191, 196, 232, 255);
			ambientLightColor = new Color32(55, 41, 110, 255);
			skyboxColor = new Color32(30, 31, 46, 255);
			fog = 30;
			lightHeight = 5;
			lightRange = 110;
			lightIntensity = 0.8f;
			break;
		/////////////////////////////////////////////////////////////////////
		// RUSH WAVE
		case MODE.RUSH:
			fogEnable = true;
			lightEnable = false;

			DynamicPlatform.Instance.ReplacePlatformByModeChange(ingameManager.GetPlatformCenter() - Vector3.forward * 10);
			m_ModeWave[MODE.RUSH].EnterMode(ingameManager.GetPlatformCenter());
			break;
		/////////////////////////////////////////////////////////////////////
		// WATERLINE WAVE
		case MODE.WATERLINE:
			fogEnable = true;
			lightEnable = false;

			DynamicPlatform.Instance.ReplacePlatformByModeChange(ingameManager.GetPlatformCenter() - Vector3.forward * 10);
			m_ModeWave[MODE.WATERLINE].EnterMode(ingameManager.GetPlatformCenter());
			// The waterline runner is lifted 5 units above its current position.
			Vector3 startpos = m_runner.GetPosition();
			startpos.y += 5f;
			m_runner.SetPosition(startpos);
			break;
		/////////////////////////////////////////////////////////////////////
		// COIN WAVE
		case MODE.COIN:
			fogEnable = true;
			lightEnable = false;

			DynamicPlatform.Instance.ReplacePlatformByModeChange(ingameManager.GetPlatformCenter() - Vector3.forward * 10);
			m_ModeWave[MODE.COIN].EnterMode(ingameManager.GetPlatformCenter());
			// The coin start position is built from Vector3.zero, so the runner goes to (0, 0, 5)
			// in world space rather than relative to the platform center.
			Vector3 spos = Vector3.zero;
			spos.z += 5f;
			m_runner.SetPosition(spos);
			break;
		/////////////////////////////////////////////////////////////////////
		// NORMAL WAVE
		default:
		{
			fogEnable = true;
			lightEnable = true;
			untwirlDuration = 0f;
			// The point light is black while isday is true and white otherwise. The value of isday
			// is whatever it was when this runs.
			pointLightColor = isday ? Color.black : Color.white;
			lightIntensity = InGameLightManager.Instance.GetNormalNightLightIntensity();

			// Restores the position remembered on portal entry before Restart rebuilds the
			// platform around the center.
			GetMain().ApplyRememberbyChangeMode();//Before Replace
			DynamicPlatform.Instance.Restart(ingameManager.GetPlatformCenter( ) - Vector3.forward * 10, ingameManager.GetPlatformCenter());

			// Reserves the three food items, each in a random lane x of -1, 0 or 1 (the int
			// Random.Range upper bound is exclusive) and at its reserved type's generation
			// distance ahead of the platform center.
			Vector3 portalPos = new Vector3(Random.Range(-1, 2), 0f, ingameManager.GetPlatformCenter().z + DynamicPlatform.Instance.m_builder.GetReservedGenDistance(PlatformBuilder.RESERVEED_TYPE.FOOD1));
			DynamicPlatform.Instance.m_builder.SetReservedItem(PlatformBuilder.RESERVEED_TYPE.FOOD1, portalPos, TomInGameObject.TYPE.Food1);
			portalPos = new Vector3(Random.Range(-1, 2), 0f, ingameManager.GetPlatformCenter().z + DynamicPlatform.Instance.m_builder.GetReservedGenDistance(PlatformBuilder.RESERVEED_TYPE.FOOD2));
			DynamicPlatform.Instance.m_builder.SetReservedItem(PlatformBuilder.RESERVEED_TYPE.FOOD2, portalPos, TomInGameObject.TYPE.Food2);
			portalPos = new Vector3(Random.Range(-1, 2), 0f, ingameManager.GetPlatformCenter().z + DynamicPlatform.Instance.m_builder.GetReservedGenDistance(PlatformBuilder.RESERVEED_TYPE.FOOD3));
			DynamicPlatform.Instance.m_builder.SetReservedItem(PlatformBuilder.RESERVEED_TYPE.FOOD3, portalPos, TomInGameObject.TYPE.Food3);
		}
		
			break;
		}

		ApplyModeToMainCharacter();

		// Portal modes apply fog, colors and music and remove barren visuals. NORMAL leaves
		// lighting to the day/night code and restarts the stage music, except at game start.
		if(m != MODE.NORMAL){
			InGameLightManager.Instance.SetFog( fog, 0.5f );
      		InGameLightManager.Instance.SetColor( ambientLightColor, pointLightColor, skyboxColor, untwirlDuration );
			PlayInGameSoundBGM(m);
			SetBarrenEnvironment(false);
		}
		else if(!ingameStart){
			PlayInGameNormalSoundBGM(stageId);
		}

		// Light, fog and light placement are applied in every mode, using the defaults when the
		// mode set nothing.
		InGameLightManager.Instance.Light = lightEnable;
		InGameLightManager.Instance.Fog( fogEnable );
		InGameLightManager.Instance.SetLight( Vector3.up * lightHeight , lightRange, lightIntensity );

		// Chase intro: the camera moves to the chase wave's Dummy_cam child over 0.5 s. Time is
		// paused for 2 s with sepia on, a localized text is shown, and then sepia is turned off
		// and the camera is restored.
		if(m == MODE.CHASE){
			float transitionDuration = 0.5f;
			TomInGameCamera.Instance.SetCameraTransformOverride(Radical.FindChildIncludingDeactivated(((ATChaseModeWave)m_ModeWave[MODE.CHASE]).GetIceKing().transform, "Dummy_cam"), true, transitionDuration);
			yield return new WaitForSeconds(transitionDuration);
			float pausingDuration = 2f;
			TimeManager.PauseAndResumeTime(pausingDuration);
			TomInGameCamera.Instance.SepiaTone(true);

			ATEffectAnimator.SetText(LocalizationMgr.GetMessage(11113));
			yield return new WaitForSeconds(0.1f);
			TomInGameCamera.Instance.SepiaTone(false);
			TomInGameCamera.Instance.RestoreCameraTransformOverride(0.5f);
		}
		if(cause != null) {
			TomRunnerController runner = GetMain();
			// Leaving a portal mode for NORMAL: the exit portal is placed 3 units left of the
			// runner at height 6 and the runner plays its exit. The camera snaps to the runner's
			// Dummy_cam, and the portal process finishes after 1 s. The camera is then restored,
			// and after 2 more seconds the normal-speed duration drops to 0.1.
			if(m == MODE.NORMAL && prevmode != MODE.NORMAL) {
				Vector3 pos = runner.GetPosition();
				pos.x -= 3;
				pos.y = 6f;
				cause.SetPosition(pos);
				runner.OnExitingFromPortal();
				TomInGameCamera.Instance.SetCameraTransformOverride(Radical.FindChildIncludingDeactivated(runner.transform, "Dummy_cam"), false, 0);

				runner.SetNormalSpeedDuration(1.5f);
				yield return new WaitForSeconds(1);
				runner.FinishPortalProcess();
				TomInGameCamera.Instance.RestoreCameraTransformOverride(0.5f);
				yield return new WaitForSeconds(2);

				runner.SetNormalSpeedDuration(0.1f);
			}
			else {
				// Any other portal-caused change (entering a portal mode, or NORMAL while already
				// in NORMAL) adds 5 HP and ends the portal process at once.
				runner.AddHP(5);
				runner.FinishPortalProcess();
			}
		}
		// Every path ends here. Control is returned, and abilities are paused in every mode except
		// NORMAL.
		GetMain().SetControllable(true);
		GetMain().OnPauseAbility(m != MODE.NORMAL? true : false, false);
	}


	public void PlayInGameNormalSoundBGM(int id)
	{
		// The music name comes from the stage ID, so it depends on SetCurStage having run.
		string name = ingameManager.GetEpisodeStageBgmName(id);
		ATEffectAnimator.ChangeBGM(name);
	}

	/// <summary>
	/// Maps each portal mode to its music name. NORMAL and MAX map to the empty string, so the
	/// music is left unchanged.
	/// </summary>
	private void PlayInGameSoundBGM(MODE m)
	{
		string currentBgmName = string.Empty;
		switch(m){
			case MODE.BATTLE: currentBgmName = "Shooting"; break;
			case MODE.RUSH: currentBgmName = "Rush"; break;
			case MODE.CHASE: currentBgmName = "Escape"; break;
			case MODE.WATERLINE: currentBgmName = "Water"; break;
			case MODE.COIN: currentBgmName = "GoldRun"; break;
		}
		if(currentBgmName != string.Empty)
			ATEffectAnimator.ChangeBGM(currentBgmName);
	}

	/// <summary>
	/// Any transition still running is stopped and its remaining steps do not run. The new
	/// coroutine then starts from its own first step.
	/// </summary>
	public void SetMode(MODE m, InGameObject cause, bool ingameStart = false){
		ListenerManager.instance.SendDirectEvent("SetInGameMode");
		if(changeMode != null)
			StopCoroutine(changeMode);

		changeMode = ChangeMode_Coroutine(m, cause, ingameStart);
		StartCoroutine(changeMode);
	}

	/// <summary>
	/// Only modes with a wave in m_ModeWave are valid here.
	/// </summary>
	public void SetBattleModePortalSize(MODE mode, bool large)
	{
		m_ModeWave[mode].SetLargePortal(large);
	}

	/// <summary>
	/// Returns null for NORMAL and MAX.
	/// </summary>
	public ATModeWave GetModeWave(MODE mode) {
		if(m_ModeWave.ContainsKey(mode))
			return m_ModeWave[mode];

		return null;
	}

	/// <summary>
	/// The cast holds because SetupActionsOnce stores an ATRushModeWave under RUSH; the two getters
	/// below rely on the same pairing.
	/// </summary>
	public ATRushModeWave GetRushModeWave() {
		return (ATRushModeWave)GetModeWave( MODE.RUSH );
	}

	public ATWaterLineModeWave GetWaterLineModeWave() {
		return (ATWaterLineModeWave)GetModeWave( MODE.WATERLINE );
	}

	public ATCoinWave GetCoinModeWave() {
		return (ATCoinWave)GetModeWave( MODE.COIN );
	}

	/// <summary>
	/// Gold episodes start in COIN, all others in NORMAL. The main runner is created at (0, 0, 5)
	/// facing forward, every wave is initialized, and then SetMode runs with ingameStart true. With
	/// no cause and a NORMAL or COIN start, the coroutine reaches no yield, so StartCoroutine
	/// finishes the whole mode setup inside that call, before the resets further down.
	/// </summary>
	protected override void OnBattleStart() {
		if(PlayerData.instance.IsGoldEpisode)
			m_gameMode = MODE.COIN;
		else
			m_gameMode = MODE.NORMAL;
		int characterId = ingameManager.GetMainCharacterID();
		ItemInfo iteminfo = ingameManager.GetItemInfo(characterId);

		ClearCutSceneEndingItem();

		// The same offset serves as the center that normal mode returns to and as the runner's
		// spawn position.
		Vector3 savedCameraScopedDirectionFromCharacter = Vector3.forward * 5;
		ingameManager.SetInGameCenterReturnNormalMode(savedCameraScopedDirectionFromCharacter, Vector3.zero, Quaternion.identity);
		m_runner = InitCharacter(characterId, savedCameraScopedDirectionFromCharacter, Vector3.forward, true);

		{
			Dictionary<MODE, ATModeWave>.Enumerator iter = m_ModeWave.GetEnumerator();
			while (iter.MoveNext()) {
				KeyValuePair<MODE, ATModeWave> pair = iter.Current;
				pair.Value.InitMode();
			}
		}
		SetMode(m_gameMode, null, true);	//set default mode.
		InGameLightManager.Instance.SetColor( Color.white, Color.white, Color.white, 0.0f );
		TomInGameCamera.Instance.SepiaTone( false );

		isday = true;
		TOD_Sky.Instance.SetLatitude( 0.0f ); //Noon
		// With the cut scene, the runner stops and the scene starts at PORTAL_EXPLAIN in a
		// tutorial or READY otherwise. Without it, abilities start, the day text is shown and
		// StartToRun is sent at once.
		if(cutScene && m_gameMode != MODE.COIN) {
			ATEffectAnimator.Instance.HideTextDayAndNight();
			ATEffectAnimator.Instance.HideText();
			m_runner.StopRunning();
			m_cutScene.StartCutScene(ingameManager.IsTutorial()? ATInGameCutScene.Phase.PORTAL_EXPLAIN : ATInGameCutScene.Phase.READY);
		}
		else {
			m_runner.SetAbilityStat(false);
			((ATBattleManager)BattleManager.Instance).ShowChangeDayAndNightText();
			ListenerManager.instance.SendDirectEvent("StartToRun");
		}

		// Resets the portal and day/night distance trackers for the new run.
		// changeDayAndNightCount starts at 1 again, so the first phase uses the odd text ID.
		portalDistance = dayAndNightDistance = 0f;
		changeDayAndNightCount = 1;
		prevPortalPos = prevDayAndNightPos = Vector3.zero;
		isBarrenDebuff = false;
		ResetInputCount();
		// immediately is true, so any frost or fire effect is removed without a fade.
		SetBarrenEnvironment(false, true);
		m_modeSeqIndex = 0;
		m_EnterModeNumber = 0;

		// Refills the revival queue from Revival abilities and clears the used-revival flag for
		// this run.
		SetRevivalCountByAbility();
		PlayerData.instance.usedRevival = false;
		// Uses stageId as last set by SetCurStage, or 0 if it was never set.
		PoolSetting(stageId);
	}

	/// <summary>
	/// Instantiates prefabs ahead of play for the stage. It collects the distinct non-empty prefab
	/// paths from every row of every pattern, then for each name creates and despawns up to 20
	/// instances. Names without item info make no instances. Prefabs whose names match the skip
	/// list are not pooled at all. Portal item types get only one instance, because the loop breaks
	/// after the first.
	/// </summary>
	private void PoolSetting(int stageid)
	{
		List<string> names = new List<string>();
		Dictionary<string, List<PlatformPatternInfo>> dict = PatternsTableMgr.instance.GetInGamePatterns(stageid);
		foreach(string key in dict.Keys)
		{
			List<PlatformPatternInfo> list = dict[key];
			for(int i = 0; i < list.Count; i++)
			{
				for(int j = 0; j < list[i].rows.Length; j++)
				{
					PatternRowInfo info = list[i].rows[j];
					if(info.path0 != null && !string.IsNullOrEmpty(info.path0) && !names.Contains(info.path0))
						names.Add(info.path0);

					if(info.path1 != null && !string.IsNullOrEmpty(info.path1) && !names.Contains(info.path1))
						names.Add(info.path1);

					if(info.path2 != null && !string.IsNullOrEmpty(info.path2) && !names.Contains(info.path2))
						names.Add(info.path2);
				}
			}
		}

		for(int i = 0; i < names.Count; i++)
		{
			for(int j = 0; j < 20; j++)
			{
				ItemInfo iteminfo = ItemTableMgr.instance.GetItemInfoByPrefabName(names[i]);
				if(iteminfo != null)
				{
					// String.Contains here is ordinal and case-sensitive, so "SS" and "ss" are
					// separate checks. A match anywhere in the prefab name skips that name for
					// every pass of the loop.
					if(iteminfo.PrefabName.Contains("Jc")
					   || iteminfo.PrefabName.Contains("Js")
					   || iteminfo.PrefabName.Contains("Hc")
					   || iteminfo.PrefabName.Contains("Hic")
					   || iteminfo.PrefabName.Contains("Pan01")
					   || iteminfo.PrefabName.Contains("Pan02")
					   || iteminfo.PrefabName.Contains("Pan03")
					   || iteminfo.PrefabName.Contains("Pan04")
					   || iteminfo.PrefabName.Contains("Pan05")
					   || iteminfo.PrefabName.Contains("Pan06")
					   || iteminfo.PrefabName.Contains("Pan07")
					   || iteminfo.PrefabName.Contains("Pan08")
					   || iteminfo.PrefabName.Contains("Pan09")
					   || iteminfo.PrefabName.Contains("Pan10")
					   || iteminfo.PrefabName.Contains("cS")
					   || iteminfo.PrefabName.Contains("Sc")
					   || iteminfo.PrefabName.Contains("SS")
					   || iteminfo.PrefabName.Contains("CC")
					   || iteminfo.PrefabName.Contains("Cs")
					   || iteminfo.PrefabName.Contains("Cs2")
					   || iteminfo.PrefabName.Contains("Random")
					   || iteminfo.PrefabName.Contains("ss"))
						continue;

					// Each instance is created outside the managed lists and passed straight to
					// Pool.Despawn.
					InGameObject inGameObject = BattleManager.Instance.UnmanagedNew(iteminfo.PrefabName);
					Pool.Despawn(inGameObject.gameObject);

					// For these portal types the break ends the 20-pass loop after one instance.
					if(iteminfo.InGameItemType == TomInGameObject.TYPE.BattlePortal
					   || iteminfo.InGameItemType == TomInGameObject.TYPE.BattlePortal_Big
					   || iteminfo.InGameItemType == TomInGameObject.TYPE.EscapePortal
					   || iteminfo.InGameItemType == TomInGameObject.TYPE.EscapePortal_Big
					   || iteminfo.InGameItemType == TomInGameObject.TYPE.ExitPortal
					   || iteminfo.InGameItemType == TomInGameObject.TYPE.RandomPortal
					   || iteminfo.InGameItemType == TomInGameObject.TYPE.RandomPortal_Big
					   || iteminfo.InGameItemType == TomInGameObject.TYPE.RushPortal
					   || iteminfo.InGameItemType == TomInGameObject.TYPE.RushPortal_Big
					   || iteminfo.InGameItemType == TomInGameObject.TYPE.WaterLinePortal
					   || iteminfo.InGameItemType == TomInGameObject.TYPE.WaterLinePortal_Big)
						break;
				}
			}
		}
	}

	protected override void OnBattleFinish() {
		InGameLightManager.Instance.SetColor( Color.white, Color.white, Color.white, 0.0f );
		// Forgets every runner, so the next battle's InitCharacter spawns fresh objects.
		m_friends.Clear();
	}

	/// <summary>
	/// Returns null for a character that was not initialized during this battle.
	/// </summary>
	public TomRunnerController GetCharacter(int itemID) {
		TomRunnerController runner;
		if(m_friends.TryGetValue(itemID, out runner))
			return runner;

		return null;
	}

	/// <summary>
	/// Reuses the character's runner if one exists, reactivating it and clearing buffs while
	/// keeping base stats. Otherwise it spawns a new runner at TomInGameObject.andromeda, stores it
	/// and sets its base stats. Either way the runner is then placed at pos facing dir, its tag
	/// heal is reset, its model reloaded and its ability cancelled. gameStart false turns ability
	/// stats off. gameStart true also reinitializes the platform data.
	/// </summary>
	TomRunnerController InitCharacter(int characterID, Vector3 pos, Vector3 dir, bool gameStart = true) {
		TomRunnerController friend;

		if(m_friends.ContainsKey(characterID))
		{
			friend = m_friends[characterID];
			friend.gameObject.SetActive(true);
			friend.ClearBuffDataIgnoreBaseStat();
		}
		else
		{
			InGameObject entity =  New("Runner", characterID, m_ourTeam,BuildInGameObjectParameters(characterID));
			entity.transform.position = TomInGameObject.andromeda;
			friend = entity.GetComponent<TomRunnerController>();
			m_friends[characterID] = friend;
			friend.SetAbilityBaseStat();
		}

		if(!gameStart){
			friend.SetAbilityStat(false);
		}

		friend.SetPosition(pos, dir, Vector3.up);

		friend.SetTagHealValue(0);

		friend.InitModel(ingameManager.GetPrefabName(characterID));
		friend.CancelAbility();

		// Only on the Dev server type, the runner is sent to the in-game dev view.
		if(PlayerData.instance.ServerType == GamePath.EnumServerType.Dev)
		{
			ListenerManager.instance.SendDirectEvent("InGameDevView", friend);
		}

		if(gameStart)
			DynamicPlatform.Instance.InitPlatformData();

		return friend;
	}

	/// <summary>
	/// A revive first returns to NORMAL. ChangeCharacter then either revives the same runner from
	/// the queue or switches to the relay character.
	/// </summary>
	protected override void OnBattleRevive() {
		if(m_gameMode != MODE.NORMAL) {
			SetMode(MODE.NORMAL, null, false);
		}
		ChangeCharacter(ingameManager.GetRelayCharacterID(), true);
	}
	/// <summary>
	/// In NORMAL within 60 units of the last map, items are pruned. Null entries are removed,
	/// MagicStone items are kept, and other items within 30 units of the finish are deleted. The
	/// index advances only when an item stays; after a removal or DeleteMe, the same index is read
	/// again.
	/// </summary>
	protected override void OnBattleUpdate() {
		if(m_gameMode == MODE.NORMAL) {
			if(IsFinish(60)) {
				int i = 0;
				while(i < TomInGameItem.m_items.Count) {
					if(TomInGameItem.m_items[i] == null)
						TomInGameItem.m_items.RemoveAt(i);
					else if(TomInGameItem.m_items[i].name.Contains("MagicStone")){
						    i++;
					}
					else {
						if(IsFinish(TomInGameItem.m_items[i].GetPosition(), 30)) {
							TomInGameItem.m_items[i].DeleteMe();
						}
						else
							i++;
					}
				}
			}
		}
		else if(m_gameMode == MODE.BATTLE) {
			// In BATTLE, enemies more than 10 units behind the runner on z are set to 0 HP and
			// deleted. During a tutorial, each such ATMob also sends KillMonster.
			List<InGameObject> enemies = GetHostileObjects(GetMain());
			Vector3 pos = GetMain().GetPosition();
			for(int i = 0; i < enemies.Count; i++) {
				if(enemies[i].GetPosition().z < pos.z - 10) {
					ATMob m = enemies[i] as ATMob;
					if(m != null && RennoTro.MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null){
						ListenerManager.instance.SendDirectEvent("KillMonster");
					}
					enemies[i].SetHP(0);
					enemies[i].DeleteMe();
				}
			}
		}
		// Runs in every mode. Outside NORMAL it passes 1 to SetDayAndNight.
		CheckDayAndNightDistance();
		UpdateBarrenDebuff();
	}
	/// <summary>
	/// Only the ability debuff is checked here. Changes are edge-triggered: when the worker's
	/// executing state differs from isBarrenDebuff, the flag is synced. When the debuff starts
	/// while the runner has the weather-defence buff, the current barren is removed and the flag
	/// stays false. The result then pauses or resumes abilities and switches the visuals.
	/// </summary>
	void UpdateBarrenDebuff()
	{
		
		bool enter = CheckBarrenDebuff(BarrenType.AbilityDebuff);
		if(enter) {
			
			BarrenDebuff barrenDebuffData = GetBareenData(BarrenType.AbilityDebuff);
			if(barrenDebuffData != null && isBarrenDebuff != barrenDebuffData.IsExecuting()) {
				isBarrenDebuff = barrenDebuffData.IsExecuting();

				if(isBarrenDebuff){
					bool hasdefence = GetMain().CheckBuffEffect(ItemTableMgr.Ability_Effect.WheatherEffectDeffence);
					if(hasdefence){
						isBarrenDebuff = false;
						barrenDebuffData.RemoveCurBarren();
					}
				}
				GetMain().OnPauseAbility(isBarrenDebuff, true);
				SetBarrenEnvironment(isBarrenDebuff);
			}
		}
	}

	/// <summary>
	/// When active, the stage's GraphicEffectId picks the effect: 1 gives frost, 2 gives fire, and
	/// any other value gives none. When inactive, both effects are turned off. The fade takes 0.5 s
	/// unless immediately is true.
	/// </summary>
	public void SetBarrenEnvironment(bool active, bool immediately = false)
	{
		float transitionDuration = immediately? 0f : 0.5f;
		if(active)
		{
			EpisodeStageInfo info = ingameManager.GetEpisodeStageInfo(stageId);
			if(info != null)
			{
				switch (info.GraphicEffectId) {
					case 1:
						ATEffectAnimator.Frosteffect(true, transitionDuration);
						break;
					case 2:
						ATEffectAnimator.Fireeffect(true, transitionDuration);
						break;
				}
			}
		}
		else
		{
			ATEffectAnimator.Frosteffect(false, transitionDuration);
			ATEffectAnimator.Fireeffect(false, transitionDuration);
		}
	}


	/// <summary>
	/// True only in NORMAL while the runner is running, not tagging, controllable and not within 31
	/// units of the last map.
	/// </summary>
	public bool CheckBarrenDebuff(BarrenType type){
		if(m_gameMode != MODE.NORMAL)
			return false;
		if(GetMain().running == false)
			return false;
		if(GetMain().tagging)
			return false;
		if(IsFinish(31))
			return false;
		if(GetMain().GetControllable() == false)
			return false;

		return true;
	}
	/// <summary>
	/// Increments the enum, so it visits TagDebuff and then AbilityDebuff, and stops at None.
	/// </summary>
	public void ClearBarrenData()
	{
		for(BarrenType type = BarrenType.TagDebuff; type < BarrenType.None; type++)
			m_barrenDebuffs[type].Clear();
	}

	/// <summary>
	/// Casts the shared InGameManager instance on every access.
	/// </summary>
	TomInGameManager ingameManager { get { return (TomInGameManager)InGameManager.Instance; } }

	/// <summary>
	/// Returns the remaining fraction to the next portal (1 just after passing one, 0 on arrival)
	/// along with the portal type. Example: target 200 and 50 run gives (200 - 50) / 200 = 0.75.
	/// Outside NORMAL and BATTLE it is 1 minus the timer's elapsed fraction. With no runner it
	/// returns None and 1.
	/// </summary>
	public float GetNormalizedPortalDistance( out TomInGameObject.TYPE type ) {
		TomRunnerController runner = GetMain();
		if(runner)
		{
			Vector3 pos = runner.GetPosition();
			if(m_gameMode == MODE.NORMAL)
			{
				type = TomInGameObject.TYPE.None;
				float target = DynamicPlatform.Instance.GetPortalDistance();
    			portalDistance += pos.z - prevPortalPos.z;
				// prevBattlePartalPos also follows the runner here, so the first BATTLE sample
				// measures from the point of entry.
				prevPortalPos = prevBattlePartalPos = pos;

				PlatformNode node = DynamicPlatform.Instance.GetNode(pos);
				// Standing on a Portal_Phase node resets both distances and reports 0.
				if(node != null && node.name.Equals("Portal_Phase")) {
					portalDistance = exitportalDistance = 0;
					return portalDistance;
				}

				exitportalDistance = 0;
				return Mathf.Clamp01((target - portalDistance) / target);
			}
			else if(m_gameMode == MODE.BATTLE)
			{
				type = TomInGameObject.TYPE.ExitPortal;
				float target = DynamicPlatform.Instance.GetPortalDistance();
    			exitportalDistance += pos.z - prevBattlePartalPos.z;
				prevBattlePartalPos = pos;
				return Mathf.Clamp01((target - exitportalDistance) / target);
			}
			else
			{
				type = TomInGameObject.TYPE.ExitPortal;
				// Timer-driven modes report their remaining time as progress toward the exit
				// portal.
				return 1f - m_modeTimer.GetNormalizedExecutionTime();
			}
		}
		type = TomInGameObject.TYPE.None;
		return 1f;
	}

	/// <summary>
	/// Returns the fraction of the goal distance covered: runner z divided by the goal, clamped.
	/// Example: z 300 against a goal of 1200 gives 0.25. Gold episodes count in any mode; other
	/// portal modes return 1.
	/// </summary>
	public float GetNormalizedGoalDistance()
	{
		TomRunnerController runner = GetMain();
		if(runner == null)
			return 1.0f;

		if(m_gameMode == MODE.NORMAL || PlayerData.instance.IsGoldEpisode) {
			float target = DynamicPlatform.Instance.GetGoalDistance();
			return Mathf.Clamp01(runner.GetPosition().z / target);
		}

		return 1f;
	}

	public List<float> GetPotalPosition()
	{
		return DynamicPlatform.Instance.GetPortalPosition();
	}

	public PlatformBuilder.MapChangeInfo GetMapChangeData()
	{
		return DynamicPlatform.Instance.GetChangeMapData();
	}

	/// <summary>
	/// Works only in NORMAL. It adds forward z movement to the phase distance, sends the remaining
	/// fraction to SetDayAndNight and returns it. Example: target 400 with 100 run gives 0.75. A
	/// target of -1 or less skips the cycle, and that case and non-NORMAL modes return 0.
	/// </summary>
	public float CheckDayAndNightDistance()
	{
		TomRunnerController runner = GetMain();
		float ret = 0f;
		if(runner)
		{
			Vector3 pos = runner.GetPosition();
			if(m_gameMode == MODE.NORMAL)
			{
				// If the runner has not moved forward since the last sample, the previous z jumps
				// to the current z, so backward jumps never reduce the distance.
				if(pos.z - prevDayAndNightPos.z <= 0f) prevDayAndNightPos.z = pos.z;

				float target = DynamicPlatform.Instance.GetDayAndNightDistance();
				if(target > -1)
				{
	    			dayAndNightDistance += pos.z - prevDayAndNightPos.z;
					ret = Mathf.Clamp01((target - dayAndNightDistance) / target);
					SetDayAndNight(ret);
					prevDayAndNightPos = pos;
				}
			}
			else
				SetDayAndNight(1);
		}
		return ret;
	}

	public int GetEnemyLevel() {
		return ((ATBattleModeWave)m_ModeWave[MODE.BATTLE]).GetEnemyLevel();
	}

	public Vector3 GetBackStepLimit() {
		return ((ATBattleModeWave)m_ModeWave[MODE.BATTLE]).GetBackStepLimit();
	}

	public void SetCurNormalPlatformType(string name)
	{
		curNormalPlatformType = PlatformPoolManager.GetPlatformGroup(name);
	}

	public PlatformBuilder.PLATFORM_ARRANGE_TYPE GetCurNormalPlatformType()
	{
		return curNormalPlatformType;
	}

	IEnumerator changeCharacter_co = null;
	/// <summary>
	/// Stops any earlier swap and cancels the current ability. A revival with entries in the queue
	/// revives the same runner. A revival with an empty queue switches to characterId. Anything
	/// else is a tag.
	/// </summary>
	public void ChangeCharacter(int characterId, bool revival) {
		if(changeCharacter_co != null) StopCoroutine(changeCharacter_co);

		GetMain().CancelAbility();
		if(qRevivalCount.Count > 0 && revival)
			changeCharacter_co = ReviveAnimation();
		else if(revival)
			changeCharacter_co = ChangeCharacterAnimation(characterId);
		else
			changeCharacter_co = TagAnimation(characterId);
		StartCoroutine(changeCharacter_co);
	}

	/// <summary>
	/// The new runner spawns 2 units behind, invulnerable and without control, while the camera
	/// stays on the old runner. Once the new runner reaches the old runner's z, it gets the mode,
	/// control and camera, and the manager is told. The old runner is hidden only after the new one
	/// is 3 units ahead of it.
	/// </summary>
	IEnumerator TagAnimation(int characterId) {
		Vector3 MainPos = GetMain().GetPosition();
		Vector3 revivePos = MainPos + Vector3.back * 2;

		TomRunnerController prevrunner = m_runner;
		// The tag heal comes from the AddTagHPRecovery buff, with the old runner's current HP
		// passed as the base.
		float value = prevrunner.GetBuffValue(ItemTableMgr.Ability_Effect.AddTagHPRecovery, (long)prevrunner.GetHP());
		if(value > 0){
			TomInGameManager.ShowHUDText(string.Format("Heal +{0}", value), Buff.ColorType.Red);
			prevrunner.Heal(value);
		}
		prevrunner.StartTag();
		prevrunner.DestroyAbility();
		TomInGameCamera.Instance.SetTarget(null);

		m_runner = InitCharacter(characterId, revivePos, Vector3.forward, false);
		TomInGameCamera.Instance.SetTarget(prevrunner);
		m_runner.SetVulnerable(false);
		m_runner.SetControllable(false);
		m_runner.Rerun(true);
		// Tag trigger conditions are sent to the new runner; the second notification carries the
		// new runner's ID.
		m_runner.NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_TagAction, 0);
		m_runner.NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_Tag, m_runner.GetID());

		while(true) {
			yield return new WaitForEndOfFrame();
			if(TomInGameCamera.Instance.GetTarget() != m_runner) {
				if(m_runner.GetPosition().z >= prevrunner.GetPosition().z) {
					ApplyModeToMainCharacter();
					m_runner.SetControllable(true);
					TomInGameCamera.Instance.SetTarget(m_runner);
					((TomInGameManager)InGameManager.Instance).CharacterChange(m_runner);
				}
			}
			else {
				if(m_runner.GetPosition().z - 3 >= prevrunner.GetPosition().z) {
					prevrunner.gameObject.SetActive(false);
					break;
				}
			}
		}
	}
	/// <summary>
	/// Waits 1 s and then dequeues one heal amount. Only a positive amount shows the HUD text and
	/// heals through Revive(value); an entry of 0 revives without a heal. After 0.3 s the runner
	/// starts running again with abilities unpaused.
	/// </summary>
	IEnumerator ReviveAnimation() {
		yield return new WaitForSeconds(1);

		float value = qRevivalCount.Dequeue();
		if(value > 0){
			TomInGameManager.ShowHUDText(string.Format("Heal +{0}", value), Buff.ColorType.Red);
			m_runner.Revive(value);
		}
		yield return new WaitForSeconds(0.3f);
		m_runner.SetStartRun();
		m_runner.StartNormalRunning();
		m_runner.OnPauseAbility(false, false);
		m_runner.Revive(true);
	}
	public bool IsRevival(){ return qRevivalCount.Count > 0;}
	/// <summary>
	/// The new runner spawns 5 units behind the old position at ground height, with the camera
	/// detached. When it reaches the old z, the old runner is hidden and the mode, control and
	/// camera move to the new one.
	/// </summary>
	IEnumerator ChangeCharacterAnimation(int characterId) {
		Vector3 MainPos = GetMain().GetPosition();
		MainPos.y = 0;
		Vector3 revivePos = MainPos + Vector3.back * 5f;
		TomInGameCamera.Instance.SetTarget(null);

		TomRunnerController prevrunner = m_runner;
		m_runner = InitCharacter(characterId, revivePos, Vector3.forward, false);
		m_runner.SetVulnerable(false);
		m_runner.SetControllable(false);
		m_runner.Rerun(true);

		while(true) {
			yield return new WaitForEndOfFrame();

			if(m_runner.GetPosition().z >= MainPos.z) {
				prevrunner.gameObject.SetActive(false);
				ApplyModeToMainCharacter();
				m_runner.SetControllable(true);
				TomInGameCamera.Instance.SetTarget(m_runner);
				break;
			}
		}
	}

	/// <summary>
	/// During START_INGAME it only turns the light on and sets fog to 80. During play, COIN and
	/// BATTLE use fixed latitudes with fog 90, and other portal modes use latitude 0. In NORMAL the
	/// remaining fraction v sets the latitude: by day 120 - v*120 (v 0.75 gives 30), by night 120 +
	/// (180 - v*180) (v 0.75 gives 165). NaN counts as 0.
	/// </summary>
	void SetDayAndNight(float value)
	{
		if( ingameManager.GetState() == InGameManager.STATE.START_INGAME ) {
				InGameLightManager.Instance.Light = true;
				InGameLightManager.Instance.SetFog( 80, 0.5f );
		}
		else if( InGameManager.Instance.GetState() == InGameManager.STATE.INGAME_PLAYING )
		{
			switch(m_gameMode)
			{
				case MODE.COIN:
					InGameLightManager.Instance.SetFog( 90, 0.5f );
					TOD_Sky.Instance.SetLatitude( 290.5f );
					break;
				case MODE.NORMAL:
					if(isday)
					{
						TOD_Sky.Instance.SetLatitude( dayLatitudeMax - (float.IsNaN(value)? 0 : value * dayLatitudeMax));	
					}
					else
					{
						int cycle = (nightLatitudeMax - dayLatitudeMax);
						TOD_Sky.Instance.SetLatitude ( (dayLatitudeMax + (cycle - (float.IsNaN(value)? 0 : value * cycle))));
					}
					// Latitudes from 120 up to 300 count as night. A day phase ending at v = 0
					// lands on 120 and flips to night. A night ending at 300 flips back to day,
					// and the next v = 1 sets 0.
					isday = (TOD_Sky.Instance.GetLatitude() >= dayLatitudeMax && TOD_Sky.Instance.GetLatitude() < nightLatitudeMax) ? false : true;
					// At the end of a phase, the next one starts only if the platform confirms it.
					// Then the distance is reset, the phase counter rises and the text is shown.
					if(value == 0f)
					{
						bool ret = DynamicPlatform.Instance.CheckNextDayAndNight();
						if(ret)
						{
							dayAndNightDistance = 0;
							changeDayAndNightCount++;
							ShowChangeDayAndNightText();
						}
					}
					// Runs on every NORMAL update, not only when the phase changes.
					SetWeatherAndEnvironment();

					break;
				case MODE.BATTLE:
					InGameLightManager.Instance.SetFog( 90, 0.5f );
					TOD_Sky.Instance.SetLatitude( 279.5f );
					break;
				default:
					TOD_Sky.Instance.SetLatitude( 0f );
					break;
			}
		}
	}

	public bool IsDay()
	{
		return isday;
	}

	public void ShowChangeDayAndNightText()
	{
		ListenerManager.instance.SendDirectEvent("SetInGameDayAndNight");

		// Starts the coroutine by its name so that the string overload of StopCoroutine can stop a
		// previous run first.
		StopCoroutine("ShowChangeDayAndNightText_Coroutine");
		StartCoroutine("ShowChangeDayAndNightText_Coroutine");
	}

	/// <summary>
	/// The text color follows the current normal platform group; FireKingdom and unlisted groups
	/// stay white. daycount is the phase count divided by two, rounded up: counts 1 and 2 give 1,
	/// and counts 3 and 4 give 2. Gold episodes build the text but do not show it.
	/// </summary>
	IEnumerator ShowChangeDayAndNightText_Coroutine()
	{
		string name = DynamicPlatform.Instance.m_builder.GetCurNormalPlatformName();
		PlatformBuilder.PLATFORM_ARRANGE_TYPE type = PlatformPoolManager.GetPlatformGroup(name);
		EpisodeStageInfo episodeInfo = RennoTro.MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeStageInfo(stageId);
		if(episodeInfo != null)
		{
			Color32 color = Color.white;
			switch(type)
			{
				case PlatformBuilder.PLATFORM_ARRANGE_TYPE.CandyKingdom:
					color = new Color32(247, 171, 255, 255);
					break;
				case PlatformBuilder.PLATFORM_ARRANGE_TYPE.IceKingdom:
					color = new Color32(117, 186, 255, 255);
					break;
				case PlatformBuilder.PLATFORM_ARRANGE_TYPE.MountainKingdom:
					color = new Color32(191, 120, 94, 255);
					break;
				case PlatformBuilder.PLATFORM_ARRANGE_TYPE.NightoSphere:
					color = new Color32(255, 47, 0, 255);
					break;
				case PlatformBuilder.PLATFORM_ARRANGE_TYPE.BMO:
					color = new Color32(85, 124, 11, 255);
					break;
				case PlatformBuilder.PLATFORM_ARRANGE_TYPE.FireKingdom:
					break;
			}
			int daycount = changeDayAndNightCount / 2 + changeDayAndNightCount % 2;
			// The quest behaviour is recorded when the first night begins, that is phase count 2.
			if(!IsDay() && daycount == 1)
				OngoingGameDataMgr.instance.AddUserBehavior(QuestTableMgr.PostconditionType.PlayInGameDayCount, daycount, 0);
			int textid = changeDayAndNightCount % 2 == 1? 11115 : 11116;
			string text = string.Empty;
			if(GameDefine.SelectedLanguage == LocalizationMgr.ELanguage.Korean){
				text = string.Format("{0}, {1}{2} {3}", episodeInfo.Name, daycount, LocalizationMgr.GetMessage(11117), LocalizationMgr.GetMessage(textid));
			}else{
				// Days 1 to 3 use their own message ID (daycount 2 gives 10259). From day 4 on,
				// the number is followed by message 10261.
				if(daycount < 4){
					//10258 ~ 10260
					int languageId = 10258 + (daycount-1);
					text = string.Format("{0}, {1} {2}", episodeInfo.Name, LocalizationMgr.GetMessage(languageId), LocalizationMgr.GetMessage(textid));
				}else{
					text = string.Format("{0}, {1}{2} {3}", episodeInfo.Name, daycount, LocalizationMgr.GetMessage(10261), LocalizationMgr.GetMessage(textid));
				}
			}

			if(!PlayerData.instance.IsGoldEpisode){
				ATEffectAnimator.SetTextDayAndNight(color);
				yield return new WaitForSeconds(0.1f);
				ATEffectAnimator.ShowTextDayAndNight(text);
			}

		}
	}

	public void SetWeatherAndEnvironment()
	{
		// The first branch runs when the latitude is below 120 or at least 280. Latitudes from 120
		// up to 280 take the second branch.
		bool nightTime = (TOD_Sky.Instance.GetLatitude() >= dayLatitudeMax && TOD_Sky.Instance.GetLatitude() < 280f) ? false : true;

		//Weather system here
		InGameLightManager.Instance.Light = InGameLightManager.Instance.GetLightColor() != Color.black;
		if(nightTime)
		{
			InGameLightManager.Instance.SetFog( 80, 0.5f );
			InGameLightManager.Instance.SetColor( Color.white, Color.black, Color.white, 0.5f );
		}
		else
		{
			InGameLightManager.Instance.SetColor( Color.white, Color.white, Color.white, 3f );
			InGameLightManager.Instance.SetFog( 40, 0.5f );
		}
	}
	void SetFogAndLighting(){

	}
	/// <summary>
	/// Records the episode clear and its quest behaviour before starting the ending camera
	/// sequence.
	/// </summary>
	public void FinishGame()
	{
		OngoingGameDataMgr.instance.AddUserBehavior(QuestTableMgr.PostconditionType.Achieve_Episode, 1);
		OngoingGameDataMgr.instance.SetClearEpisode(true);

		StopCoroutine("FinishiAnimation");
		StartCoroutine("FinishiAnimation");
	}

	/// <summary>
	/// Camera sequence: a custom view, then after 1.5 s the ending item's effect. The view changes
	/// again twice with waits of 0.5 s and 1.5 s, and the runner's FinishGame runs 3.5 s after the
	/// start.
	/// </summary>
	private IEnumerator FinishiAnimation()
	{
		TomInGameCamera.Instance.SetCustomView(new Vector3(0.15f, 2f, -8f), 0.8f);
		yield return new WaitForSeconds(1.5f);
		if(m_cutSceneEndingItem != null)
			m_cutSceneEndingItem.SetEffect("FX_Obj_CutScenending", 0f);
		TomInGameCamera.Instance.SetCustomView(new Vector3(0f, 2f, 0f), 0.5f);
		yield return new WaitForSeconds(0.5f);
		TomInGameCamera.Instance.SetCustomView(5f, 0.3f);
		ATEffectAnimator.SetText(LocalizationMgr.GetMessage(11114));
		yield return new WaitForSeconds(1.5f);
		m_runner.FinishGame();
	}

	/// <summary>
	/// Random portals are first resolved to a concrete type of the same size. Types without a case,
	/// such as ExitPortal, fall back to BATTLE.
	/// </summary>
	public static MODE GetTargetMode( TomInGameObject.TYPE type ) {
		if(type == TomInGameObject.TYPE.RandomPortal || type == TomInGameObject.TYPE.RandomPortal_Big)
			type = GetPortalRandomType( type );
		switch ( type ) {
		case TomInGameObject.TYPE.EscapePortal: //escape
		case TomInGameObject.TYPE.EscapePortal_Big:
			return MODE.CHASE;
		case TomInGameObject.TYPE.BattlePortal: //battle
		case TomInGameObject.TYPE.BattlePortal_Big:
			return MODE.BATTLE;
		case TomInGameObject.TYPE.RushPortal://rush
		case TomInGameObject.TYPE.RushPortal_Big:
			return MODE.RUSH;
		case TomInGameObject.TYPE.WaterLinePortal://waterline
		case TomInGameObject.TYPE.WaterLinePortal_Big:
			return MODE.WATERLINE;
		}

		return MODE.BATTLE;
	}

	/// <summary>
	/// selected is 0 to 3, because the int Random.Range upper bound is exclusive. With None the
	/// size is chosen by chance. Otherwise 1 gives escape, 2 rush, 3 waterline and 0 battle.
	/// RandomPortal gives the small version, and any other type gives the big one.
	/// </summary>
	public static TomInGameObject.TYPE GetPortalRandomType(TomInGameObject.TYPE type = TomInGameObject.TYPE.None)
	{
		int selected = Random.Range(0, 4);
		if(type == TomInGameObject.TYPE.None)
			return GetPortalTypeRandomBigSize(selected);
		else{
			switch(selected){
				case 1: return type == TomInGameObject.TYPE.RandomPortal? TomInGameObject.TYPE.EscapePortal : TomInGameObject.TYPE.EscapePortal_Big;
				case 2: return type == TomInGameObject.TYPE.RandomPortal? TomInGameObject.TYPE.RushPortal : TomInGameObject.TYPE.RushPortal_Big;
				case 3: return type == TomInGameObject.TYPE.RandomPortal? TomInGameObject.TYPE.WaterLinePortal : TomInGameObject.TYPE.WaterLinePortal_Big;
				default: return type == TomInGameObject.TYPE.RandomPortal? TomInGameObject.TYPE.BattlePortal : TomInGameObject.TYPE.BattlePortal_Big;
			}
		}
	}

	/// <summary>
	/// Here 3 maps to a random portal rather than a waterline portal, and 0 and other values map to
	/// battle.
	/// </summary>
	public static TomInGameObject.TYPE GetPortalTypeRandomBigSize(int selected)
	{
		switch(selected){
			case 1: return CheckPortalSize(TomInGameObject.TYPE.EscapePortal);
			case 2: return CheckPortalSize(TomInGameObject.TYPE.RushPortal);
			case 3: return CheckPortalSize(TomInGameObject.TYPE.RandomPortal);
			default: return CheckPortalSize(TomInGameObject.TYPE.BattlePortal);
		}
	}
	/// <summary>
	/// Rolls a float from 0 to 100. A roll at or below the type's chance gives the small portal.
	/// Example: with chance 70, a roll of 42 gives RushPortal and 85 gives RushPortal_Big. Unlisted
	/// types use the battle chance.
	/// </summary>
	public static TomInGameObject.TYPE CheckPortalSize(TomInGameObject.TYPE type)
	{
		float random = Random.Range(0f, 100f);
		switch(type){
			case TomInGameObject.TYPE.RushPortal:
				return random <= TomInGameManager.ingameSetting.rPortalChance? TomInGameObject.TYPE.RushPortal : TomInGameObject.TYPE.RushPortal_Big;
			case TomInGameObject.TYPE.EscapePortal:
				return random <= TomInGameManager.ingameSetting.ePortalChance? TomInGameObject.TYPE.EscapePortal : TomInGameObject.TYPE.EscapePortal_Big;
			case TomInGameObject.TYPE.WaterLinePortal:
				return random <= TomInGameManager.ingameSetting.wPortalChance? TomInGameObject.TYPE.WaterLinePortal : TomInGameObject.TYPE.WaterLinePortal_Big;
			case TomInGameObject.TYPE.RandomPortal:
				return random <= TomInGameManager.ingameSetting.randomPortalChance? TomInGameObject.TYPE.RandomPortal : TomInGameObject.TYPE.RandomPortal_Big;
			default:
				return random <= TomInGameManager.ingameSetting.sPortalChance? TomInGameObject.TYPE.BattlePortal : TomInGameObject.TYPE.BattlePortal_Big;
		}
	}

	/// <summary>
	/// NORMAL and COIN return 0.
	/// </summary>
	public int GetPortalSystemId( MODE m ) {
		switch ( m ) {
		case MODE.BATTLE:
			return TomInGameManager.ingameSetting.sPortalSystemId;
		case MODE.CHASE:
			return TomInGameManager.ingameSetting.ePortalSystemId;
		case MODE.RUSH:
			return TomInGameManager.ingameSetting.rPortalSystemId;
		case MODE.WATERLINE:
			return TomInGameManager.ingameSetting.wPortalSystemId;
		}
		return 0;
	}

	public bool IsCutScene() {
		return cutScene;
	}

	/// <summary>
	/// Shifts pos forward by gap and compares it with the start z of the most recently built
	/// platform. The result is true only if pos reaches that start and the platform, with its
	/// "(Clone)" suffix removed, is the episode's last map.
	/// </summary>
	public bool IsFinish(Vector3 pos, float gap) {
		pos.z	+= gap;
		PlatformNode node = DynamicPlatform.Instance.TheLatest();
		if(node == null)
			return false;

		string name = node.GetPlatformName();
		int index = name.IndexOf("(Clone)");
		if(index != -1)
			name = name.Remove(index);
		bool ret = (pos.z >= node.GetMin().z);
		return ret && name.Equals(ingameManager.GetCurEpisodeLastMapName());
	}

	/// <summary>
	/// Looks at the platform node gap units ahead of the runner. The result is true when that node,
	/// with "(Clone)" removed, is the last map; there is no z comparison here.
	/// </summary>
	public bool IsFinish(float gap = 30) {
		Vector3 pos = GetMain().GetPosition();
		pos.z	+= gap;
		PlatformNode node = DynamicPlatform.Instance.GetNode(pos);
		if(node == null)
			return false;

		string name = node.GetPlatformName();
		int index = name.IndexOf("(Clone)");
		if(index != -1)
			name = name.Remove(index);

		return name.Equals(ingameManager.GetCurEpisodeLastMapName());
	}
	/// <summary>
	/// Applies only in NORMAL when the next platform to be built is the last map. Returns true when
	/// distance reaches the current node's end z minus gap. Example: end z 500 and gap 50 means
	/// distance must be at least 450.
	/// </summary>
	public bool CheckFinishDistance(float distance, float gap = 50)
	{
		string name = DynamicPlatform.Instance.m_builder.GetWillBeMadePlatformName();
		if(m_gameMode == MODE.NORMAL && !string.IsNullOrEmpty(name) && name.Equals(ingameManager.GetCurEpisodeLastMapName()))
		{
			PlatformNode node = DynamicPlatform.Instance.GetNode(GetMain().GetPosition());
			Vector3 max = node.GetMax();
			max.z -= gap;
			return distance >= max.z;
		}

		return false;
	}

	public bool CheckFinishDistance(List<Vector3> vdist, float gap = 40)
	{
		return false;
	}

	public void SetCutSceneEndingItem(InGameObject obj){
		// Stays null if obj has no TomInGameItem. When present, the item is reset to zero rotation
		// and idle.
		m_cutSceneEndingItem = obj.GetComponent<TomInGameItem>();
		if(m_cutSceneEndingItem != null){
			m_cutSceneEndingItem.SetRotation(Vector3.zero);
			m_cutSceneEndingItem.PlayAnimation("idle");
		}
	}

	/// <summary>
	/// An unknown ID leaves the previous stage values unchanged.
	/// </summary>
	public void SetCurStage(int id) {
		EpisodeStageInfo info = ingameManager.GetEpisodeStageInfo(id);
		if(info != null)
		{
			stageId = info.StageId;
			stageHpReduce = info.Hpr;
			stageSpeedVariation = info.SpeedVariation;
		}
	}

	public void SetEnterModeNumber(int number) {
		m_EnterModeNumber = number;
	}

	void ResetInputCount(){
		for(int i = 0 ; i < InputCount.Length ; i++) InputCount[i] = 0;
	}
	public void AddInputCount(TomInGameInputManager.InputType type){
		if(InputCount.Length > (int)type)
			InputCount[(int)type]++;
	}
	public int[] GetInputCount(){ return InputCount; }

	public int GetStageId() {return stageId;}
	public int GetStageHpr() {return stageHpReduce;}
	public float GetStageSpeedVariation() {return stageSpeedVariation;}
	public int GetEnterModeNumber() {return m_EnterModeNumber;}

	public bool IsBarren() { return isBarrenDebuff;}

	/// <summary>
	/// Adds one queue entry per available use of every Revival ability, each holding Value2.
	/// Example: abilities with AvailableNumber 1 and 2 give three entries.
	/// </summary>
	void SetRevivalCountByAbility()
	{
		qRevivalCount.Clear();

		List<ItemAbilityValueInfo> infos = (ingameManager.GetAdditiveAbilityList(0, 0, ItemTableMgr.Ability_Effect.Revival,0, ItemTableMgr.Ability_TriggerCondition.None));
		for(int i = 0; i < infos.Count; i++)
		{
			for(int j = 0; j < infos[i].AvailableNumber; j++)
			{
				qRevivalCount.Enqueue(infos[i].Value2);
			}
		}
	}

	/// <summary>
	/// Replaces the queue with a single revival. The global build type reads the _Global config
	/// keys. Type 1 is a share of base max HP in 1/10000 units: base 2000 with value 5000 gives
	/// 1000. Type 0 uses the value as is. Any other type logs an error and queues 0, which
	/// ReviveAnimation dequeues without healing.
	/// </summary>
	public void SetRevivalCountByCashOrAds()
	{
		qRevivalCount.Clear();
		//0 Value, 1 percent
		int hpType = GameDefine.BuildType == GameDefine.eBuildType.GSP_NoSpecificPlatform_Global? ConfigTableMgr.instance.GetConfigData("AdviewRelay_HPType_Global") : ConfigTableMgr.instance.GetConfigData("AdviewRelay_HPType");
		int hpValue = GameDefine.BuildType == GameDefine.eBuildType.GSP_NoSpecificPlatform_Global? ConfigTableMgr.instance.GetConfigData("AdviewRelay_HPVlaue_Global") : ConfigTableMgr.instance.GetConfigData("AdviewRelay_HPVlaue");
		int value = 0;
		if(hpType == 1)
		{
			value = Mathf.RoundToInt(m_runner.GetBaseMaxHP() * hpValue * 0.0001f);
		}
		else if(hpType == 0)
		{
			value = hpValue;
		}
		else
		{
			Debug.LogError("Config-AdviewRelay_HpType Error");
		}
		qRevivalCount.Enqueue(value);
	}


	/// <summary>
	/// Clears the item's effect, deletes it and drops the reference, so FinishiAnimation skips the
	/// effect until a new item is set.
	/// </summary>
	void ClearCutSceneEndingItem()
	{
		if(m_cutSceneEndingItem != null)
		{
			m_cutSceneEndingItem.ClearEffect();
			m_cutSceneEndingItem.DeleteMe();
			m_cutSceneEndingItem = null;
		}
	}

	/// <summary>
	/// Returns false when the current main character has no runner. Otherwise it returns true when
	/// that runner is alive, or when any relay character that has a runner in m_friends is alive.
	/// Relay characters without a runner are skipped. The flag stops updating once a living
	/// character is found.
	/// </summary>
	public bool CheckAliveCharacters()
	{
		int curmaincharID = PlayerData.instance.GetCurCharacterID();
		bool noDeadChar	= false;
		if(m_friends.ContainsKey(curmaincharID))
		{
			noDeadChar = m_friends[curmaincharID].IsDead();
		}
		else
		{
			return false;
		}

		List<PlayerData.UserCharacterItem> relaylist = PlayerData.instance.m_RelayCharacterList;
		for(int i = 0 ; i < relaylist.Count ; ++i)
		{
			if(relaylist[i] == null)continue;

			if(noDeadChar &&  m_friends.ContainsKey(relaylist[i].ItemId))
			{
				noDeadChar = m_friends[relaylist[i].ItemId].IsDead();
			}
		}

		return !noDeadChar;
	}
}
