/*
 * Fires a group of dark beam bullets in one of seven fixed patterns and moves each beam every
 * frame. SetPattern picks a pattern and launches one bullet per entry through LaunchDarkBeam. Each
 * launched bullet runs a MyAI, which receives the pattern's move type, X value and variation. The
 * beam either spins around the track or sweeps from side to side, and it removes itself once it
 * falls 10 units behind the runner. All beams from one call share a group id, so the runner is
 * damaged only once per group.
 */
using RennoTro;
using Tangent.Game;
using UnityEngine;

public class ATDarkBeam : ATInGameObject
{
	/// <summary>
	/// Per-bullet movement and hit logic, owned by an ATDarkBeamBullet that forwards its trigger
	/// events here.
	/// </summary>
	public class MyAI : IGOAction
	{
		public enum MoveType
		{
			None = 0,
			ROTATION_STATIC = 1,
			VERT_SHIFT_STATIC = 2
		}

		private float m_variation;

		/// <summary>
		/// The owning bullet, cached in OnInit. While it is null, OnUpdate does nothing.
		/// </summary>
		private ATDarkBeamBullet target;

		private MoveType m_moveType;

		protected override void OnExecution()
		{
		}

		protected override void OnInit()
		{
			Execute();
			target = GetOwner() as ATDarkBeamBullet;
		}

		protected override void OnUpdate()
		{
			if ((UnityEngine.Object)target == (UnityEngine.Object)null)
			{
				return;
			}
			InGameObject owner = GetOwner();
			Vector3 position = owner.GetPosition();
			Vector3 direction = owner.GetDirection();
			Vector3 up = Vector3.up;
			// Fixed height used by VERT_SHIFT_STATIC.
			float num = 5f;
			TomInGameManager tomInGameManager = (TomInGameManager)InGameManager.Instance;
			TomRunnerController mainCharacter = tomInGameManager.GetMainCharacter();
			switch (m_moveType)
			{
			case MoveType.ROTATION_STATIC:
			{
				float runnerDistance = mainCharacter.GetPosition().z - position.z;
				float turnsPerUnit = 0.012f;
				// The turns grow by 0.012 per unit of distance between the runner and the beam, so
				// the beam spins as the runner closes in. With an integer main value such as 20,
				// the added 20 turns are whole turns. For example, a runner 50 units ahead adds
				// 0.6 turns (216 degrees), so the angle is 20 + 216 = 236 degrees.
				float turns = turnsPerUnit * runnerDistance + GetMainValue();
				position.y = 4.2f;
				up = Quaternion.Euler(0f, 0f, GetMainValue() + turns * 360f) * Vector3.up;
				break;
			}
			case MoveType.VERT_SHIFT_STATIC:
			{
				// PingPong sweeps t from 0 to 1 and back every 2 seconds. The variation shifts
				// where in that sweep each beam starts.
				float t = Mathf.PingPong(GetElapsedTime() * 1f + m_variation, 1f);
				position.y = num;
				position.x = GetMainValue() + Mathf.Lerp(DynamicPlatform.minX, DynamicPlatform.maxX, t);
				// Turns the beam sideways so it stands upright while it sweeps across the lanes.
				up = Vector3.right;
				break;
			}
			}
			owner.SetPosition(position, direction, up);
			// Deletes the beam once it is 10 or more units behind the runner.
			if (mainCharacter.GetPosition().z - 10f >= owner.GetPosition().z)
			{
				owner.DeleteMe();
			}
		}

		public void SetMoveType(MoveType t, float pos, float variation)
		{
			m_variation = variation;
			m_moveType = t;
			SetMainValue(pos);
		}

		public void OnTriggerEnter(Collider other)
		{
			InGameObject componentInParent = other.GetComponentInParent<InGameObject>();
			if ((UnityEngine.Object)componentInParent != (UnityEngine.Object)null)
			{
				TomRunnerController tomRunnerController = componentInParent as TomRunnerController;
				if ((UnityEngine.Object)tomRunnerController != (UnityEngine.Object)null && tomRunnerController.GetAvoidBulletGroupId() != target.GetGroupId())
				{
					tomRunnerController.SetAvoidBulletGroupId(target.GetGroupId());
					tomRunnerController.GetDamagedBy(GetOwner());
				}
			}
		}
	}

	/// <summary>
	/// Launch layout. Each beam i uses posX[i] as its main value (an angle offset or an X offset)
	/// and starts posZ[i] units back. The speed is added to the runner's speed.
	/// </summary>
	private struct Pattern
	{
		public MyAI.MoveType type;

		public float[] posX;

		public float[] posZ;

		public float speed;

		public Pattern(MyAI.MoveType t, float[] x, float[] z, float s)
		{
			type = t;
			posX = x;
			posZ = z;
			speed = s;
		}
	}

	private int groupId;

	private static Pattern[] patterns;

	/// <summary>
	/// Candidate variations for VERT_SHIFT_STATIC. Random.Range with an int upper bound excludes
	/// it, so SetPattern picks only index 0 or 1.
	/// </summary>
	private float[] thirdVariation = new float[3]
	{
		0f,
		1f,
		0.5f
	};

	static ATDarkBeam()
	{
		// Entries 0 to 5 are rotating trios at staggered angles. Entry 6 holds five sliding beams
		// with their X offsets taken from getInstallvalue.
		Pattern[] array = new Pattern[7];
		array[0] = new Pattern(
			MyAI.MoveType.ROTATION_STATIC,
			new float[]{-20f, 0f, 20f},
			new float[]{0f, 1f, 2f},
			10f
		);
		array[1] = new Pattern(
			MyAI.MoveType.ROTATION_STATIC,
			new float[]{10f, 30f, 50f},
			new float[]{0f, 1f, 2f},
			10f
		);
		array[2] = new Pattern(
			MyAI.MoveType.ROTATION_STATIC,
			new float[]{40f, 60f, 80f},
			new float[]{0f, 1f, 2f},
			10f
		);
		array[3] = new Pattern(
			MyAI.MoveType.ROTATION_STATIC,
			new float[]{70f, 90f, 110f},
			new float[]{0f, 1f, 2f},
			10f
		);
		array[4] = new Pattern(
			MyAI.MoveType.ROTATION_STATIC,
			new float[]{100f, 120f, 130f},
			new float[]{0f, 1f, 2f},
			10f
		);
		array[5] = new Pattern(
			MyAI.MoveType.ROTATION_STATIC,
			new float[]{130f, 150f, 170f},
			new float[]{0f, 1f, 2f},
			10f
		);
		array[6] = new Pattern(
			MyAI.MoveType.VERT_SHIFT_STATIC,
			new float[]{getInstallvalue(-2), getInstallvalue(-4), getInstallvalue(), getInstallvalue(4), getInstallvalue(2)},
			new float[5],
			30f
		);
		patterns = array;
	}

	/// <summary>
	/// With the default gap of 0, a nonzero divisor gives widthPerLine divided by it. So -2 is half
	/// a lane to the left and 4 is a quarter lane to the right, and no divisor gives the gap in
	/// whole lanes.
	/// </summary>
	private static float getInstallvalue(int devidevalue = 0, int gap = 0)
	{
		if (devidevalue == 0)
		{
			return DynamicPlatform.widthPerLine * (float)gap;
		}
		float num = DynamicPlatform.widthPerLine / (float)devidevalue;
		return num + DynamicPlatform.widthPerLine * (float)gap;
	}

	public void SetPattern(string name, MyAI.MoveType type, int groupid)
	{
		groupId = groupid;
		TomRunnerController main = ((ATBattleManager)BattleManager.Instance).GetMain();
		float num = main.GetSpeedAt(main.GetPosition().z);
		Vector3 position = GetPosition();
		Vector3 b = Vector3.forward;
		// Defaults to the last (sliding) pattern, which is kept for VERT_SHIFT_STATIC and for any
		// other type.
		Pattern pattern = patterns[patterns.Length - 1];
		float variation = 0f;
		int itemid = name.Contains("Dark") ? 700024 : 700026;
		string prefabName = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemid).PrefabName;
		switch (type)
		{
		case MyAI.MoveType.ROTATION_STATIC:
		{
			// The exclusive upper bound limits the choice to indices 0 to 5, which are only the
			// rotating patterns.
			pattern = patterns[UnityEngine.Random.Range(0, patterns.Length - 1)];
			float configData = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ChaseStartPosition");
			float startAngleDegrees = configData * 57.2957764f;
			variation = configData;
			break;
		}
		case MyAI.MoveType.VERT_SHIFT_STATIC:
			variation = thirdVariation[UnityEngine.Random.Range(0, thirdVariation.Length - 1)];
			break;
		}
		// Beams start centred in X. Their lateral placement comes from MyAI through posX.
		position.x = 0;
		for (int i = 0; i < pattern.posX.Length; i++)
		{
			// Each beam starts one unit up and posZ[i] units behind the spawner. It moves forward
			// at the runner's current speed plus the pattern speed.
			ATDarkBeamBullet aTDarkBeamBullet = (ATDarkBeamBullet)LaunchDarkBeam(prefabName, position + Vector3.up - Vector3.forward * (pattern.posZ[i]), b * (num + pattern.speed), groupId);
			aTDarkBeamBullet.Delete(10f);
			aTDarkBeamBullet.SetMoveType(pattern.type, pattern.posX[i], variation);
		}
	}

	protected InGameObject LaunchDarkBeam(string name, Vector3 startingPos, Vector3 movingVector, int groupid = -1)
	{
		// Spawns through the battle manager on this object's team and copies its attack. Only
		// ATDarkBeamBullet results receive the group id.
		InGameObject inGameObject = BattleManager.Instance.New(name, GetTeam(), BattleManager.Instance.GetParameter(name, 1));
		inGameObject.SetAttackAndDefense(GetAttack());
		inGameObject.SetPosition(startingPos, movingVector);
		ATDarkBeamBullet aTDarkBeamBullet = inGameObject as ATDarkBeamBullet;
		if ((UnityEngine.Object)aTDarkBeamBullet != (UnityEngine.Object)null)
		{
			aTDarkBeamBullet.SetGroupId(groupid);
		}
		return inGameObject;
	}
}
