/*
 * Drives a camera rig made of a base transform and a child camera. Each LateUpdate builds a target
 * pose for the base: it either follows the tracked object's sideways and vertical position in the
 * in-game frame, or copies an override transform. It then reads the smoothed pose back from
 * interpolators. SetView, SetMode and SetCustomView set the child camera's local pose and the look
 * offset, and they restart both interpolators so blends start from the current pose. Nested Action
 * classes, registered in SetupActionsOnce, animate field of view and the blur, twirl and bloom
 * effects.
 */
using UnityEngine;

using Tangent.Game;
using UnityStandardAssets.ImageEffects;

public class TomInGameCamera : Actor
{
	/// <summary>
	/// Assigned in Awake, so when several of these exist it points to the last one awakened.
	/// </summary>
	public static TomInGameCamera Instance;

	public Transform m_cameraBase;
	public Camera m_camera;
	/// <summary>
	/// In battle, cameraX follows only 20% of the character's x: at x = 2 the camera moves 0.4,
	/// against 1.6 with the 0.8 factor used outside battle.
	/// </summary>
	public static readonly float m_battleCameraFollowingFactor = 0.2f;

	private void Awake()
	{
		Instance = this;
		m_camera = GetComponentInChildren<Camera>();
	}

	/// <summary>
	/// Puts LateUpdate in its override branch. The view interpolator restarts with start and target
	/// both at the current base pose and keeps the current look offset. LateUpdate then moves the
	/// target to the override every frame, so the base blends across over transitionDuration.
	/// </summary>
	public void SetCameraTransformOverride(Transform target, bool useForward, float transitionDuration, bool cutscene = false)
	{
		m_useFollowingTransformForward = useForward;
		m_followingTransformTarget = target;
		m_useFollowingTransformCutScene = cutscene;
		m_viewInterpolator.Set(transitionDuration, m_cameraBase.position, m_cameraBase.rotation, m_currentCameraTargetOffset);
	}

	/// <summary>
	/// Clearing the override target sends LateUpdate back to following m_target, and the mode's
	/// default view blends in.
	/// </summary>
	public void RestoreCameraTransformOverride(float transitionDuration = 0.5f)
	{
		m_followingTransformTarget = null;
		SetDefaultView(transitionDuration);
	}

	public void SetDefaultView(float t)
	{
		SetView(m_currentModeDefaultView, t);
	}

	FOVInterpolator m_fovInterpolator = new FOVInterpolator();
	BlurInterpolator m_blurInterpolator = new BlurInterpolator();
	BloomInterpolator m_bloomInterpolator = new BloomInterpolator();
	TwirlInterpolator m_twirl = new TwirlInterpolator();

	/// <summary>
	/// Returns early with no target or while paused, so the base and child camera stay where they
	/// are.
	/// </summary>
	public void LateUpdate()
	{
		if (m_target == null)
		{
			return;
		}

		if (TimeManager.IsPaused())
		{
			return;
		}

		// This is the offset given to the last Set, not a blended one, so the look point moves to
		// a new view's offset at once while the position still blends.
		m_currentCameraTargetOffset = m_viewInterpolator.GetTargetOffset();

		Vector3 camPos;
		Vector3 camViewpoint;
		Quaternion camRot;
		Quaternion viewRot;

		TomInGameManager irgm = (TomInGameManager)InGameManager.Instance;

		if (m_followingTransformTarget == null)
		{
			float f = Time.deltaTime;
			Vector3 charPos = m_target.GetPosition();
			float charPosX = charPos.x;

			if (m_battleMode)
			{
				cameraX = charPosX * m_battleCameraFollowingFactor;
			}
			else
			{
				cameraX = charPosX * 0.8f;
			}

			// Defaults to the current height, so unless a branch below picks a new height,
			// MoveTowards leaves cameraY unchanged. One such case is going down while the camera
			// is already below the character.
			float currentCharY = cameraY;
			float cameraSpeed = 5f;

			TomRunnerController m_tom = m_target as TomRunnerController;

			Vector3 runnerForward = irgm.GetInGameForward();

			// Chooses the height to chase and the chase speed. Pogo, jetpack and jumps without
			// shoes track the character's lowered height (y minus sphereRadius) at speed 100.
			// Grounded tracks y at 10, and a shoe jump tracks y at the default 5.
			if (m_tom)
			{
				if (m_tom.IsPogo())
				{
					cameraSpeed = 100f;
					currentCharY = charPos.y - TomRunnerController.sphereRadius;
					m_tom.CheckBlurState();
				}
				// 점프를 한 경우.
				else if (!m_tom.isGoingDown)
				{
					TomRunnerController.JUMPTYPE curJumpType = m_tom.GetJumpType();

					if (m_tom.isGrounded)
					{
						cameraSpeed = 10f;
						currentCharY = charPos.y;
					}
					// 날고 있을 때.
					else if (m_tom.m_movingType == TomRunnerController.MOVING_TYPE.JETPACK)
					{
						cameraSpeed = 100f;
						currentCharY = charPos.y - TomRunnerController.sphereRadius;
					}
					// 공중에 있을 때.
					else
					{
						// 신발을 신고 점프한 경우.
						if (curJumpType == TomRunnerController.JUMPTYPE.SHOES)
						{
							currentCharY = charPos.y;
						}
						else
						{
							cameraSpeed = 100f;
							currentCharY = charPos.y - TomRunnerController.sphereRadius;
						}
					}
				}
				// 가고 있는 경우.
				else
				{
					if (cameraY > charPos.y)
					{
						cameraSpeed = 100f;
						currentCharY = charPos.y;
					}
				}

				// The step is capped at deltaTime * speed * speedRatio. At 60 fps with speed 10
				// and ratio 1, the height moves at most about 0.167 per frame.
				cameraY = Mathf.MoveTowards(cameraY, currentCharY, f * cameraSpeed * m_tom.speedRatio);

				// Looks up the platform object one unit ahead of the character along z; its object
				// names decide whether a fence is present.
				PlatformBuilder.PlatformObject pfObj = DynamicPlatform.Instance.GetPlatformObject(charPos.z + 1f);

				PlatformNode pfNode = m_tom.GetPlatform();

				if (pfNode != null)
				{
					bool istunnelMini = pfNode.GetPlatformName().Equals("tunnel_mini");

					bool flyState = m_tom.m_movingType == TomRunnerController.MOVING_TYPE.JETPACK || m_tom.IsPogo();

					// True when any non-null name in m_objectsName contains "Fence". A null
					// platform object or a null name array counts as no fence.
					bool existFence = pfObj != null && pfObj.m_objectsName != null ? System.Array.Find(pfObj.m_objectsName, delegate (string objectName) { return objectName != null && (objectName.Contains("Fence")); }) != null : false;

					// Fence views apply only on the ground and not while flying by jetpack or
					// pogo; the tunnel_mini platform applies in any state.
					bool fencePlatform = !flyState && m_tom.isOnTheGround && existFence;

					int lastView = viewType;
					bool tunnelView = false;

					// Below the shoe jump height, x above 0.5 picks view 3, x below -0.5 picks
					// view 1 and anything between picks view 2.
					if (fencePlatform || istunnelMini)
					{
						if (charPos.y < TomInGameManager.ingameSetting.shoesJumpHeight)
						{
							if (charPosX > 0.5f)
							{
								viewType = 3;
							}
							else if (charPosX < -0.5f)
							{
								viewType = 1;
							}
							else
							{
								viewType = 2;
							}

							tunnelViewTimer = 0.1f;
							tunnelView = true;
						}
					}

					if (!tunnelView)
					{
						if (tunnelViewTimer > 0)
						{
							tunnelViewTimer -= f;

							if (tunnelViewTimer <= 0)
							{
								viewType = 0;
							}
						}

						viewType = 0;
					}

					// A state name is chosen only on frames where viewType changes; 0 or any
					// unmatched value keeps "CameraRun".
					if (lastView != viewType)
					{
						string viewAnimationStateName = "CameraRun";

						switch (viewType)
						{
							case 1:
								viewAnimationStateName = "LeftTunnelView";
								break;
							case 2:
								viewAnimationStateName = "TunnelView";
								break;
							case 3:
								viewAnimationStateName = "RightTunnelView";
								break;
							default:
								break;
						}
					}
				}
			}
			else
			{
				// Targets that are not runners get no smoothing: the height copies the character's
				// y each frame.
				cameraY = charPos.y;
			}

			viewRot = irgm.GetInGameRotation();

			Vector3 inGameForward = irgm.GetInGameForward();
			Vector3 inGameUp = irgm.GetInGameUp();
			Vector3 inGameRight = irgm.GetInGameRight();

			// The base sits at the in-game center, moved sideways by cameraX and up by cameraY
			// along the in-game axes. It has no forward term, so its depth is the center's depth.
			Vector3 targetPos = (irgm.GetInGameCenter() + inGameRight * cameraX * 1.0f + cameraY * inGameUp);

			camViewpoint = targetPos;

			Vector3 l = (irgm.GetInGameCenter() + inGameForward * m_currentCameraTargetOffset.z + inGameUp * m_currentCameraTargetOffset.y + inGameRight * m_currentCameraTargetOffset.x);
			// Aims from the base toward the center plus the current look offset, with the in-game
			// up as up. For NORMAL the offset (0, 0, 100) aims 100 units ahead along the in-game
			// forward.
			camRot = Quaternion.LookRotation(l- targetPos, inGameUp);
			m_viewInterpolator.UpdateTarget(camViewpoint, camRot);
		}
		else
		{
			// cutscene인 경우 위치를 해당 시점로 업데이트 해줘야함.
			if (m_useFollowingTransformCutScene)
			{
				Vector3 inGameForward = irgm.GetInGameForward();
				Vector3 inGameUp = irgm.GetInGameUp();
				Vector3 inGameRight = irgm.GetInGameRight();

				// Adds the target's z along world forward rather than the in-game forward. cameraX
				// and cameraY keep the values they had when the follow branch last ran, because
				// this branch does not update them.
				Vector3 cPos = Vector3.forward * m_target.GetPosition().z;

				Vector3 targetPos = (irgm.GetInGameCenter() + cPos
				 + inGameRight * cameraX * 1.0f 
				 + cameraY * inGameUp);

				camViewpoint = targetPos;

				Vector3 l = (irgm.GetInGameCenter() + inGameForward * m_currentCameraTargetOffset.z + inGameUp * m_currentCameraTargetOffset.y + inGameRight * m_currentCameraTargetOffset.x);
				camRot = Quaternion.LookRotation(l - targetPos, inGameUp);
				m_viewInterpolator.UpdateTarget(camViewpoint, camRot);
			}
			else
			{
				// Re-derived every frame from the current transforms: the base's position in the
				// child camera's local frame, and the rotation from the camera's rotation to the
				// base's rotation.
				m_followingTransformTargetInverseOffset = (m_camera.transform.worldToLocalMatrix.MultiplyPoint(m_cameraBase.transform.position));
				m_followingTransformTargetInverseRot = m_cameraBase.transform.rotation * Quaternion.Inverse(m_camera.transform.rotation);

				if (!m_useFollowingTransformForward)
				{
					// Without useForward the z of this offset is mirrored and the override's
					// forward is reversed below, so the view faces back along the override.
					m_followingTransformTargetInverseOffset.z = -m_followingTransformTargetInverseOffset.z;
				}

				Vector3 baseForward = m_followingTransformTargetInverseRot * (m_useFollowingTransformForward ? m_followingTransformTarget.forward : - m_followingTransformTarget.forward);
				Vector3 baseUp      = m_followingTransformTargetInverseRot * m_followingTransformTarget.up;
				
				// The offset is applied in the override's own frame, so the base moves and turns
				// with the override transform.
				camViewpoint = m_followingTransformTarget.transform.position + m_followingTransformTarget.TransformDirection(m_followingTransformTargetInverseOffset);
				viewRot = Quaternion.LookRotation(baseForward, baseUp);
				m_viewInterpolator.UpdateTarget(camViewpoint, viewRot);
			}
		}

		// GetPos and GetRot recompute the blend from normalized time, so they use the target set
		// earlier in this frame rather than a value cached at the Action's last update.
		m_cameraBase.position = m_viewInterpolator.GetPos();
		m_cameraBase.rotation = m_viewInterpolator.GetRot();

		// These come from values cached by the local interpolator's OnUpdate and its completion,
		// unlike the base pose above.
		m_camera.transform.localPosition = m_cameraLocalInterpolator.GetPosition();
		m_camera.transform.localRotation = m_cameraLocalInterpolator.GetRotation();
	}

	/// <summary>
	/// True only after SetMode(BATTLE), which makes TOPDOWN the default view.
	/// </summary>
	bool m_battleMode
	{
		get { return m_currentModeDefaultView == VIEW.TOPDOWN; }
	}

	/// <summary>
	/// Snaps the base to the target with identity rotation and resets the height and tunnel state,
	/// so smoothing starts fresh. SetTarget also clears any override.
	/// </summary>
	public void Init(InGameObject t)
	{
		SetTarget(t);

		if (m_cameraBase != null && m_target != null)
		{
			m_cameraBase.position = m_target.transform.position;
			m_cameraBase.rotation = Quaternion.identity;
		}

		cameraX = 0.0f;
		cameraY = 0.0f;

		tunnelViewTimer = 0;
	}

	public void SetTarget(InGameObject t)
	{
		m_target = t;
		m_followingTransformTarget = null;
	}

	public InGameObject GetTarget()
	{
		return m_target;
	}

	/// <summary>
	/// Each view gives the child camera a local position and rotation plus a look offset. WIDEBACK
	/// and any other unlisted view get a zero position, identity rotation, zero offset and fov 60.
	/// FOV always blends over 0.5 seconds whatever transitionDuration is.
	/// </summary>
	public void SetView(VIEW v, float transitionDuration = 0)
	{
		Quaternion rot = Quaternion.identity;
		Vector3 pos = Vector3.zero;
		Vector3 targetOffset = Vector3.zero;
		float fov = 60f;

		if (v == VIEW.NORMAL)
		{
			targetOffset = Vector3.forward * 100f;
			pos = new Vector3(-0.05f, 5f, -6.5f);
			rot = Quaternion.Euler(new Vector3(16f, 1.3f, 0f));
		}
		else if (v == VIEW.TOPDOWN)
		{
			targetOffset = Vector3.forward * 50f;
			pos = new Vector3(0.03f, 9.56f, -6.8f);
			rot = Quaternion.Euler(new Vector3(35f, 1.26f, 0f));
		}
		else if (v == VIEW.BACK)
		{
			targetOffset = -Vector3.forward * 100f + Vector3.up * 40;

			pos = new Vector3(-0.05f, 6.5f, -4f);
			rot = Quaternion.Euler(new Vector3(40f, 0f, 0f));
		}
		else if (v == VIEW.SLOPE)
		{
			targetOffset = Vector3.forward * 100f;
			pos = new Vector3(-0.05f, 3, -11);
			rot = Quaternion.Euler(new Vector3(0f, 1.3f, 0f));
		}
		else if (v == VIEW.STARTRUNNINGCUTSCENE)
		{
			targetOffset = Vector3.forward * 100f;
			pos = new Vector3(-0.12f, 6f, 0);
			rot = Quaternion.Euler(new Vector3(10f, 1.3f, 0f));
		}
		else if (v == VIEW.WATER)
		{
			targetOffset = Vector3.forward * 100f;
			pos = new Vector3(2.5f, 3.3f, -6);
			rot = Quaternion.Euler(new Vector3(12.5f, -17f, 0f));
			fov = 85f;
		}
		
		Fov(fov, 0.5f);

		curView = v;

		m_viewInterpolator.Set(transitionDuration, m_cameraBase.position, m_cameraBase.rotation, targetOffset);
		m_cameraLocalInterpolator.Set(transitionDuration, pos, rot, Vector3.one);
	}

	public VIEW GetCurrentView()
	{
		return curView;
	}

	/// <summary>
	/// The gap becomes the local z. For example gap -8 gives (-0.12, 2, -8) with rotation (0, 1.3,
	/// 0) and an offset 100 ahead. Unlike SetView, curView and the FOV are left unchanged.
	/// </summary>
	public void SetCustomView(float gap, float transitionDuration = 0.5f)
	{
		SetCustomView(new Vector3(-0.12f, 2f, gap), transitionDuration);
	}

	public void SetCustomView(Vector3 pos, float transitionDuration = 0.5f)
	{
		SetCustomView(pos, new Vector3(0f, 1.3f, 0f), transitionDuration);
	}

	public void SetCustomView(Vector3 pos, Vector3 vrot, float transitionDuration = 0.5f)
	{
		Quaternion rot = Quaternion.identity;
		Vector3 targetOffset = Vector3.zero;

		targetOffset = Vector3.forward * 100f;
		rot = Quaternion.Euler(vrot);

		m_viewInterpolator.Set(transitionDuration, m_cameraBase.position, m_cameraBase.rotation, targetOffset);
		m_cameraLocalInterpolator.Set(transitionDuration, pos, rot, Vector3.one);
	}

	/// <summary>
	/// Modes without a case keep the previous default view. The view is applied with SetView's
	/// default duration of 0.
	/// </summary>
	public void SetMode(ATBattleManager.MODE mode)
	{
		switch (mode)
		{
			case ATBattleManager.MODE.NORMAL:
				m_currentModeDefaultView = VIEW.NORMAL;
				break;
			case ATBattleManager.MODE.BATTLE:
				m_currentModeDefaultView = VIEW.TOPDOWN;
				break;
			case ATBattleManager.MODE.CHASE:
				m_currentModeDefaultView = VIEW.BACK;
				break;
			case ATBattleManager.MODE.RUSH:
				m_currentModeDefaultView = VIEW.SLOPE;
				break;
			case ATBattleManager.MODE.WATERLINE:
				m_currentModeDefaultView = VIEW.WATER;
				break;
		}

		SetView(m_currentModeDefaultView);
	}

	public void Fov(float v, float t)
	{
		m_fovInterpolator.Set(v, t);
	}

	public void Blur(float v, float t)
	{
		m_blurInterpolator.Set(v, t);
	}

	public void SepiaTone(bool on)
	{
		m_sepiaTone.enabled = on;
	}

	public void BlurOut(float v, float t)
	{
		m_blurInterpolator.BlurOut(v, t);
	}

	public void FadeOut(float t)
	{
		m_bloomInterpolator.FadeOut(t);
	}

	public void Twirl(bool clockwise, float t)
	{
		m_twirl.Twirl(clockwise, t);
	}

	/// <summary>
	/// The view and local interpolators are created only here, so SetView and LateUpdate need this
	/// to have run. The four effect interpolators come from field initializers and are only
	/// registered here.
	/// </summary>
	protected override void SetupActionsOnce()
	{
		m_viewInterpolator = (ViewInterpolator)AddToActionPool(new ViewInterpolator());
		m_cameraLocalInterpolator = (TransformInterpolator)AddToActionPool(new TransformInterpolator());
		AddToActionPool(m_fovInterpolator);
		AddToActionPool(m_blurInterpolator);
		AddToActionPool(m_bloomInterpolator);
		AddToActionPool(m_twirl);
	}

	protected override void OnInitialization()
	{
		m_sepiaTone = GetComponentInChildren<SepiaTone>();
	}

	/// <summary>
	/// Takes a pooled object, attaches it at the camera's origin with no local rotation, and hands
	/// it back to the pool after lifetime.
	/// </summary>
	public void AddEffect(string name, float lifetime)
	{
		GameObject effect = Pool.Instantiate(name);
		effect.transform.parent = m_camera.transform;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localRotation = Quaternion.identity;
		Pool.Despawn(effect, lifetime);
	}

	/// <summary>
	/// Sideways and vertical offsets from the in-game center. They persist between frames so
	/// vertical smoothing carries on and cutscene framing can reuse them.
	/// </summary>
	float cameraY = 0;
	float cameraX = 0;

	Vector3 m_currentCameraTargetOffset;

	VIEW curView;
	float tunnelViewTimer;
	int viewType;

	Transform m_followingTransformTarget;
	bool m_useFollowingTransformForward;
	bool m_useFollowingTransformCutScene;

	/// <summary>
	/// Rebuilt every frame in the non-cutscene override branch.
	/// </summary>
	Vector3 m_followingTransformTargetInverseOffset;
	Quaternion m_followingTransformTargetInverseRot;

	VIEW m_currentModeDefaultView;

	InGameObject m_target;

	SepiaTone m_sepiaTone;

	ViewInterpolator m_viewInterpolator;
	TransformInterpolator m_cameraLocalInterpolator;

	/// <summary>
	/// Starts from the camera's field of view at init and writes the blended value back on each
	/// update.
	/// </summary>
	class FOVInterpolator : FloatInterpolator
	{
		TomInGameCamera m_camera;

		protected override void OnInit()
		{
			m_camera = (TomInGameCamera)GetOwner();
			Init(m_camera.m_camera.fieldOfView);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			m_camera.m_camera.fieldOfView = Get();
		}
	}

	/// <summary>
	/// Turns the radial blur on when a run starts and writes the value to both radius axes. The
	/// blur is switched off only when a run ends at exactly 0. BlurOut always runs from v down to
	/// 0.
	/// </summary>
	class BlurInterpolator : FloatInterpolator
	{
		RadialBlur m_blur;

		protected override void OnExecution()
		{
			m_blur.enabled = true;
		}

		protected override void OnInit()
		{		
			m_blur = GetOwner().GetComponentInChildren<RadialBlur>();
			Init(0);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			float v = Get();
			m_blur.BlurRadius.x = v;
			m_blur.BlurRadius.y = v;
		}

		protected override void OnExecutionCompletion(bool canceled)
		{
			base.OnExecutionCompletion(canceled);

			if (Get() == 0)
			{
				m_blur.enabled = false;
			}
		}

		public void BlurOut(float v, float time)
		{
			m_targetValue = 0;
			m_startValue = v;
			SetExecutionTime(time);
			Execute();
		}

	}

	/// <summary>
	/// Maps the value 0 to 1 onto an angle of 0 to 180 degrees and an equal radius, so 0.5 gives 90
	/// degrees and radius 0.5. Clockwise runs 0 to 1; otherwise it runs 1 to 0 and ends disabled.
	/// </summary>
	class TwirlInterpolator : FloatInterpolator
	{
		Twirl m_effect;

		protected override void OnExecution()
		{
			m_effect.enabled = true;
		}

		protected override void OnInit()
		{
			m_effect = GetOwner().GetComponentInChildren<Twirl>();
			Init(0);
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			float v = Get();
			float totalAngle = 180;
			m_effect.angle = v * totalAngle;
			m_effect.radius.y = m_effect.radius.x = v;
		}

		protected override void OnExecutionCompletion(bool canceled)
		{
			base.OnExecutionCompletion(canceled);

			if (Get() == 0)
			{
				m_effect.enabled = false;
			}
		}

		public void Twirl(bool clockwise, float time)
		{
			m_targetValue = clockwise ? 1 : 0;
			m_startValue = clockwise ? 0 : 1;
			SetExecutionTime(time);
			Execute();
		}
	}

	/// <summary>
	/// Fades bloom intensity from 2.5 to 0 and threshold from 0 to 1.5 over t. The effect is
	/// disabled when a run completes or is canceled.
	/// </summary>
	class BloomInterpolator : Action
	{
		float m_targetThreshold;
		float m_targetIntensity;
		float m_startThreshold;
		float m_startIntensity;

		BloomOptimized m_effect;

		public void FadeOut(float t)
		{
			SetExecutionTime(t);
			m_targetThreshold = 1.5f;
			m_targetIntensity = 0.0f;
			m_startThreshold = 0.0f;
			m_startIntensity = 2.5f;
			Execute();

			m_effect.enabled = true;
		}

		protected override void OnExecution()
		{

		}

		protected override void OnInit()
		{
			this.m_effect = GetOwner().GetComponentInChildren<BloomOptimized>();
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			float t = GetNormalizedExecutionTime();
			m_effect.intensity = Mathf.Lerp(m_startIntensity, m_targetIntensity, t);
			m_effect.threshold = Mathf.Lerp(m_startThreshold, m_targetThreshold, t);
		}

		protected override void OnExecutionCompletion(bool canceled)
		{
			base.OnExecutionCompletion(canceled);
			m_effect.enabled = false;
		}
	}

	/// <summary>
	/// Blends the base pose from the pose captured at Set toward a target that LateUpdate may move
	/// every frame. Since the start is fixed, once normalized time reaches 1 the result equals the
	/// live target.
	/// </summary>
	class ViewInterpolator : Action
	{
		Vector3 m_baseStartingPos;
		Vector3 m_baseStartingOffset;
		Quaternion m_baseStartingRot;

		Vector3 m_baseTargetPos;
		Vector3 m_baseTargetOffset;
		Quaternion m_baseTargetRot;

		Vector3 m_baseCurPos;
		Vector3 m_baseCurOffset;
		Quaternion m_baseCurRot;

		public void UpdateTarget(Vector3 pos, Quaternion rot)
		{
			m_baseTargetPos = pos;
			m_baseTargetRot = rot;
		}

		/// <summary>
		/// Start, current and target all become the given pose, so the blend begins with no jump.
		/// The target offset is the one passed in.
		/// </summary>
		public void Set(float duration, Vector3 curBasePos, Quaternion curBaseRot, Vector3 curOffset)
		{
			m_baseCurPos = curBasePos;
			m_baseCurRot = curBaseRot;
			m_baseCurOffset = curOffset;

			m_baseTargetPos = curBasePos;
			m_baseTargetRot = curBaseRot;
			m_baseTargetOffset = curOffset;

			m_baseStartingPos = curBasePos;
			m_baseStartingRot = curBaseRot;
			m_baseStartingOffset = m_baseCurOffset;

			SetExecutionTime(duration);
			Execute();
		}

		protected override void OnExecution()
		{
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			float t = GetNormalizedExecutionTime();

			// While paused the cached values stay the same, though normalized time is still read.
			if (!TimeManager.IsPaused())
			{
				m_baseCurPos = Vector3.Lerp(m_baseStartingPos, m_baseTargetPos, t);
				m_baseCurRot = Quaternion.Lerp(m_baseStartingRot, m_baseTargetRot, t);
				m_baseCurOffset = Vector3.Lerp(m_baseStartingOffset, m_baseTargetOffset, t);
			}
		}

		protected override void OnExecutionCompletion(bool canceled)
		{
			m_baseCurPos = m_baseTargetPos;
			m_baseCurRot = m_baseTargetRot;
			m_baseCurOffset = m_baseTargetOffset;
		}

		public Vector3 GetPos()
		{
			float t = GetNormalizedExecutionTime();
			m_baseCurPos = Vector3.Lerp(m_baseStartingPos, m_baseTargetPos, t);
			return m_baseCurPos;
		}

		public Vector3 GetTargetOffset()
		{
			return m_baseTargetOffset;
		}

		public Quaternion GetRot()
		{
			float t = GetNormalizedExecutionTime();
			m_baseCurRot = Quaternion.Lerp(m_baseStartingRot, m_baseTargetRot, t);
			return m_baseCurRot;
		}
	}

	/// <summary>
	/// Blends the child camera's local pose. Set starts from the current blended pose, so a view
	/// change made mid-transition continues from where the camera is.
	/// </summary>
	class TransformInterpolator : Action
	{
		struct PRS
		{
			public Vector3 m_position;
			public Quaternion m_rot;
			public Vector3 m_scale;
		}

		PRS m_start;
		PRS m_target;
		PRS m_cur;

		protected override void OnInit()
		{
			m_start.m_position = m_cur.m_position = Vector3.zero;
			m_start.m_rot = m_cur.m_rot = Quaternion.identity;
			// Scale starts at zero, while Set always targets Vector3.one.
			m_start.m_scale = m_cur.m_scale = Vector3.zero;
		}

		protected override void OnExecution()
		{
		}

		public void Set(float t, Vector3 p, Quaternion r, Vector3 s)
		{
			m_start = m_cur;
			m_target.m_position = p;
			m_target.m_rot = r;
			m_target.m_scale = s;
			SetExecutionTime(t);
			Execute();
		}

		protected override void OnUpdate()
		{
			float t = GetNormalizedExecutionTime();

			if (!TimeManager.IsPaused())
			{
				m_cur.m_position = Vector3.Lerp(m_start.m_position, m_target.m_position, t);
				m_cur.m_rot = Quaternion.Lerp(m_start.m_rot, m_target.m_rot, t);
				m_cur.m_scale = Vector3.Lerp(m_start.m_scale, m_target.m_scale, t);
			}
		}

		public Vector3 GetPosition()
		{
			return m_cur.m_position;
		}

		public Quaternion GetRotation()
		{
			return m_cur.m_rot;
		}

		public Vector3 GetScale()
		{
			return m_cur.m_scale;
		}

		protected override void OnExecutionCompletion(bool canceled)
		{
			m_cur = m_target;
		}
	}

	/// <summary>
	/// SetView has a branch for every value except WIDEBACK, which falls through to its zero
	/// defaults.
	/// </summary>
	public enum VIEW
	{
		NORMAL,
		TOPDOWN,
		BACK,
		WIDEBACK,
		SLOPE,
		STARTRUNNINGCUTSCENE,
		WATER,
	};
}
