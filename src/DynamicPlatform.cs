/*
 * A battlefield built from a list of PlatformNode segments that PlatformBuilder creates.
 * UpdatePlayerPosition drops segments outside a window of cameraFar either side of the player. It
 * then attaches new ones after the newest until the window's far end is covered, stopping once the
 * newest segment is the episode's last map. Convert maps a position whose x is a lateral offset
 * and y a height onto the frame of the segment containing it. Restart flushes every segment and
 * sets up the builder again. Lane conversions, builder queries and blast helpers round it out.
 */
using System.Collections.Generic;
using UnityEngine;

using RennoTro;
using Tangent.Game;


public class DynamicPlatform : Tangent.Game.BattleField
{
	public static DynamicPlatform Instance;
	/// <summary>
	/// Lane maths uses integer division lineCount/2. With 3 lanes that is 1, so maxX is 3.3.
	/// </summary>
	public static int lineCount = 3;
	public static readonly float widthPerLine = 3.3f;
	
	public override float GetDistance(InGameObject a, InGameObject b)
	{
		return Vector3.Distance(a.GetPosition(), b.GetPosition());
	}
	public override float GetSqrDistance(InGameObject a, InGameObject b)
	{
		return Vector3.SqrMagnitude(a.GetPosition() - b.GetPosition());
	}
	
	public override Vector3 GetSpawnPoint (int teamID)
	{
		return Vector3.zero;
	}

	private void OnEnable()
	{
		Instance = this;
	}

	/// <summary>
	/// Reused each call. disposed collects segments so that removal happens after the scan rather
	/// than during it.
	/// </summary>
	private PlatformNode.Bounds visibleBounds = new PlatformNode.Bounds();
	private List<PlatformNode> disposed = new List<PlatformNode>();

	public void InitPlatformData()
	{
		m_builder.ClearQueueData();
	}
	public void SetMode(ATBattleManager.MODE m)
	{
		for (int i = 0; i < platformList.Count; ++i)
		{
			PlatformNode p = platformList[i];
			p.DespawnChildren();
		}
		m_builder.SetMode(m);
	}

	public void UpdateVisibleBounds(Vector3 pos)
	{
		visibleBounds.SetMinMax(pos - Vector3.forward * InGameLightManager.cameraFar, pos + Vector3.forward * InGameLightManager.cameraFar);
	}

	private PlatformNode.Bounds minmax = new PlatformNode.Bounds();
	public void UpdatePlayerPosition(Vector3 pos)
	{
		UpdateVisibleBounds(pos);

		disposed.Clear();
		// minmax starts as a zero-size box at the window center and grows over every segment that
		// stays.
		minmax.SetBounds(visibleBounds.center, 0);
		for(int i = 0 ; i < platformList.Count ; ++i)
		{
			PlatformNode platform = platformList[i];
			if(!visibleBounds.Intersects(platform))
			{
				disposed.Add(platform);
			}
			else
			{
				minmax.Encapsulate(platform);
			}
		}
		
		for(int i = 0 ; i < disposed.Count ; ++i)
		{
			DisposePlatform(disposed[i]);
		}

		// Pinning min to the window's near edge leaves only the far end to cover, so the loop
		// below only appends.
		minmax.min = visibleBounds.min;

		if(TheLatest() != null && TheLatest().GetPlatformName().Equals(MonoSingleton<EpisodeTableMgr>.instance.GetCurEpisodeLastMapName()))
			return;
		while(!minmax.Contains(visibleBounds))
		{
			// The starting point matters only when there is no newest segment. Otherwise the
			// builder continues from its max.
			var node = AttachNewPlatform(TheLatest(), Vector3.forward * visibleBounds.min);
			minmax.Encapsulate(node);
		}
	}

	private PlatformNode FindPlatform(Vector3 pos)
	{
		for(int i = 0 ; i < platformList.Count ; ++i)
		{
			PlatformNode platform = platformList[i];
			if(platform.Contains(pos))
				return platform;
		}
		return null;
	}
	
	public void Add (PlatformNode n)
	{
		platformList.Add(n);
	}

	public static float maxX
	{
		get
		{
			return lineCount / 2 * widthPerLine;
		}
	}
	public static float minX
	{
		get
		{
			return -maxX;
		}
	}

	/// <summary>
	/// With 3 lanes, index 0 gives -3.3, 1 gives 0 and 2 gives 3.3. ConvertXToIndex reverses this
	/// by rounding, so x 3.0 gives round(1.91) = 2.
	/// </summary>
	public static float ConvertIndexToX(int lineIndex)
	{
		return (lineIndex - lineCount/2) * widthPerLine;
	}

	public static int ConvertXToIndex(float x)
	{
		return Mathf.RoundToInt(x / widthPerLine + lineCount/2);
	}

	public Transform AddItem(Vector3 pPos, TomInGameObject.TYPE type, Transform p = null)
	{
		return m_builder.AddItem(pPos, type, p);
	}
	public Transform AddItem(Vector3 pPos, int ItemId, Transform p = null)
	{
		return m_builder.AddItem(pPos, ItemId, p);
	}

	public PlatformBuilder.PlatformObject GetPlatformObject(float z)
	{
		return m_builder.GetPlatformObject(z);
	}

	public float GetPortalDistance()
	{
		return m_builder.GetPortalDistance();
	}

	public List<float> GetPortalPosition()
	{
		return m_builder.GetPortalPosition();
	}

	public PlatformBuilder.MapChangeInfo GetChangeMapData()
	{
		return m_builder.GetChangeMapData();
	}

	public float GetDayAndNightDistance()
	{
		return m_builder.GetDayAndNightDistance();
	}

	public float GetGoalDistance()
	{
		return m_builder.GetGoalDistance();
	}

	public bool CheckNextDayAndNight()
	{
		return m_builder.CheckNextDayAndNight();
	}

	private TomInGameManager ingameManager{ get { return (TomInGameManager)InGameManager.Instance; } }

	/// <summary>
	/// A point is in the dump zone when no segment contains it and it lies behind the manager's
	/// platform center in z.
	/// </summary>
	public bool IsInDumpZone(Vector3 pos)
	{
		return FindPlatform(pos) == null && pos.z < ingameManager.GetPlatformCenter().z;
	}

	public PlatformNode GetEpisodeLastPlatformNode()
	{
		for(int i = 0 ; i < platformList.Count ; ++i)
		{
			if(platformList[i].IsLastNode())
				return platformList[i];
		}
		return null;
	}

	/// <summary>
	/// The builder starts the segment at previous's max, or at startingPos if there is no previous.
	/// It is then parented here and linked.
	/// </summary>
	private PlatformNode AttachNewPlatform(PlatformNode previous, Vector3 startingPos)
	{
		PlatformNode n = m_builder.NewPlatform(previous != null ? previous.GetMax() : startingPos);
		n.transform.parent = transform;
		n.Link(previous, startingPos);
		return n;
	}

	private void FlushPools()
	{
		for(int i = 0 ; i < platformList.Count ; ++i)
		{
			platformList[i].Despawn();
		}
		platformList.Clear();
	}
	
	List<PlatformNode> platformList = new List<PlatformNode>();

	/// <summary>
	/// TheLatest and TheOldest return the last and first list entries, or null when the list is
	/// empty.
	/// </summary>
	public PlatformNode TheLatest()
	{
		if (platformList.Count > 0)
			return platformList[platformList.Count - 1];
		return null;
	}
	public PlatformNode TheOldest()
	{
		if (platformList.Count > 0)
			return platformList[0];
		return null;
	}


	/// <summary>
	/// Compares the GameObject name, whereas UpdatePlayerPosition compares GetPlatformName().
	/// </summary>
	public bool CompareTheOldestPlatformName(string name)
	{
		if(platformList.Count > 0 && platformList[0].name.Equals(name))
			return true;
		return false;
	}
	private void DisposePlatform(PlatformNode g)
	{
		platformList.Remove(g);
		g.Despawn();
	}

	public void Restart(Vector3 startPos, Vector3 patternStartPos)
	{
		ReplacePlatformByModeChange(startPos);
		SetupPlatformBuilder(patternStartPos);
	}

	/// <summary>
	/// Stops running coroutines and despawns every segment before attaching a fresh first segment
	/// at startPos and filling the window.
	/// </summary>
	public void ReplacePlatformByModeChange(Vector3 startPos)
	{
		StopAllCoroutines();
		
		FlushPools();
		
		AttachNewPlatform(null, startPos);
		UpdatePlayerPosition(startPos);
	}

	public void SetupPlatformBuilder(Vector3 patternStartPos)
	{
		m_builder.Setup(patternStartPos);
	}


	public PlatformNode GetNode(Vector3 pos)
	{
		for(int i = 0 ; i < platformList.Count ; ++i)
		{
			PlatformNode p = platformList[i];
			if(p.Contains(pos))
			{
				return p;
			}
		}

		return null;


	}

	/// <summary>
	/// OrthoNormalize makes gravity unit length and forward perpendicular to it. right = up ×
	/// forward. For example, pos (3.3, 1, z) gives the center point + 3.3·right + 1·up, and
	/// centerPos keeps the point before those offsets.
	/// </summary>
	public PlatformNode Convert(Vector3 pos, out Vector3 convertedPos, out Vector3 forward, out Vector3 up, out Vector3 right, out Vector3 centerPos, out Vector3 gravity)
	{
		PlatformNode p = GetNode(pos);
		if(p != null)
		{
			p.GetTransformedPositionAndTangent(pos, out convertedPos, out forward, out up, out gravity);

			Vector3.OrthoNormalize(ref gravity, ref forward);

			centerPos = convertedPos;

			right = Vector3.Cross(up, forward);
			convertedPos += pos.x * right;
			
			convertedPos += up * pos.y;

			return p;
		}

		// Outside every segment, the position is offset by TomInGameObject.andromeda and gets
		// world axes, and null is returned.
		convertedPos = TomInGameObject.andromeda + pos;
		forward = Vector3.forward;
		right = Vector3.right;
		gravity = up = Vector3.up;
		centerPos = convertedPos;
		return null;
	}






	public bool Blowup(Vector3 pos, float radius, float force)
	{
		bool done = false;
		// Every collider in the sphere whose TomInGameObject can be blown is killed and pushed.
		// The result is true if at least one was.
		Collider[] cols = Physics.OverlapSphere(pos, radius);
		foreach(Collider col in cols)
		{
			TomInGameObject t = TomInGameObject.GetTomInGameObject(col);

			if(t && t.CanBeBlown())
			{
				done = true;
				t.DieInstantly();
				t.AddForceAtPosition(force, pos, 0.001f);
			}
		}

		return done;
	}


	public bool BlowupTarget(InGameObject obj, Vector3 pos, float force, float delay = 0.001f)
	{
		bool done = false;
		TomInGameObject t = TomInGameObject.GetTomInGameObject(obj);

		if(t && t.CanBeBlown())
		{
			done = true;
			t.DieInstantly();
			t.AddForceAtPosition(force, pos, delay);
		}

		return done;
	}



	/// <summary>
	/// Segment creation and every builder query go through this, so it must be set before use.
	/// </summary>
	public PlatformBuilder m_builder;
}
