/*
 * Builds the runner track ahead of the player. NewPlatform picks the next platform prefab for the
 * current mode. In normal and coin modes it drains m_platformQueue, which
 * CalcNormalModeContentsDistance refills from the platform sequence while also working out portal,
 * day/night, goal, map-change and barren distances. PlacePatterns is a coroutine that steps
 * forward one patternUnitSize per row. For each row it takes a three-lane row from
 * m_obstacleQueue, injects reserved portal and food items, and expands each cell through
 * PlaceObject. Coin lines, jump arcs and form patterns are not spawned at once: they go into
 * m_secondObstacleList, which also serves for overlap checks, and are spawned once they fall
 * inside the player's sight range.
 */
using System.Collections;
using System.Collections.Generic;
using Tangent;
using Tangent.Game;
using RennoTro;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

/// <summary>
/// Placement runs as coroutines on this component, so StopAllCoroutines here cancels row placement
/// and special coin trails together.
/// </summary>
public class PlatformBuilder : MonoBehaviour
{
	/// <summary>
	/// Group types of platforms; battle mode and portal fallbacks turn the current group into a
	/// prefab name through GetPlatformNameByPlatformArrangeType.
	/// </summary>
	public enum PLATFORM_ARRANGE_TYPE : int
	{
		CandyKingdom,
		IceKingdom,
		MountainKingdom,
		NightoSphere,
		BMO,
		FireKingdom,
		Etc,
		Max
	}
	
	/// <summary>
	/// Sequence entry for a portal stretch. CalcNormalModeContentsDistance records its distance in
	/// PotalPosList, and NewPlatform spawns it as the current group's platform.
	/// </summary>
	public const string portalPhaseName = "Portal_Phase";
	public const string PhaseName = "Phase6";
	/// <summary>
	/// Any entry containing this text adds no distance. When it reaches the head of the queue it
	/// raises the milestone score and is dropped.
	/// </summary>
	public const string mileStonePhase = "MileStone";
	/// <summary>
	/// Only an exact match counts. Such entries never enter the spawn queue; they split the run
	/// into day/night segments.
	/// </summary>
	private const string dayAndNightPhaseName = "ChangeTime";
	/// <summary>
	/// Entries containing this prefix carry an episode id after it. The entry "EpisodeStageEnd"
	/// closes the barren range opened by the previous stage entry.
	/// </summary>
	private const string episodeStage = "EpisodeStage";
	/// <summary>
	/// Set only when PlacePatterns runs with explicit pattern names in battle mode: row count times
	/// patternUnitSize plus 50.
	/// </summary>
	private float m_battlePortalDistance;
	private string[] platforms;
	/// <summary>
	/// Grows on every waterline platform and is taken modulo the three waterline prefabs, so they
	/// repeat in order.
	/// </summary>
	private int warpoolindex = 0;
	private MapChangeInfo MapChangeData;
	/// <summary>
	/// Sum of platform distances of every sequence entry except the last two. Markers that are
	/// skipped before the distance step add nothing.
	/// </summary>
	private float goalDistance;
	/// <summary>
	/// Raw sequence entry of the platform being spawned, possibly with a ':' suffix. It holds
	/// portalPhaseName while a portal stretch is being spawned. In Setup it is reused as the
	/// pattern list to place.
	/// </summary>
	private string curPlatformName = string.Empty;
	/// <summary>
	/// Prefab part of the current entry, the text before ':'; GetCurNormalPlatformName returns it.
	/// </summary>
	private string newPlatform = string.Empty;
	/// <summary>
	/// Passed by ref to PatternsTableMgr.GetOtherPattern on every lookup, so its value carries from
	/// one lookup to the next.
	/// </summary>
	private int _prevPattern;
	private float jetpackStartingZ;
	/// <summary>
	/// Time.time at which the jetpack ends; UpdateJetpackDuration moves it, and GetJetpackEndingZ
	/// turns it into a z position.
	/// </summary>
	private float jetpackEndingTime;
	/// <summary>
	/// Target lane x of the spring coin trail; XPosPluse records whether the trail must move toward
	/// larger x to reach it.
	/// </summary>
	private float NextLinePosX;
	private bool XPosPluse;
	/// <summary>
	/// Incremented for every Beam cell, so each placed beam gets its own group id.
	/// </summary>
	private int groupId;
	/// <summary>
	/// Spacing along z between consecutive coins in lines, arcs and special trails.
	/// </summary>
	public static readonly float coinGap = 2.5f;
	/// <summary>
	/// Remaining sequence entries for normal and coin modes, with ChangeTime entries left out;
	/// milestone and stage markers stay in.
	/// </summary>
	private Queue<string> m_platformQueue = new Queue<string>();
	/// <summary>
	/// Pattern rows waiting to be placed. Every filler enqueues a pattern's rows from the last
	/// array element to the first.
	/// </summary>
	private Queue<PatternRowInfo> m_obstacleQueue = new Queue<PatternRowInfo>();
	/// <summary>
	/// Cumulative distance at which each portal entry starts. Only ClearQueueData empties it, so
	/// refills of the sequence add to it.
	/// </summary>
	private List<float> PotalPosList = new List<float>();
	/// <summary>
	/// Deferred coin and item placements with the span of the line or arc each came from.
	/// PlacePatterns spawns them once they are in sight; the overlap checks below search them.
	/// </summary>
	private List<SecondObstaclePattern> m_secondObstacleList = new List<SecondObstaclePattern>();
	/// <summary>
	/// Length of each stretch between portal entries; the head is the stretch in progress, and 0 is
	/// pushed for the last entry.
	/// </summary>
	private Queue<float> m_normalPortalDistanceQueue = new Queue<float>();
	/// <summary>
	/// Distance between successive ChangeTime markers; 10000 is pushed after the last entry.
	/// </summary>
	private Queue<float> m_normalDayAndNightDistanceQueue = new Queue<float>();
	/// <summary>
	/// One inactive pooled instance per form pattern name; its children's positions serve as a
	/// template for coin layouts.
	/// </summary>
	private Dictionary<string, GameObject> FormPatternList = new Dictionary<string, GameObject>();
	private TomInGameManager ingameManager { get { return (TomInGameManager)TomInGameManager.Instance; } }
	private string prevPlatformName = string.Empty;
	/// <summary>
	/// One slot per reservable kind, indexed by the enum value; NONE is the array length, giving
	/// four slots.
	/// </summary>
	private RESERVED_ITEM[] m_reservedItemList = new RESERVED_ITEM[(int)RESERVEED_TYPE.NONE];
    /// <summary>
    /// NONE ends the reservation loop in PlacePatterns and sizes m_reservedItemList.
    /// </summary>
    public enum RESERVEED_TYPE
    {
	    PORTAL = 0,
	    FOOD1,
	    FOOD2,
	    FOOD3,
	    NONE,
    }
    /// <summary>
    /// pos.x holds a lane index from -1 to 1, which SetReserveItem turns into a row column. A type
    /// of None means nothing is reserved; placed is set once the item has been written into a row.
    /// </summary>
    public struct RESERVED_ITEM
    {
	    public Vector3 pos;
	    public TomInGameObject.TYPE t;
	    public bool placed;
    }

    /// <summary>
    /// midair separates the upper layer from the ground layer. minPos and maxPos span the whole
    /// line or arc an entry belongs to and are used for range overlap tests.
    /// </summary>
    public struct SecondObstaclePattern
    {
        public bool midair;
        public Vector3 Pos;
        public string itemName;
        public Transform parent;
        public Vector3 minPos;
        public Vector3 maxPos;
        public SecondObstaclePattern(Vector3 pos, string name, Vector3 min, Vector3 max, Transform p, bool air)
        {
            this.midair = air;
            this.Pos = pos;
            this.itemName = name;
            this.parent = p;
            this.minPos = min;
            this.maxPos = max;
        }
    }

    /// <summary>
    /// Filled by EpisodeTableMgr.GetChangeMapPoint. MapChangePoint is the cumulative distance of
    /// the sequence index that call returns.
    /// </summary>
    public class MapChangeInfo
	{
		public string MapName;
		public float MapChangePoint;
		public string IconName;
	}
	
	public class PlatformObject
	{
		public float m_z;
		public string[] m_objectsName;
		public TomInGameObject[] m_objs;
	}
	
	private void Awake()
	{

	}
	
	private void Update()
	{
	}
	
	/// <summary>
	/// Returns null for any z.
	/// </summary>
	public PlatformObject GetPlatformObject(float z)
	{
		return null;
	}
	
	/// <summary>
	/// Sets both outputs to null and leaves z unchanged.
	/// </summary>
	public void GetPlatformObjectAndNext(ref float z, out PlatformObject platformObject, out PlatformObject next)
	{
		platformObject = null;
		next = null;
	}

    /// <summary>
    /// Stops every coroutine on this component: one-shot and continuous PlacePatterns as well as
    /// special coin trails.
    /// </summary>
    public void AllStopPlacePattern() { 
        
        this.StopAllCoroutines();
    }

    /// <summary>
    /// With a non-empty comma-separated list, places those patterns' rows once and stops; with null
    /// or empty, runs the continuous generator.
    /// </summary>
    public void PlaceOnePattern(string name,float z) { 
        
        StartCoroutine(PlacePatterns(name, z));
    }

	/// <summary>
	/// Read from the battle manager on every access, so a mode switch takes effect without calling
	/// SetMode.
	/// </summary>
	private ATBattleManager.MODE m_mode { get { return ((ATBattleManager)BattleManager.Instance).GetMode(); } }
	/// <summary>
	/// Leaves the portal and day/night distance queues and the reserved slots as they are.
	/// </summary>
	public void ClearQueueData()
	{
		PotalPosList.Clear();
		m_platformQueue.Clear();
		m_obstacleQueue.Clear();
		m_secondObstacleList.Clear();
	}
	/// <summary>
	/// Stops placement and drops pending rows and deferred items; the mode itself is always read
	/// from the battle manager.
	/// </summary>
	public void SetMode(ATBattleManager.MODE m)
	{
		this.StopAllCoroutines();
		m_obstacleQueue.Clear();
		m_secondObstacleList.Clear();
	}

	/// <summary>
	/// Starts placement at patternStartPos.z. A tutorial uses its pattern name and a gold episode
	/// its current wave name, and both run one-shot. Otherwise the name stays empty, lanes are set
	/// to three, and continuous placement begins 30 units further on.
	/// </summary>
	public void Setup(Vector3 patternStartPos)
	{
		m_obstacleQueue.Clear();
		m_secondObstacleList.Clear();
		curPlatformName = string.Empty;
		if(((TomInGameManager)TomInGameManager.Instance).IsTutorial())
		{
			curPlatformName = TutorialMgr.instance.GetCurTutorialInfo().PatternName; 
		}
		else if (PlayerData.instance.IsGoldEpisode)
		{
			ATModeWave modeWave = ((ATBattleManager)BattleManager.Instance).GetModeWave(m_mode);
			if (modeWave != null)
			{
				curPlatformName = modeWave.GetCurWaveName();
			}
		}
		else
		{
			// Set before StartCoroutine because PlacePatterns sizes its per-lane arrays from
			// lineCount as soon as it starts.
			DynamicPlatform.lineCount = 3;
			patternStartPos.z += 30f;
		}

		StartCoroutine(PlacePatterns(curPlatformName, patternStartPos.z));
	}

	/// <summary>
	/// Battle mode gives the computed one-shot distance; other modes give the head of the portal
	/// distance queue, or 0 when it is empty.
	/// </summary>
	public float GetPortalDistance()
	{
		if (m_mode == ATBattleManager.MODE.BATTLE)
			return m_battlePortalDistance;
		return (m_normalPortalDistanceQueue.Count == 0 ? 0 : m_normalPortalDistanceQueue.Peek());
	}
	
	public List<float> GetPortalPosition()
	{
		return PotalPosList;
	}
	
	public MapChangeInfo GetChangeMapData()
	{
		return MapChangeData; 
	}
	
	/// <summary>
	/// -1 signals an empty queue; after the last entry the head is 10000.
	/// </summary>
	public float GetDayAndNightDistance()
	{
		return (m_normalDayAndNightDistanceQueue.Count == 0 ? -1 : m_normalDayAndNightDistanceQueue.Peek());
	}
	
	public float GetGoalDistance()
	{
		return goalDistance;
	}

	/// <summary>
	/// Consumes the head, so the next GetDayAndNightDistance returns the following segment; returns
	/// whether a head existed.
	/// </summary>
	public bool CheckNextDayAndNight()
	{
		bool b = m_normalDayAndNightDistanceQueue.Count > 0;
		if (m_normalDayAndNightDistanceQueue.Count > 0)
			m_normalDayAndNightDistanceQueue.Dequeue();
		return b;
	}

	/// <summary>
	/// Spawns the next platform from the pool, names it, marks whether it is last and adds it to
	/// DynamicPlatform. Outside play mode it returns null.
	/// </summary>
	public PlatformNode NewPlatform(Vector3 pos)
	{
		PlatformNode ret = null;
		bool isLastNode = false;
		if (Application.isPlaying)
		{
			string prefabName = string.Empty;
			newPlatform = string.Empty;

			switch (m_mode)
			{
			case ATBattleManager.MODE.NORMAL:
			case ATBattleManager.MODE.COIN:
				// Only normal and coin modes can produce a last node; it is last when at most one
				// sequence entry remains.
				isLastNode = true;
				// When the queue is empty the sequence is fetched again and every distance queue
				// is rebuilt. PotalPosList keeps its earlier entries.
				if(m_platformQueue.Count == 0)
				{
					m_normalPortalDistanceQueue.Clear();
					m_normalDayAndNightDistanceQueue.Clear();

					((ATBattleManager)BattleManager.Instance).ClearBarrenData();
					string[] sequenceArray = ingameManager.GetPlatformSequence();
					CalcNormalModeContentsDistance(sequenceArray);
				}

				// While the oldest live platform is a portal stretch and more than one entry
				// remains, the head entry is dropped.
				if (DynamicPlatform.Instance.CompareTheOldestPlatformName(portalPhaseName) && m_platformQueue.Count > 1)
				{
					m_platformQueue.Dequeue();
				}
				
				// Milestone entries are never spawned; they only raise the score.
				if(m_platformQueue.Peek().Contains(mileStonePhase))
				{
					OngoingGameDataMgr.instance.IncreaseScoreMileStone();
					m_platformQueue.Dequeue();
				}

				// A stage marker is consumed. If it is the end marker, the entry after it is
				// consumed too and used instead. The prefix is then stripped: "EpisodeStage4"
				// gives 4, which sets the BGM and the current stage.
				if(m_platformQueue.Peek().Contains(episodeStage))
				{
					string episodename = m_platformQueue.Dequeue();
					if(episodename.Contains("End"))
						episodename = m_platformQueue.Dequeue();
					episodename = episodename.Replace(episodeStage, string.Empty);

					int episodeid = 0;
					if(int.TryParse(episodename, out episodeid))
					{
						((ATBattleManager)BattleManager.Instance).PlayInGameNormalSoundBGM(episodeid);
						((ATBattleManager)BattleManager.Instance).SetCurStage(episodeid);
					}
				}
				

				// After a portal marker is spawned, the next call only peeks at the following
				// entry and pops the portal distance head. The peeked entry is dequeued on a later
				// call.
				if (curPlatformName == portalPhaseName)
				{
					curPlatformName = m_platformQueue.Peek();
					// Only the text before ':' names the prefab, so an entry "ground_a:2" spawns
					// "ground_a".
					newPlatform = curPlatformName.Split(':')[0];
					m_normalPortalDistanceQueue.Dequeue();
				}
				else
				{
					curPlatformName = m_platformQueue.Dequeue();
					newPlatform = curPlatformName.Split(':')[0];
					// A portal marker has no prefab of its own; it is spawned as the current
					// group's platform, and the marker is kept in curPlatformName for the next
					// call.
					if (newPlatform == portalPhaseName)
					{
						newPlatform = GetPlatformNameByPlatformArrangeType();
						curPlatformName = portalPhaseName;
					}
				}
				((ATBattleManager)BattleManager.Instance).SetCurNormalPlatformType(newPlatform);
				break;
			case ATBattleManager.MODE.BATTLE:
				newPlatform = GetPlatformNameByPlatformArrangeType(true);
				break;
			case ATBattleManager.MODE.CHASE:
				newPlatform = "ground_ice_cave_test";
				break;
			case ATBattleManager.MODE.RUSH:
				string[] rushPlatforms = { "ground_downhill", "ground_uphill", "ground_left", "ground_right" };
				// Random.Range with int bounds excludes the maximum, so any of the four indices 0
				// to 3 can be picked.
				newPlatform = rushPlatforms[Random.Range(0, rushPlatforms.Length)];
				break;
			case ATBattleManager.MODE.WATERLINE:
				string[] waterlinePlatforms = {"ground_sea_portal_01","ground_sea_portal_02","ground_sea_portal_03"};
				// Cycles 01, 02, 03, 01, and so on.
				newPlatform = waterlinePlatforms[warpoolindex++ % waterlinePlatforms.Length];
				break;
			}

			GameObject newObject = Pool.Instantiate(newPlatform);
			// Every prefab spawned here must carry a PlatformNode component.
			ret = newObject.GetComponent<PlatformNode>();
			newObject.SetActive(true);

			// Only platforms with tunnel gates get the spawn position.
			TunnelGatesControler gate = newObject.GetComponent<TunnelGatesControler>();
			if(gate!=null)
				gate.Init(pos);

			// In normal mode the object takes the raw entry name, including any ':' suffix or the
			// portal marker; other modes use the prefab name.
			newObject.name = m_mode == ATBattleManager.MODE.NORMAL ? curPlatformName : newPlatform;
			ret.SetLastNode(isLastNode && m_platformQueue.Count <= 1);
			DynamicPlatform.Instance.Add(ret);
		}
		return ret;
	}

	/// <summary>
	/// Turns a stage range into barren-effect distance ranges. The range is cut into (end - start)
	/// / CalcRandInterval whole slots. For example start 100, end 400 and interval 50 give 6 slots.
	/// Each slot occurs with CalcRandPercent chance, and collection stops at OccurrenceMax.
	/// </summary>
	private void SetBarren(ref string name, float startBarren, float endBarren)
	{
			// Strips the prefix from the stage marker to get the episode id.
			name = name.Replace(episodeStage, string.Empty);
			int episodeid = 1;
			if (int.TryParse(name, out episodeid))
			{
				var stageInfo = EpisodeTableMgr.instance.GetEpisodeStageInfo(episodeid);
				if (stageInfo != null)
				{
					List<int> tempList = new List<int>();
					int index = 0;
					for (int i = 0, max = (int) (((endBarren) - startBarren) / stageInfo.CalcRandInterval); i < max; i++)
					{
						bool isEssential = false;
						// A slot is forced when too few have been chosen and the remaining slots
						// only just cover OccurrenceMin. With 6 slots and a minimum of 2, slots 4
						// and 5 are forced while fewer than 2 are chosen.
						if (tempList.Count < stageInfo.OccurrenceMin && (max - i) <= stageInfo.OccurrenceMin)
						{
							isEssential = true;
						}

						bool isOccur = isEssential ? true : Random.Range(0f, 100f) <= stageInfo.CalcRandPercent;
						if (!isOccur)
							continue;
						if (index >= stageInfo.OccurrenceMax)
							break;
						tempList.Add(i);
						index++;
					}

					for (int i = 0, max = stageInfo.EffectItemIds.Length; i < max; i++)
					{
						for (int j = 0, maxj = tempList.Count; j < maxj; j++)
						{
							// Every effect item gets every chosen slot. Slot 2 with start 100 and
							// interval 50 spans 200 to 200 plus DurationDistance.
							float distance = startBarren + (tempList[j]*stageInfo.CalcRandInterval);
							((ATBattleManager) BattleManager.Instance).AddBarrenDistance(stageInfo.EffectItemIds[i], stageInfo.GraphicEffectId, distance,
								distance + stageInfo.DurationDistance);
						}
					}
				}
			}
			// Cleared even when the id does not parse, so the next stage marker starts a fresh
			// range.
			name = string.Empty;
	}
	

	/// <summary>
	/// Walks the sequence once, keeping running distances. It fills the spawn queue, portal
	/// positions, the portal and day/night distance queues, the map change point, barren ranges and
	/// goalDistance.
	/// </summary>
	private void CalcNormalModeContentsDistance(string[] platforms)
	{
		// Awake 이후에 불러와야 되므로 NewPlatform 에서 만듬
		goalDistance = 0f;
		// Cumulative distance at the start of entry i.
		float curDistance = 0f;
		// Distance since the last ChangeTime marker.
		float portalLength = 0f;
		// Distance since the last zero-length entry.
		float bikeBarLength = 0f;
		float startbarren = 0f;
		float endbarren = 0f;
		MapChangeData = new MapChangeInfo();

		string barrenName = string.Empty;
		Dictionary<int, EpisodeStageInfo> barrenDic = new Dictionary<int, EpisodeStageInfo>();
		
		for (int i = 0; i < platforms.Length; i++)
		{
			// Recorded before this entry's own length is added, so it is the distance at which the
			// portal starts.
			if (platforms[i] == portalPhaseName)
				PotalPosList.Add(curDistance);
			
			// The returned index is compared with i on every pass; GetChangeMapPoint also fills
			// MapChangeData.
			if (i == EpisodeTableMgr.instance.GetChangeMapPoint(PlayerData.instance.CurEpisodeID, MapChangeData, true))
				MapChangeData.MapChangePoint = curDistance;
			
			if(!IsDayAndNightPlatform(platforms[i]))
			{
				m_platformQueue.Enqueue(platforms[i]);
			}

			// Milestones are skipped before the final-entry step, so a trailing milestone pushes
			// neither terminal value.
			if(platforms[i].Contains(mileStonePhase))
			{
				continue;
			}

			// Terminal values: portal distance 0 and day/night distance 10000.
			if(platforms.Length - 1 == i)
			{
				m_normalPortalDistanceQueue.Enqueue(0);
				m_normalDayAndNightDistanceQueue.Enqueue(10000);
			}

			// Stage markers have no length. The end marker closes the open range with the name
			// saved by the last start marker; any other stage marker opens a new range at the
			// current distance.
			if (IsStageEpisodePlatform(platforms[i]))
			{
				endbarren = curDistance;
				if (platforms[i] == "EpisodeStageEnd")
				{
					SetBarren(ref barrenName, startbarren, endbarren);
				}
				else
				{
					startbarren = curDistance;
					barrenName = platforms[i];
				}
			}
			else
			{
				// An entry with positive length extends the stretch. An entry whose length is 0 or
				// less ends the stretch: its accumulated length is queued, and it borrows the
				// length of the nearest earlier positive-length entry. With A 100, B 100, then a
				// portal of 0, the queue gets 200, the portal counts 100, and curDistance reaches
				// 300.
				float distance = PlatformPoolManager.GetPlatformDistance(platforms[i]);
				if (!IsDayAndNightPlatform(platforms[i]))
				{
					if (distance > 0)
					{
						bikeBarLength += distance;
					}
					else
					{
						m_normalPortalDistanceQueue.Enqueue(bikeBarLength);
						bikeBarLength = 0;

						string lastPlatformPatternName = string.Empty;
						for (int j = i; j >= 0; --j)
						{
							float tempDistance = PlatformPoolManager.GetPlatformDistance(platforms[j]);
							if (tempDistance > 0)
							{
								distance = tempDistance;
								break;
							}
						}
					}

					portalLength += distance;
				}
				else
				{
					// A ChangeTime marker queues the distance since the previous marker; its own
					// looked-up length is still added to curDistance below.
					m_normalDayAndNightDistanceQueue.Enqueue(portalLength);
					portalLength = 0;
				}

				curDistance += distance;
				// Only entries before the last two add to the goal.
				if(platforms.Length - 2 > i)
					goalDistance += distance; 
			}


	
			
		}

		Debug.Log("goalDistance:" + goalDistance);
	}

	/// <summary>
	/// Exact match only.
	/// </summary>
	private bool IsDayAndNightPlatform(string name)
	{
		if( name == dayAndNightPhaseName )	
			return true;
		return false;
	}

	/// <summary>
	/// Substring match, so "EpisodeStageEnd" counts as well.
	/// </summary>
	private bool IsStageEpisodePlatform(string name)
	{
		if (name.Contains(episodeStage))
			return true;
		return false;
	}

	/// <summary>
	/// CandyKingdom, Etc and Max fall to the default and get the same prefab as FireKingdom.
	/// </summary>
	private string GetPlatformNameByPlatformArrangeType(PLATFORM_ARRANGE_TYPE platformtype)
	{
	    switch (platformtype)
	    {
	    case PLATFORM_ARRANGE_TYPE.IceKingdom:
		    return "ground_ice_02";
	    case PLATFORM_ARRANGE_TYPE.MountainKingdom:
		    return "ground_mountain_01";
	    case PLATFORM_ARRANGE_TYPE.NightoSphere:
		    return "ground_nightosphere_01";
	    case PLATFORM_ARRANGE_TYPE.BMO:
		    return "ground_BMO_05";
	    case PLATFORM_ARRANGE_TYPE.FireKingdom:
		    return "ground_Wall_01";
	    default:
		    return "ground_Wall_01";
	    }
	}
	/// <summary>
	/// Battle mode maps the current group type directly. Otherwise it reuses the oldest live
	/// platform's prefab name (text before ':') and remembers it. With no live platform it falls
	/// back to the remembered name, then to the group mapping.
	/// </summary>
	private string GetPlatformNameByPlatformArrangeType(bool BattleMode = false)
	{
		var tempArrangeType = ((ATBattleManager)BattleManager.Instance).GetCurNormalPlatformType();
		if (BattleMode == true)
		{
			return GetPlatformNameByPlatformArrangeType(tempArrangeType);
		}
		
		if (DynamicPlatform.Instance.TheOldest() == null)
		{
			if (prevPlatformName != string.Empty)
			{
				return prevPlatformName;
			}
			return GetPlatformNameByPlatformArrangeType(tempArrangeType);
		}
		
		prevPlatformName = DynamicPlatform.Instance.TheOldest().GetPlatformName();
		prevPlatformName = prevPlatformName.Split(':')[0];
		
		return prevPlatformName;
	}

	/// <summary>
	/// Spawns the table item named name and returns it. An unknown name logs an error and returns
	/// null, as does a null name. The item table supplies the y offset, prefab and item type.
	/// Enemies come from the battle manager at the current enemy level, other items from
	/// UnmanagedNew.
	/// </summary>
	public InGameObject AddItem(Vector3 pPos, string name, Transform p)
	{
		InGameObject io = null;
		if (name != null)
		{
			ItemInfo itemInfo = ingameManager.GetItemInfo(name);
			int id = 0;
			string prefabName = name;
			if (itemInfo != null)
			{
				pPos.y += itemInfo.InGamePosY;
				prefabName = itemInfo.PrefabName;
				id = itemInfo.ItemId;
				if (itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Enemy)
				{
					var battleMgr = (ATBattleManager)BattleManager.Instance;
					io = battleMgr.CreateEnemy(name, battleMgr.GetEnemyLevel());
				}
				else
				{
					io = BattleManager.Instance.UnmanagedNew(prefabName);
				}
				
				// Parenting happens before SetPosition, so the position applies relative to the
				// parent.
				io.GetTransform().SetParent(p != null ? p : DynamicPlatform.Instance.TheLatest().GetTransform()); // 부모의 기준에 따라 pos를 조정해줌
				io.SetPosition(pPos, Vector3.back, Vector3.up);
				
				if (itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Enemy)
				{
					// Equality is evaluated left to right, so this reads as "type is not
					// PoisonSwamp".
					if(itemInfo.InGameItemType == TomInGameObject.TYPE.PoisonSwamp == false)
					{
						if (CharacterEquipmentInfoTableMgr.instance.GetCharacterEquipData(itemInfo.ItemId).AI == "RushAI")
						{
							// A RushAI enemy is moved ahead by up to 5 seconds of the player's
							// travel, then back by the sight range, and clamped to the latest
							// platform's end. With arrival at 8 s, speed 10 and sight 20 the net
							// change is +50 - 20 = +30.
							float delay = Mathf.Min(5f, ingameManager.GetEstimatedArrivalTimeFromPlayer(pPos));

							pPos += Vector3.forward * delay * ingameManager.GetMainCharacter().GetSpeedAt(pPos.z);
							pPos.z -= ConfigTableMgr.instance.GetConfigData("MonsterSightRange");
							if (pPos.z > DynamicPlatform.Instance.TheLatest().GetMax().z)
								pPos.z = DynamicPlatform.Instance.TheLatest().GetMax().z;
						}

						io.SetPosition(ATAttackAI.GetCreatePos(pPos));
					}
				}

				// ScaleSize is in percent: 150 gives a uniform scale of 1.5.
				if( itemInfo.ScaleSize > 0)
				{
					io.SetScale( Vector3.one * (itemInfo.ScaleSize * 0.01f) );
				}
				
				// Exit portals are given the current group type to lead into.
				if (TomInGameObject.GetType(io) == TomInGameObject.TYPE.ExitPortal)
				{
					ATExitPortal exitPortal = io as ATExitPortal;
					exitPortal.SetGoOverPortalType(((ATBattleManager)BattleManager.Instance).GetCurNormalPlatformType());
				}
				
				io.gameObject.SetActive(true);
			}
			else
			{
				CLog.LogError("Invalid prefab:" + name);
			}
		}
		return io;
	}

	/// <summary>
	/// Resolves the prefab name for the type and returns the spawned object's transform.
	/// </summary>
	public Transform AddItem(Vector3 pPos, TomInGameObject.TYPE type, Transform p)
	{
		string prefabName = ingameManager.GetItemPrefabName(type);
		return AddItem(pPos, prefabName, p).GetTransform();
	}

	/// <summary>
	/// An unknown id passes a null name on to the string overload.
	/// </summary>
	public Transform AddItem(Vector3 pPos, int itemId, Transform p)
	{
		string prefabName = (ingameManager.GetItemInfo(itemId) == null) ? null : ingameManager.GetItemInfo(itemId).PrefabName;
		return AddItem(pPos, prefabName, p).GetTransform();
	}

	public string GetCurNormalPlatformName()
	{
		return newPlatform;
	}
	
	/// <summary>
	/// Tutorials always look up with mode false; a platform counts as a pattern platform when the
	/// table has a pattern under its name.
	/// </summary>
	public static bool IsPatternPlatform(PlatformNode p, int stageid, bool mode = false)
	{
		mode = ((TomInGameManager)TomInGameManager.Instance).IsTutorial() ? false : mode;
		return !(PatternsTableMgr.instance.GetPattern(p.GetPlatformName(), stageid, mode) == null);
	}
	
	/// <summary>
	/// Tutorials force mode false here too; _prevPattern is shared by ref across every lookup.
	/// </summary>
	private PatternRowInfo[] GetPattern(int stageid, string name, bool mode = false)
	{
		mode = ((TomInGameManager)TomInGameManager.Instance).IsTutorial() ? false : mode;
		return PatternsTableMgr.instance.GetOtherPattern(name, stageid, ref _prevPattern, mode);
	}

	/// <summary>
	/// Chooses the pattern name in this order. A forced start pattern comes first. Normal mode then
	/// uses the platform's own pattern, else "Start" under 20 s elapsed, "Mid" under 30 s, else the
	/// group type name; other modes use the wave name. If the lookup finds nothing a random normal
	/// pattern is used, and rows are queued last element first.
	/// </summary>
	private void FillPatternQueue(PlatformNode p, int stageid)
	{
		string patternMapName = TomInGameManager.GetStartPattern();
		if (string.IsNullOrEmpty(patternMapName) == true)
		{
			if (m_mode == ATBattleManager.MODE.NORMAL)
			{
				bool patternPlatform = IsPatternPlatform(p, stageid);
				if (patternPlatform == true)
				{
					patternMapName = p.GetPlatformName();
				}
				else
				{
					float elapsedTime = InGameManager.Instance.GetElapsedInGameTime();
					if (elapsedTime < 20)
					{
						patternMapName = "Start";
					}
					else if (elapsedTime < 30)
					{
						patternMapName = "Mid";
					}
					else
					{
						patternMapName = p.GetGroupType().ToString();
					}
				}
			}
			else
			{
				ATModeWave modeWave = ((ATBattleManager)BattleManager.Instance).GetModeWave(m_mode);
				if (modeWave != null)
				{
					patternMapName = modeWave.GetCurWaveName();
				}
			}
		}

		PatternRowInfo[] pattern = GetPattern(stageid, patternMapName, m_mode != ATBattleManager.MODE.NORMAL);
		if(pattern == null)
			pattern = PatternsTableMgr.instance.GetRandomNormalPattern();
		if (pattern != null)
		{
			for (int i = (pattern.Length - 1); i >= 0; --i)
			{
				m_obstacleQueue.Enqueue(pattern[i]);
			}
		}
	}

	/// <summary>
	/// On a change to a platform with its own pattern, pending rows are dropped so that pattern
	/// starts at once. Then it refills if needed, dequeues one row and peeks the next one for
	/// lookahead. Lookahead is null for the last queued row, since it does not cross a refill.
	/// </summary>
	private PatternRowInfo GetPlatformRowData(PlatformNode p, int stageId, bool justChanged, out PatternRowInfo nextRow)
	{
		bool patternPlatform = IsPatternPlatform(p, stageId);
		if (justChanged && patternPlatform)
		{
			m_obstacleQueue.Clear();
		}

		if (m_obstacleQueue.Count == 0)
			FillPatternQueue(p, stageId);

		PatternRowInfo row = m_obstacleQueue.Dequeue();
	
		if (m_obstacleQueue.Count > 0)
		{
			nextRow = m_obstacleQueue.Peek();
		}
		else
		{
			nextRow = null;
		}
		return row;
	}

	/// <summary>
	/// Checks once per frame until the latest platform reaches past pos.z, then places the item
	/// under that platform.
	/// </summary>
	private IEnumerator AddItem(Vector3 pos, string type)
	{
		while (true)
		{
			PlatformNode playingPlatform = DynamicPlatform.Instance.TheLatest();
			if (playingPlatform.GetMax().z > pos.z)
			{
				AddItem(pos, type, playingPlatform.GetTransform());
				break;
			}

			yield return 0;
		}
	}

	/// <summary>
	/// Projects where the jetpack ends: speed 20 with 3 s left from z 500 gives 560.
	/// </summary>
	float GetJetpackEndingZ(TomRunnerController runner)
	{
		float dist = runner.moveSpeed * (jetpackEndingTime - Time.time);
		return runner.GetPosition().z + dist;
	}

	public void UpdateJetpackDuration(float remains)
	{
		jetpackEndingTime = Time.time + remains;
	}

	/// <summary>
	/// Spring trail: waits while the player is pogo-jumping, then lays alternating coin and spring
	/// items from the player's position every coinGap up to 1000 units. It waits frames whenever it
	/// is ahead of the latest platform, and ends on zero height or with a bonus set where the
	/// height query fails. Jetpack trail: lays coin segments at jetpack height until the projected
	/// end.
	/// </summary>
	private IEnumerator DispenseSpecialCoinPattern(Vector3 startingPoint, TomInGameObject.TYPE type, float duration, Transform parent)
	{
		TomRunnerController player = ingameManager.GetMainCharacter();
		switch (type)
		{
			case TomInGameObject.TYPE.Spring:
				Vector3 pos = Vector3.zero;
				while (true)
				{
					if (player.GetJumpType() == TomRunnerController.JUMPTYPE.POGO)
						yield return null;
					else
					{
						pos = startingPoint = player.GetPosition();
						break;
					}
				}
				string[] patterns = new[]
				{
					ItemTableMgr.instance.GetItemData((int)ItemTableMgr.ItemInfo_ItemID.Coin1).PrefabName,
					ItemTableMgr.instance.GetItemData((int)ItemTableMgr.ItemInfo_ItemID.Spring5).PrefabName
				};
				int i = 0;
				float x = 0;
				int order = 0;
				while (x < 1000f)
				{
					float angle = pos.y;
					pos.z = x + startingPoint.z;

					PlatformNode platform = DynamicPlatform.Instance.TheLatest();
					Vector3 rightEnd = platform.GetMax();
					if (rightEnd.z < pos.z)
					{
						yield return 0;
						continue;
					}

					// The out value replaces the initial angle and becomes the trail height for
					// this z.
					bool available = player.GetNextPositionHeight(pos, out angle);
					pos.y = angle;
					if (pos.y == 0)
						yield break;
					if (available)
					{
						AddItem(pos, patterns[i], parent);
						i = (i + 1) % patterns.Length;
					}
					else if (angle < 5f || !available)
					{
						bool excludingIceChasing = DynamicPlatform.Instance.TheLatest().GetGroupType() != PLATFORM_ARRANGE_TYPE.IceKingdom;
						AddBonusItemSet(pos, type, parent, excludingIceChasing);
						break;
					}
					order++;
					// Every fifth item past 10 units, once the trail sits on its target lane, a
					// new target lane of -1, 0 or 1 times widthPerLine is drawn.
					if (order % 5 == 0 && x > 10f && pos.x == NextLinePosX)
					{
						int NextPosX = UnityEngine.Random.Range(-1, 2);
						if (available)
							NextLinePosX = NextPosX * DynamicPlatform.widthPerLine;
						else
							pos.x = NextPosX * DynamicPlatform.widthPerLine;
						XPosPluse = NextLinePosX > pos.x ? true : false;
					}
					else if (x < 10f)
					{
						NextLinePosX = pos.x;
					}
					// Steps toward the target by 1 per item when the target is the centre, else by
					// a third of the target x, and snaps when it would pass the target.
					if (available && pos.x != NextLinePosX && x > 10f)
					{
						if (NextLinePosX == 0)
							pos.x += XPosPluse ? 1 : -1;
						else
							pos.x += NextLinePosX / 3;

						if (NextLinePosX > pos.x && !XPosPluse) { pos.x = NextLinePosX; }
						else if (NextLinePosX < pos.x && XPosPluse) { pos.x = NextLinePosX; }
					}
					x += coinGap;
				}
				break;
			case TomInGameObject.TYPE.Jetpack:
				Vector3 startPos = startingPoint;
				jetpackStartingZ = startingPoint.z;
				jetpackEndingTime = Time.time + duration;
				startPos.y = TomInGameManager.ingameSetting.jetpackJumpHeight;
				startPos.x = UnityEngine.Random.Range(-1, 2) * DynamicPlatform.widthPerLine;

				float curX = startPos.x;
				float moveX = startPos.x;
				float curr = 1f;
				// Coins start 50 units past the starting z.
				float elapsed = 50f;
				int count = 0;
				while(true)
				{
					float platformEndZ = GetJetpackEndingZ(player);
					if (elapsed >= platformEndZ)
						break;

					// Segment length is coinGap times 4 times 2, 3 or 4, which is 20, 30 or 40
					// units with a coinGap of 2.5.
					float itemsPerLine = coinGap * 4f * Random.Range(2, 5);
					for (float offset = 0; offset < itemsPerLine; offset += coinGap)
					{
						startPos.z = elapsed + offset + startingPoint.z;

						if(startPos.z >= platformEndZ)
						{
							break;
						}

						// The first coin of a segment sits halfway between the previous lane and
						// the new lane, smoothing the lane change.
						if (offset == 0)
							startPos.x = (moveX + curX) / 2f;
						else
							startPos.x = moveX;
						// Each coin waits in the AddItem coroutine until a platform exists under
						// it.
						yield return StartCoroutine(AddItem(startPos, TomInGameObject.TYPE.Coin1.ToString()));
						count++;
					}
					curX = moveX;
					// The lane bounces at minX and maxX and otherwise turns left or right with
					// equal chance.
					if (moveX <= DynamicPlatform.minX)
						moveX += DynamicPlatform.widthPerLine;
					else if (startPos.x >= DynamicPlatform.maxX)
						moveX -= DynamicPlatform.widthPerLine;
					else
						moveX += Util.CheckProbability(50f) ? DynamicPlatform.widthPerLine : -1 * DynamicPlatform.widthPerLine;
					elapsed += itemsPerLine;
				}
				break;
			default:
				break;
		}
		yield return null;
	}

	/// <summary>
	/// For a jetpack, each lane from minX to maxX gets a different pick of Magnet, Coin2 and Food1,
	/// drawn without replacement. Otherwise one of four bonus types is placed at pos.
	/// </summary>
	private void AddBonusItemSet(Vector3 pos, TomInGameObject.TYPE itemType, Transform parent, bool excludingIceChasing)
	{
		if (itemType == TomInGameObject.TYPE.Jetpack)
		{
			var wholeSet = new List<TomInGameObject.TYPE>() { TomInGameObject.TYPE.Magnet, TomInGameObject.TYPE.Coin2, TomInGameObject.TYPE.Food1 };
			pos.x = DynamicPlatform.minX;
			while (pos.x <= DynamicPlatform.maxX)
			{
				int rand = Random.Range(0, wholeSet.Count);
				var type = wholeSet[rand];
				AddItem(pos, wholeSet[rand], parent);
				wholeSet.RemoveAt(rand);
				pos.x += DynamicPlatform.widthPerLine;
			}
		}
		else
		{
				TomInGameObject.TYPE[] itemTypes = {
					TomInGameObject.TYPE.Magnet, TomInGameObject.TYPE.Coin2,
					TomInGameObject.TYPE.SkillItem, TomInGameObject.TYPE.DoubleScore
				};
				if (Util.CheckProbability(100f))
				{
					int r = Random.Range(0, itemTypes.Length);
					var type = itemTypes[r];

					AddItem(pos, itemTypes[r], parent);
					itemTypes[r] = TomInGameObject.TYPE.Coin1;
				}
		}
	}

	/// <summary>
	/// Arms a reservation and clears placed, so it can be written into a row again.
	/// </summary>
	public void SetReservedItem(RESERVEED_TYPE rt , Vector3 p, TomInGameObject.TYPE t)
	{
		m_reservedItemList[(int)rt].pos = p;
		m_reservedItemList[(int)rt].t = t;
		m_reservedItemList[(int)rt].placed = false;
	}

	public void SetReservedItem(RESERVEED_TYPE rt, RESERVED_ITEM ri)
	{
		m_reservedItemList[(int)rt].pos = ri.pos;
		m_reservedItemList[(int)rt].t = ri.t;
		m_reservedItemList[(int)rt].placed = ri.placed;
	}

	/// <summary>
	/// Distance ahead of the player at which a placed but passed reservation is moved again; NONE
	/// falls back to the portal distance.
	/// </summary>
	public float GetReservedGenDistance(RESERVEED_TYPE rt)
	{
		switch (rt)
		{
			case RESERVEED_TYPE.PORTAL:
				return TomInGameManager.ingameSetting.portalGenDistance;
			case RESERVEED_TYPE.FOOD1:
				return TomInGameManager.ingameSetting.food1GenDistance;
			case RESERVEED_TYPE.FOOD2:
				return TomInGameManager.ingameSetting.food2GenDistance;
			case RESERVEED_TYPE.FOOD3:
				return TomInGameManager.ingameSetting.food3GenDistance;
			default:
				return TomInGameManager.ingameSetting.portalGenDistance;
		}
	}

	public RESERVED_ITEM GetReservedItem(RESERVEED_TYPE rt)
	{
		return m_reservedItemList[(int)rt];
	}

	/// <summary>
	/// Only the type changes; SetReserveItem treats None as no reservation.
	/// </summary>
	public void CancelReservedItem(RESERVEED_TYPE rt)
	{
		m_reservedItemList[(int)rt].t = TomInGameObject.TYPE.None;
	}

	public Vector3 GetReservedItemPos(RESERVEED_TYPE rt, out TomInGameObject.TYPE t)
	{
		t = m_reservedItemList[(int)rt].t;
		return m_reservedItemList[(int)rt].pos;
	}

	/// <summary>
	/// Writes a due reservation into the current row. ExitPortal reservations are never written. An
	/// item is due once its z is behind curDeployingZ and it is not yet placed. The column is
	/// (int)pos.x + 1, so lanes -1, 0 and 1 map to columns 0, 1 and 2. An occupied cell leaves it
	/// unplaced, so the next row tries again.
	/// </summary>
	private void SetReserveItem(RESERVEED_TYPE rt, ref string[] o, float curDeployingZ)
	{
		if (GetReservedItem(rt).t != TomInGameObject.TYPE.None)
		{
			if (GetReservedItem(rt).t != TomInGameObject.TYPE.ExitPortal)
			{
				// GetReservedItem returns a struct copy, so changes are written back through
				// SetReservedItem below.
				var item = GetReservedItem(rt);
				if(item.pos.z < curDeployingZ && !item.placed)
				{
					bool possible = true;
					int reservedColumn = (int)item.pos.x + 1;
					if (!string.IsNullOrEmpty(o[reservedColumn]))
					{
						possible = false;
					}

					if (possible)
					{
						// Food2 and Food3 are not placed when the same type already lies on the
						// node holding the reserved z; a Food3 removes any Food2 items on that
						// node.
						if (item.t == TomInGameObject.TYPE.Food2 || item.t == TomInGameObject.TYPE.Food3)
						{
							PlatformNode node = DynamicPlatform.Instance.GetNode(item.pos);
							if (node != null)
							{
								for (int i = 0; i < TomInGameItem.m_items.Count; i++)
								{
									if (node.GetMin().z <= TomInGameItem.m_items[i].GetPosition().z && node.GetMax().z >= TomInGameItem.m_items[i].GetPosition().z)
									{
										var type = TomInGameObject.GetType(TomInGameItem.m_items[i]);
										if (item.t == type)
										{
											possible = false;
											break;
										}
										if (item.t == TomInGameObject.TYPE.Food3 && type == TomInGameObject.TYPE.Food2)
										{
											TomInGameItem.m_items[i].DeleteMe();
										}
									}
								}
							}
						}
					}

					if (possible)
					{
						if (rt == RESERVEED_TYPE.PORTAL)
						{
							// A portal clears every deferred entry whose span covers the portal's
							// z.
							for(int k = 0; k < m_secondObstacleList.Count;)
							{
								if(m_secondObstacleList[k].minPos.z <= item.pos.z && m_secondObstacleList[k].maxPos.z >= item.pos.z)
								{
									m_secondObstacleList.RemoveAt(k);
								}
								else
								{
									k++;
								}
							}
						}
						else
						{
							// Another reservation takes over a deferred entry at the same
							// truncated x and z by renaming it; it returns without marking the
							// reservation as placed.
							for (int s = 0, smax = m_secondObstacleList.Count; s < smax; s++)
							{
								if ((int)item.pos.z == (int)m_secondObstacleList[s].Pos.z &&
								    (int)item.pos.x == (int)m_secondObstacleList[s].Pos.x)
								{
									SecondObstaclePattern p = m_secondObstacleList[s];
									p.itemName = ingameManager.GetItemPrefabName(item.t);
									m_secondObstacleList[s] = p;
									return;
								}
							}
						}

						if (rt == RESERVEED_TYPE.PORTAL)
						{
							// The reserved portal type is drawn again each time it is placed.
							item.t = ATBattleManager.GetPortalRandomType(TomInGameObject.TYPE.Coin1);
						}

						item.placed = true;
						o[reservedColumn] = ingameManager.GetItemPrefabName(item.t);
						// A new lane is drawn for the next placement of this reservation.
						item.pos.x = UnityEngine.Random.Range(-1, 2);
					}

					SetReservedItem(rt, item);
				}
				else if(item.placed && ingameManager.GetMainCharacter() && m_mode == ATBattleManager.MODE.NORMAL)
				{
					// Once the player has passed a placed reservation, it is rearmed ahead of the
					// player. With the player at 1000 and a gen distance of 300 it moves to 1300.
					float playerPosZ = ingameManager.GetMainCharacter().GetPosition().z;
					if(item.pos.z < playerPosZ)
					{
						Vector3 pos = item.pos;
						pos.z = playerPosZ + GetReservedGenDistance(rt);
						SetReservedItem(rt, pos, item.t);
					}
				}
			}
        }
	}

	/// <summary>
	/// One-shot mode queues the rows of each comma-separated pattern and stops when they run out.
	/// Continuous mode pulls rows per platform. Each step waits until the deploy z has a platform
	/// and is inside the sight range, places one row across the lanes, spawns deferred entries that
	/// are in sight, and advances one patternUnitSize. It ends after a MagicStone or ExitPortal.
	/// </summary>
	private IEnumerator PlacePatterns(string patternName=null, float startingZ=0)
	{
		Bus[] lastBus = new Bus[DynamicPlatform.lineCount];
		// Per-lane z of the latest coin placed, which coin lines read and update to avoid
		// overlaps.
		float[] lastCoinsZ = new float[DynamicPlatform.lineCount];
		float curDeployingZ = startingZ;
		bool placeAndQuit = false;
		if (!string.IsNullOrEmpty(patternName))
		{
			placeAndQuit = true;
			
			m_obstacleQueue.Clear();
			m_secondObstacleList.Clear();
			string[] patterns = patternName.Split(',');
			for (int i = 0; i < patterns.Length; i++)
			{
				PatternRowInfo[] rows = GetPattern(((ATBattleManager) BattleManager.Instance).GetStageId(),
					patterns[i], m_mode != ATBattleManager.MODE.NORMAL);
				if (rows != null)
				{
					for (int j = rows.Length - 1; j >= 0; --j)
					{
						m_obstacleQueue.Enqueue(rows[j]);
					}
				}
			}
			if (m_mode == ATBattleManager.MODE.BATTLE)
			{
				// With 12 rows and a unit size of 10 the battle portal sits at 170.
				m_battlePortalDistance = m_obstacleQueue.Count*TomInGameManager.ingameSetting.patternUnitSize + 50f;
			}
		}

		PlatformNode platformNode = null; 
        ATBattleManager battleMgr = (ATBattleManager)BattleManager.Instance;
        bool finishEpisode = false;
        bool exitportal = false;
        while (true)
        {
	        float playersight = battleMgr.GetMain().GetPlayerSightRange();
	        PlatformNode prevPlatform = platformNode;
	        PlatformNode curPlatform = DynamicPlatform.Instance.GetNode(new Vector3(0, 0, curDeployingZ));
	        // Before anything has been placed, the deploy z jumps forward to the start of the
	        // oldest live platform.
	        if (curPlatform == null || curDeployingZ >= playersight)
	        {
		        PlatformNode min = DynamicPlatform.Instance.TheOldest();
		        if (platformNode == null && min != null)
		        {
			        curDeployingZ = Mathf.Max(min.GetMin().z, curDeployingZ);
		        }
		        yield return null;
		        continue;
	        }
	        platformNode = curPlatform;
	        // Consecutive nodes with the same name do not count as a change, so the pattern in
	        // progress continues across them.
	        bool platformJustChanged = prevPlatform != platformNode && (prevPlatform != null && prevPlatform.name != platformNode.name);
	        PatternRowInfo next = null;
	        PatternRowInfo row;
	        if (placeAndQuit == true)
	        {
		        if(m_obstacleQueue.Count > 0)
					row = m_obstacleQueue.Dequeue();
		        else 
			        break;
	        }
	        else
	        {
		        row = GetPlatformRowData(platformNode, ((ATBattleManager) BattleManager.Instance).GetStageId(),
			        platformJustChanged, out next);
	        }
	        // Three lanes of object cells and three of item cells; each cell holds a ground entry
	        // and a midair entry separated by a comma.
	        string[] o = new string[]{row.path0, row.path1, row.path2};
	        string[] item_o = new string[] { row.itempath0, row.itempath1, row.itempath2 };
	        string[] nextRow = new string[]{(next != null) ? next.path0 : null , (next != null) ? next.path1 : null, (next != null) ? next.path2 : null };
	        string[] nextitemRow = new string[] { (next != null) ? next.itempath0 : null , (next != null) ? next.itempath1 : null, (next != null) ? next.itempath2 : null };
	        RESERVEED_TYPE type = RESERVEED_TYPE.PORTAL;
	        // Reservations are applied in enum order, PORTAL first, before any lane is placed.
	        while (type < RESERVEED_TYPE.NONE)
	        {
		        SetReserveItem(type, ref o, curDeployingZ);
		        type++;
	        }
	        for (int x = 0; x < o.Length; x++)
	        {
				string[] curObj = splitObjectDataToArray(o[x]);
				string[] nextObj = splitObjectDataToArray(nextRow[x]);
				if (curObj == null)
	            	continue;

				float deployingZ = curDeployingZ;
				float itemdeployingZ = curDeployingZ;
				Vector3 pos = new Vector3(DynamicPlatform.ConvertIndexToX(x), 0, curDeployingZ);
				for (int i = 0; i < curObj.Length; ++i)
				{
					if (string.IsNullOrEmpty(curObj[i]))
						continue;
					
					// Once the latest platform is the episode's last map, every cell except
					// MagicStone is skipped.
					if(!curObj[i].Contains("MagicStone") && DynamicPlatform.Instance.TheLatest() != null)
					{
						if(DynamicPlatform.Instance.TheLatest().GetPlatformName().Equals(EpisodeTableMgr.instance.GetCurEpisodeLastMapName()))
							continue;
					}

					ATInGameObject parentobj = PlaceObject(x, curObj[i], pos, nextObj[i], null , platformNode, lastCoinsZ, ref finishEpisode, ref exitportal, ref deployingZ,!(item_o[x] == null), i % 2 == 1);

					string[] curItem = splitObjectDataToArray(item_o[x]);
					string[] nextItem = splitObjectDataToArray(nextitemRow[x]);
					
					// A lane with no item cell splits into two nulls, so no item is placed on top.
					if (string.IsNullOrEmpty(curItem[i]) || parentobj == null)
						continue;
					
					ItemInfo info = ingameManager.GetItemInfo(curObj[i]);
					TomInGameObject.TYPE ingameObjectType = (info != null) ? info.InGameItemType : TomInGameObject.TYPE.None;
					float height = GetPlaceCoinHeight(ingameObjectType);
					// An item goes above its object at the type's coin height; in the midair slot
					// the object's own y is added again.
					if(i == 0)
						pos = parentobj.GetPosition() + Vector3.up * height;
					else
						pos = parentobj.GetPosition() + Vector3.up * (height + parentobj.GetPosition().y);

					PlaceObject(x, curItem[i], pos, nextItem[i], parentobj, platformNode, lastCoinsZ, ref finishEpisode, ref exitportal, ref itemdeployingZ, true, i % 2 == 1);

					deployingZ = Mathf.Max(itemdeployingZ, deployingZ);
				}

				// The deploy z never moves backward.
				curDeployingZ = Mathf.Max(curDeployingZ, deployingZ);
	        }

            int count = m_secondObstacleList.Count;
            int endindex = 0;
            // Deferred entries inside the sight range are spawned and removed; the entry that
            // shifts into a removed slot is checked on a later row.
            for (int i = 0; i < m_secondObstacleList.Count; i++)
            {
                float playersightrange = playersight;
                if (playersightrange > m_secondObstacleList[i].Pos.z)
                {
                    AddItem(m_secondObstacleList[i].Pos, m_secondObstacleList[i].itemName, m_secondObstacleList[i].parent);
                    endindex = i;
                    m_secondObstacleList.RemoveAt(i);
                }
            }

            curDeployingZ += TomInGameManager.ingameSetting.patternUnitSize;

            if (finishEpisode || exitportal)
            {
                break;
            }
        }
	}

	/// <summary>
	/// Strips quotes, splits on commas and keeps the first two fields, turning "Empty" or a missing
	/// field into null. "Coin1,Empty" gives Coin1 and null, and null input gives two nulls.
	/// </summary>
	private string[] splitObjectDataToArray(string pattern)
	{
		string[] objects = new string[2];
		string[] datas = null;
		if (pattern != null)
		{
			pattern = pattern.Replace("\"", string.Empty);
			datas = pattern.Split(',');
		}
			
		if(datas != null)
		{
			for (int i = 0; i < objects.Length; i++)
			{
				if (datas != null && datas.Length > i && !datas[i].Equals(emptyobjname))
				{
					objects[i] = datas[i];
				}
				else
				{
					objects[i] = null;
				}
			}
		}

		return objects;
	}
	string emptyobjname = "Empty";
	
	/// <summary>
	/// Expands one cell. Coins and score become lines or arcs, letter codes and Pan names become
	/// coin layouts, and Beam, decoration and Random cells spawn directly. Any other cell is looked
	/// up as an item. finishEpisode and exitportal are raised through ref for the caller's loop.
	/// </summary>
	private ATInGameObject PlaceObject(int x, string curItem, Vector3 pos, string nextRow,  InGameObject parentObject, PlatformNode platformNode, float[] lastCoinsZ, ref bool finishEpisode, ref bool exitportal, ref float curDeployingZ, bool existitemo, bool midair)
	{
		ATBattleManager battleMgr = (ATBattleManager)BattleManager.Instance;
	    bool ignorePlatform = battleMgr.IsFinish(30f);
	    if (curItem.Contains("MagicStone"))
	    {
		    finishEpisode = true;
		    // The magic stone always sits 10 units past the start of the latest platform.
		    pos.z = DynamicPlatform.Instance.TheLatest().GetMin().z + 10f;
	    }
	    else if (curItem.Contains("ExitPortal"))
	    {
		    exitportal = true;
	    }
	    
	    // A ground cell starts its coins at y 0; an item cell keeps the height it was given.
	    Vector3 lastPos = new Vector3(pos.x, existitemo ? pos.y : 0, pos.z);
	    Transform parent = (parentObject == null) ? null : parentObject.transform;
	    ItemInfo curInfo = ingameManager.GetItemInfo(curItem);
	    TomInGameObject.TYPE curType = (curInfo != null) ? curInfo.InGameItemType : TomInGameObject.TYPE.None;
		ATInGameObject resultObj = null;

	    if (curType == TomInGameObject.TYPE.Coin1 ||
	        curType == TomInGameObject.TYPE.Coin2 ||
	        curType == TomInGameObject.TYPE.Score)
	    {
		    lastPos.x = pos.x;
		    // Skipped when this lane already has a coin at or past this z.
		    if (lastPos.z > lastCoinsZ[x])
		    {
			    if (nextRow != null)
			    {
				    string nextItemName = nextRow;
				    ItemInfo cf = ingameManager.GetItemInfo(nextItemName);
				    if (cf != null)
				    {
					    // When the next row's cell is a J marker, a jump arc is placed first; an S
					    // or J2 marker places a line one jump long instead.
					    if (cf.InGameItemType == TomInGameObject.TYPE.J)
					    {
						    PlaceJumpPattern(ref lastPos, curItem, false, midair);
					    }
					    else if (cf.InGameItemType == TomInGameObject.TYPE.S ||
					             cf.InGameItemType == TomInGameObject.TYPE.J2)
					    {
						    PlaceLinePattern(ref lastPos, new string[] {curItem}, GetJumpLength(curDeployingZ), midair);
					    }
				    }
				}

			    // The line runs to the end of the row. With deploy z 100, rowLength 10 and start z
			    // 100, coins go at 100, 102.5, 105 and 107.5.
			    float length = curDeployingZ + TomInGameManager.ingameSetting.rowLength - lastPos.z;
			    PlaceLinePattern(ref lastPos, new string[] {curItem}, length, midair, parent, lastCoinsZ);
		    }
		}
	    else if (curItem == "Jc")
	    {
		    PlaceJumpPattern(ref lastPos, ingameManager.GetItemPrefabName((int)ItemTableMgr.ItemInfo_ItemID.Coin1), 
			    ingameManager.GetItemPrefabName((int)ItemTableMgr.ItemInfo_ItemID.Coin2), false, midair, parent);
	    }
	    else if (curItem == "Js")
	    {
		    PlaceJumpPattern(ref lastPos, ingameManager.GetItemPrefabName((int)ItemTableMgr.ItemInfo_ItemID.Spring5),
			    ingameManager.GetItemPrefabName((int)ItemTableMgr.ItemInfo_ItemID.Score), false, midair, parent);
	    }
	    else if (curItem == "Hc")
	    {
		    PlaceObjectPattern(ref lastPos, curItem, TomInGameObject.TYPE.Coin1.ToString(), midair, parent);
	    }
	    else if (curItem == "Hic")
	    {
		    PlaceObjectPattern(ref lastPos, curItem, TomInGameObject.TYPE.Coin1.ToString(), midair, parent);
	    }
	    else if (curItem == "Pan01" || curItem == "Pan02" || curItem == "Pan03" || curItem == "Pan04" || curItem == "Pan05" || curItem == "Pan06" || curItem == "Pan07" || curItem == "Pan08" || curItem == "Pan09" || curItem == "Pan10")
	    {
		    PlaceObjectPattern(ref lastPos, curItem, TomInGameObject.TYPE.Coin1.ToString(), midair, parent);
	    }
	    else if (curItem == "cS")
	    {
		    PlaceLinePattern(ref lastPos, new string[] { TomInGameObject.TYPE.SkillItem.ToString(), TomInGameObject.TYPE.Coin1.ToString() },
			    TomInGameManager.ingameSetting.rowLength, midair, parent, lastCoinsZ);
	    }
		else if (curItem == "Sc")
		{
			PlaceLinePattern(ref lastPos, new string[]{ingameManager.GetItemPrefabName((int)ItemTableMgr.ItemInfo_ItemID.Spring5), TomInGameObject.TYPE.Coin1.ToString()},
				TomInGameManager.ingameSetting.rowLength, midair, parent, lastCoinsZ);
		}
		else if (curItem == "SS")
		{
			PlaceLinePattern(ref lastPos, new string[]{ingameManager.GetItemPrefabName((int)ItemTableMgr.ItemInfo_ItemID.Score), ingameManager.GetItemPrefabName((int)ItemTableMgr.ItemInfo_ItemID.Spring5)},
				TomInGameManager.ingameSetting.rowLength, midair, parent, lastCoinsZ);
		}
		else if (curItem == "CC")
		{
			PlaceLinePattern(ref lastPos, new string[]{ingameManager.GetItemPrefabName((int)ItemTableMgr.ItemInfo_ItemID.Coin2), TomInGameObject.TYPE.Coin1.ToString()},
				TomInGameManager.ingameSetting.rowLength, midair, parent, lastCoinsZ);
		}
		else if(curItem.Contains("Beam"))
		{
			// Dark beams get a move type from their object name and the new group id.
			groupId++;
			var beam = resultObj = (ATInGameObject)AddItem(pos, curItem, platformNode.GetTransform());
			var darkBeam = beam as ATDarkBeam;

			if (darkBeam != null)
			{
				if(darkBeam.name.Contains("Spin"))
					darkBeam.SetPattern(curItem, ATDarkBeam.MyAI.MoveType.ROTATION_STATIC, groupId);
				else if(darkBeam.name.Contains("Move"))
					darkBeam.SetPattern(curItem, ATDarkBeam.MyAI.MoveType.VERT_SHIFT_STATIC, groupId);
			}
		}
	    else if (curItem == "Cs")
	    {
		    int[] pattern =
		    {
			    (int)ItemTableMgr.ItemInfo_ItemID.Signboard2,
			    (int)ItemTableMgr.ItemInfo_ItemID.BusStop_InGame,
			    (int)ItemTableMgr.ItemInfo_ItemID.Feedback_Sign_InGame,
		    };

		    int patternid = pattern[UnityEngine.Random.Range(0, pattern.Length)];
		    // A deferred entry at this slot is removed and its position is used; decorations
		    // within 50 of the finish are skipped.
		    int duplication = CheckDuplicationObstacleIndex(parent, pos, midair);
		    if (duplication != -1)
		    {
			    pos = ReplaceSecondObstacleItem(duplication);
		    }
		    
		    bool finish = battleMgr.CheckFinishDistance(pos.z, 50f);

		    if (!finish)
		    {
				AddItem(pos, ingameManager.GetItemPrefabName(patternid), platformNode.GetTransform());
		    }
	    }
	    else if (curItem == "Cs2")
	    {
		    int randomform = UnityEngine.Random.Range(0, 3);
		    int form = 0;
		    if (randomform == 0)
		    {
			    form = (int)ItemTableMgr.ItemInfo_ItemID.Signboard2;
		    }
		    else if (randomform == 1)
		    {
			    form = (int)ItemTableMgr.ItemInfo_ItemID.Curtain;
		    }
		    else
		    {
			    form = (int)ItemTableMgr.ItemInfo_ItemID.Tent;
		    }

		    int duplication = CheckDuplicationObstacleIndex(parent, pos, midair);
		    if (duplication != -1)
		    {
			    pos = ReplaceSecondObstacleItem(duplication);
		    }
		    
		    bool finish = battleMgr.CheckFinishDistance(pos.z, 50f);

		    if (!finish)
		    {
				AddItem(pos, ingameManager.GetItemPrefabName(form), platformNode.GetTransform());
		    }
	    }
	    else if (curItem.Contains("Random"))
	    {
		    var randomItemInfo = ingameManager.GetItemInfo(curItem);
		    // Spawns only if the drop table's chance succeeds, and then spawns the drop item's
		    // prefab.
		    InGameDropItemInfo dropItemInfo = InGameDropItemTableMgr.instance.CheckDropItemChance(randomItemInfo.ItemId);
		    
		    if (dropItemInfo != null)
		    {
			    int duplication = CheckDuplicationObstacleIndex(parent, pos, midair);
			    if (duplication != -1)
			    {
				    pos = ReplaceSecondObstacleItem(duplication);
			    }
			    AddItem(pos, ingameManager.GetItemPrefabName(dropItemInfo.DropItemId), platformNode.GetTransform());
		    }
	    }
	    else if (!string.IsNullOrEmpty(curItem))
	    {
		    if (curInfo == null)
		    {
			    CLog.LogError(curItem);
			    return resultObj;
		    }
		    // Only InGame-type items and SkillItem take over a deferred slot; Spring never does.
		    int duplication = CheckReplaceSecondObstacleItem(curInfo) ? CheckDuplicationObstacleIndex(parent, pos, midair) : -1;
		    if (duplication != -1)
		    {
			    pos = ReplaceSecondObstacleItem(duplication);
		    }
		    
		    // RandomPortal draws a random type of size 3; other portal names, except ExitPortal,
		    // are resized through CheckPortalSize.
		    if (curItem == "RandomPortal")
		    {
			    curItem = ingameManager.GetItemPrefabName(ATBattleManager.GetPortalTypeRandomBigSize(3));
		    }
		    else if (curItem.Contains("Portal") && (curInfo.InGameItemType != TomInGameObject.TYPE.ExitPortal))
		    {
			    curItem = ingameManager.GetItemPrefabName(ATBattleManager.CheckPortalSize(curInfo.InGameItemType));
		    }
		    
		    // Items within 30 of the finish are skipped, except the magic stone.
		    bool passObj = curItem.Contains("MagicStone") ? false : battleMgr.CheckFinishDistance(pos.z, 30f);

	    	if (!passObj)
			{
				var obj = resultObj = (ATInGameObject)AddItem(pos, curItem, platformNode.GetTransform());
				if (finishEpisode)
				{
					battleMgr.SetCutSceneEndingItem(obj);
				}
				if (existitemo == false && m_mode != ATBattleManager.MODE.WATERLINE)
				{
					if (curType == TomInGameObject.TYPE.BusStatic || curType == TomInGameObject.TYPE.LongBench)
					{
						// Outside normal mode, buses and benches get no coins unless the mode
						// timer is active.
						if (battleMgr.GetMode() != ATBattleManager.MODE.NORMAL && !battleMgr.GetModeTimer().IsActiveNow())
						{
							return obj;
						}

						// If this lane has no coin at or past this z, half of buses and benches
						// get coins on top, and 30 percent of those get an arc.
						if (lastPos.z > lastCoinsZ[x] && Util.CheckProbability(50f))
						{
							var height = GetPlaceCoinHeight(curType);
							lastPos = AddCoinsOn(obj, height, Util.CheckProbability(30f), midair);
						}
					}
				}
			}
	    }

	    return resultObj;
	}
    
    

	/// <summary>
	/// Buses take 0.8 of the car height, benches 0.5, and everything else 1.
	/// </summary>
	private float GetPlaceCoinHeight(TomInGameObject.TYPE type)
	{
		var height = 1.0f;
		if (type == TomInGameObject.TYPE.BusStatic)
		{
			height = (Bus.carHeight) * 0.8f;
		}
		else if (type == TomInGameObject.TYPE.LongBench)
		{
			height = (Bus.carHeight) * 0.5f;
		}

		return height;
	}

	/// <summary>
	/// Places coins on top of obj, parented to it, through the builder registered on
	/// DynamicPlatform, and returns where the pattern ended.
	/// </summary>
	private Vector3 AddCoinsOn(ATInGameObject obj, float height, bool jumpPattern, bool midair)
	{
		var lastPos = obj.GetPosition();
		Vector3 p = new Vector3(lastPos.x, lastPos.y + height, lastPos.z);
		var parent = obj.transform;
		if (parent != null)
		{
			if (jumpPattern == false)
			{
				DynamicPlatform.Instance.m_builder.PlaceLinePattern(ref p,
					new string[] { TomInGameObject.TYPE.Coin1.ToString()},
					TomInGameManager.ingameSetting.rowLength, midair, parent);
			}
			else
			{
				DynamicPlatform.Instance.m_builder.PlaceJumpPattern(ref p, TomInGameObject.TYPE.Coin1.ToString(), false,
					midair, parent);
			}
		}

		return p;
	}

    /// <summary>
    /// Spring is checked first, so it never takes over a slot even when its item type contains
    /// "InGame".
    /// </summary>
    private bool CheckReplaceSecondObstacleItem(ItemInfo info)
    {
        if (info.InGameItemType == TomInGameObject.TYPE.Spring) return false;
        else if (info.ItemType.ToString().Contains("InGame")) return true;
        else if (info.InGameItemType == TomInGameObject.TYPE.SkillItem) return true;
        return false;
    }

    public float GetJumpLength(float z)
    {
        // Jump duration times speed at z: 0.8 s at 15 gives 12 units.
        return TomRunnerController.CalculateJumpDuration() * ingameManager.GetMainCharacter().GetSpeedAt(z);
    }


    /// <summary>
    /// Each child position's z is offset by the start z, and startPos.z moves to the farthest
    /// child. Deferred entries whose span covers the start are removed first. The layout is dropped
    /// within 40 of the finish, though startPos has already moved by then.
    /// </summary>
    public void PlaceObjectPattern(ref Vector3 startPos, string patternName, string item, bool midair, Transform parent = null)
    {
        if (FormPatternList.ContainsKey(patternName) == false)
        {
            // The instance is created once per name, kept inactive and reused.
            FormPatternList[patternName] = Pool.Instantiate(patternName);
            FormPatternList[patternName].SetActive(false);
        }

        GameObject f = FormPatternList[patternName];
        
        if (f != null)
        {
            Transform p = f.transform;
			float fromZ = startPos.z;
			bool touchSecondObstaclePattern = CheckDuplicationObstacleMinMax(parent, startPos, midair, true);
			List<Vector3> patternPos = new List<Vector3>();
			for (int i = 0; i < p.childCount; i++)
            {
            	Vector3 pos = p.GetChild(i).position;
            	pos.z = fromZ + pos.z;
				patternPos.Add(pos);

				if (pos.z > startPos.z)
	                startPos.z = pos.z;
            }

			if (((ATBattleManager) BattleManager.Instance).CheckFinishDistance(patternPos, 40f))
	                return;

			for (int i = 0; i < patternPos.Count; i++)
			{
	            // Form-pattern entries skip the duplicate check.
	            AddSecondObstacle(patternPos[i], item, parent, patternPos[i], patternPos[i], midair, true);
			}
        }
    }
    
    public void PlaceJumpPattern(ref Vector3 startPos, string item1, string item2, bool half, bool midair, Transform parent = null)
    {
        PlaceJumpPattern(ref startPos, new string[]{item1, item2}, half, midair, parent);
    }

    public void PlaceJumpPattern(ref Vector3 startPos, string item, bool half, bool midair, Transform parent = null)
    {
        PlaceJumpPattern(ref startPos, new string[]{item}, half, midair, parent);
    }

    /// <summary>
    /// Lays items along a parabola of one jump length L, with height H = jumpHeight above the start
    /// and a floor of 1. With L 10 and H 4 the heights at z offsets 0, 2.5, 5 and 7.5 are 0, 3, 4
    /// and 3 above the start. It aborts when the start lies in a deferred span or the arc is within
    /// 40 of the finish.
    /// </summary>
    public void PlaceJumpPattern(ref Vector3 startPos, string[] items, bool half, bool midair, Transform parent = null)
    {
        float length = GetJumpLength(startPos.z);
        if (half) length *= 0.5f;

        bool touchSecondObstaclePattern = CheckDuplicationObstacleMinMax(parent, startPos, midair, false);
        if(touchSecondObstaclePattern)
            return;
        
        Vector3 fromPosition = startPos;
        Vector3 toPosition = startPos;
        
        List<Vector3> patternPos = new List<Vector3>();
        while(toPosition.z < startPos.z + length)
        {
            float maxHeight = TomInGameManager.ingameSetting.jumpHeight;
            float ratio = maxHeight / ((length / 2)*(length / 2));
            // ratio = H/(L/2)^2 makes the curve meet the start height at both ends and peak at the
            // middle.
            toPosition.y = startPos.y + -Mathf.Pow(toPosition.z - startPos.z - (length * 0.5f), 2f) * ratio + maxHeight;
            toPosition.y = Mathf.Max(toPosition.y, 1f);
			patternPos.Add(toPosition);
            toPosition.z += coinGap;
        }

        if (((ATBattleManager) BattleManager.Instance).CheckFinishDistance(patternPos, 40f))
	        return;

		for (int i = 0; i < patternPos.Count; i++)
		{
			AddSecondObstacle(patternPos[i], items[i % items.Length], parent, fromPosition, toPosition, midair, false);
		}

		// The caller continues from the first z past the arc.
		startPos = toPosition;
    }

    /// <summary>
    /// Lays types, cycling through them, every coinGap for length units, and leaves pos on the last
    /// coin. It aborts on a length of 0 or less, an overlapping deferred span, or nearness to the
    /// finish. When lastItemZ is given, the lane's last coin z is updated.
    /// </summary>
    public void PlaceLinePattern(ref Vector3 pos, string[] types, float length, bool midair, Transform parent = null, float[] lastItemZ = null)
    {
        if(length <= 0)
            return;

		bool touchSecondObstaclePattern = CheckDuplicationObstacleMinMax(parent, pos, midair, false);
		if(touchSecondObstaclePattern)
		    return;
		Vector3 fromPosition = pos;
		Vector3 toPosition = pos;
        
		List<Vector3> patternPos = new List<Vector3>();
  
		
		   // 첫코인 내 머리위에 오기 전에 다른 코인 생성
		if (lastItemZ != null)
		{
			float lastXpos = toPosition.x;
			for (int i = 0; i < lastItemZ.Length; ++i)
			{
				// If a lane at most one lane width away had a coin within half a unit of this z,
				// the first coin is placed halfway toward that lane to bridge the two lines.
				if (Mathf.Abs(toPosition.z - lastItemZ[i]) < (TomInGameManager.ingameSetting.patternUnitSize * 0.5f) &&
				    Mathf.Abs(toPosition.x - DynamicPlatform.ConvertIndexToX(i)) <= DynamicPlatform.widthPerLine)
				{
					toPosition.x = (DynamicPlatform.ConvertIndexToX(i) + toPosition.x) * 0.5f;
					patternPos.Add(toPosition);
					toPosition.z += coinGap;
					toPosition.x = pos.x;
					break;
				}
			}
		}


		while (toPosition.z < pos.z + length)
		{
			patternPos.Add(toPosition);
            // Stops before a coin would reach the end, so a 10-unit line from 100 ends at 107.5.
            if (toPosition.z + coinGap >= pos.z + length)
                break;
            toPosition.z += coinGap;
		}
       
		if (((ATBattleManager) BattleManager.Instance).CheckFinishDistance(patternPos, 40f))
	        return;

		for (int i = 0; i < patternPos.Count; i++)
		{
			AddSecondObstacle(patternPos[i], types[i % types.Length], parent, fromPosition, toPosition, midair, false);
		}

		pos = toPosition;

		if (lastItemZ != null)
		{
			lastItemZ[DynamicPlatform.ConvertXToIndex(toPosition.x)] = toPosition.z;
		}
    }
    
    /// <summary>
    /// Queues the entry unless one already exists at the same layer, truncated x and z within 0.5;
    /// object patterns bypass this check.
    /// </summary>
    private void AddSecondObstacle(Vector3 pos, string name, Transform p, Vector3 min, Vector3 max, bool midair, bool ObjectPattern = false)
    {
        int ioindex = CheckDuplicationObstacleIndex(p, pos, midair, ObjectPattern);
        if (ioindex == -1)
        {
            m_secondObstacleList.Add(new SecondObstaclePattern(pos, name, min, max, p, midair));
        }
    }

    Vector3 ReplaceSecondObstacleItem(int index)
    {
        Vector3 pos = m_secondObstacleList[index].Pos;
        m_secondObstacleList.RemoveAt(index);
        return pos;
    }

    /// <summary>
    /// Returns -1 when the list is empty, when ObjectPattern is set, or when nothing matches.
    /// </summary>
    int CheckDuplicationObstacleIndex(Transform parent, Vector3 pos, bool midair, bool ObjectPattern = false)
    {
		if (m_secondObstacleList.Count == 0)
			return -1;
		
        int indexVal = -1;
		if(ObjectPattern == false)
		{
			indexVal = m_secondObstacleList.FindIndex(item => (item.midair == midair) && (int)item.Pos.x == (int)pos.x && (item.Pos.z >= (pos.z - 0.5f) && item.Pos.z <= (pos.z + 0.5f)));
		}
	     
		return indexVal;
    }
    
    /// <summary>
    /// Matches entries on the same layer and exact x whose span covers pos.z. With remove set it
    /// deletes matches and returns false; otherwise it returns true at the first match.
    /// </summary>
    bool CheckDuplicationObstacleMinMax(Transform parent, Vector3 pos, bool midair, bool remove = false)
    {
	    if (m_secondObstacleList.Count == 0)
		    return false;
	    

		for (int i = 0; i < m_secondObstacleList.Count; i++)
	    {
		    SecondObstaclePattern second = m_secondObstacleList[i];
		    if (second.midair == midair && second.Pos.x == pos.x && (second.minPos.z <= pos.z && second.maxPos.z >= pos.z))
		    {
			    if(remove)
			        m_secondObstacleList.RemoveAt(i);
			    else
				    return true;
		    }
	    }

	    return false;
    }

    /// <summary>
    /// Returns the raw head entry, including any ':' suffix, or empty when none is left.
    /// </summary>
    public string GetWillBeMadePlatformName()
    {
	    if (m_platformQueue.Count == 0)
		    return string.Empty;
	    return m_platformQueue.Peek();
    }

    /// <summary>
    /// The trail runs as a coroutine, so AllStopPlacePattern and SetMode stop it.
    /// </summary>
    public void AddSpecialCoinPattern(Vector3 startingPoint, TomInGameObject.TYPE type, float duration, Transform parent)
    {
        StartCoroutine(DispenseSpecialCoinPattern(startingPoint, type, duration, parent));
    }
}
