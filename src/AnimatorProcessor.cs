/*
 * Turns mouse taps and drags on a character's body parts into reaction animations, keeps a timed
 * look-at weight for the neck bone, and feeds root motion back to the parent character. Init must
 * run first, because it finds the bones, the parent InGameObject and the Animator. It also stores
 * the instance in a static field, which the static methods then act on. Update reads the mouse
 * each frame and sets interactionEndTime, which IsDoingInteraction reports. LookAt and Cancel set
 * a time window that LateUpdate turns into a 0–1 weight.
 */
using UnityEngine;
using RennoTro;
using Tangent.Game;
public class AnimatorProcessor : MonoBehaviour
{
	/// <summary>
	/// Bone transforms looked up by name in Init. Head and neck are null-checked where they are
	/// used.
	/// </summary>
	Transform neck, belly, head, lfoot, rfoot;
	InGameObject m_character;
	Animator animator;

	/// <summary>
	/// Holds the last instance whose Init ran. The static queries and SetInteractionEnable act only
	/// on this one.
	/// </summary>
	private static AnimatorProcessor Instance;
	/// <summary>
	/// Shared by all instances. When false, Update ignores the mouse, but the head-hit counter
	/// still times out.
	/// </summary>
	private static bool interactionEnabled = true;
	/// <summary>
	/// Time of the last head tap. The tap count is zeroed once more than 2 seconds pass after it.
	/// </summary>
	private float headhitTime;
	private float headhitCount;
	
	/// <summary>
	/// Must be called before the first Update, because Update reads m_character and the foot and
	/// belly bones without checks.
	/// </summary>
	public void Init()
	{
		Instance = this;
		m_character = base.gameObject.GetComponentInParent<InGameObject>();
		neck = Radical.FindChildIncludingDeactivated(transform, "Bip001 Head");
		belly = Radical.FindChildIncludingDeactivated(transform, "Bip001 Spine1");
		head = Radical.FindChildIncludingDeactivated(transform, "Bip001 HeadNub");
		lfoot = Radical.FindChildIncludingDeactivated(transform, "Bip001 L Foot");
		rfoot = Radical.FindChildIncludingDeactivated(transform, "Bip001 R Foot");
		animator = GetComponent<Animator>();
	}

	/// <summary>
	/// Disabling cancels any look-at and clears the drag and head-hit state on the stored instance.
	/// Enabling only sets the flag.
	/// </summary>
	public static void SetInteractionEnable(bool on)
	{
		interactionEnabled = on;
		if (on)
		{
		}
		else if (Instance != null)
		{
			Instance.Cancel();
			Instance.dragging = false;
			Instance.headhitTime = 0f;
			Instance.headhitCount = 0f;
		}
	}

	void PlayAnimation(string name, float transitionDuration)
	{
		m_character.PlayAnimation(name);
	}

	/// <summary>
	/// Update suppresses every tap and purr reaction while this is true.
	/// </summary>
	public static bool IsDoingUnstoppableAnimation()
	{
		if (Instance != null)
		{
			const string animKnockDown = "knockdown";
			// 넉다운 애니메이션때문에 사용하지 않도록 한다.
			return Instance.m_character.IsAnimating(animKnockDown, 0);
		}
		return false;
	}
	
	/// <summary>
	/// Each reaction pushes interactionEndTime 1 second ahead, or 5 seconds for knockdown. This
	/// stays true until then.
	/// </summary>
	public static bool IsDoingInteraction()
	{
		if (Instance != null)
		{
			return Instance.interactionEndTime > Time.time;
		}
		return false;
	}
	
	/// <summary>
	/// dragging turns on once the held pointer moves more than Screen.dpi * 0.1 pixels from the
	/// press point. For example, at 320 dpi that is 32 pixels.
	/// </summary>
	float draggingStartTime;
	bool dragging;
	Vector3 clickedPos;
	bool purring;
	float interactionEndTime;
	void Update ()
	{
		if(Time.time - headhitTime > 2f)
		{
			headhitTime = 0;
			headhitCount = 0;
		}

		if(interactionEnabled)
		{
			if(Input.GetMouseButtonDown(0))
			{
				clickedPos = Input.mousePosition;
			}

			if(Input.GetMouseButton (0))
			{
				if(!dragging && Vector3.Distance (clickedPos, Input.mousePosition) > Screen.dpi * 0.1f)
				{
					draggingStartTime = Time.time;
					dragging = true;
				}
			}
			else if(!Input.GetMouseButtonUp(0))
			{
				// This runs only when the button is neither held nor just released. So on the
				// release frame dragging keeps its value for the tap test below, and it is cleared
				// one frame later.
				dragging = false;
			}
			
			if(!IsDoingUnstoppableAnimation())
			{
				// A tap is a release that never became a drag. Parts are tested in order head,
				// left foot, right foot, belly, and only the first match plays.
				if(Input.GetMouseButtonUp(0) && !dragging)
				{
					float transitionDuration = 0.1f;
					
					if(head != null && Util.CheckMouseOn(head.position, 0.3f))
					{
						headhitCount++;
						headhitTime = Time.time;
						
						// Taps 1 to 5, each within 2 seconds of the previous one, play headhit.
						// Tap 6 makes the count 6 and plays knockdown, which blocks reactions
						// while it is animating.
						if(headhitCount > 5)
						{
							PlayAnimation("knockdown", transitionDuration);
							interactionEndTime = Time.time + 5;
						}
						else
						{
							PlayAnimation("headhit", transitionDuration);
							interactionEndTime = Time.time + 1;
						}
					}
					else if(Util.CheckMouseOn(lfoot.position, 0.3f))
					{
						PlayAnimation("leghit", transitionDuration);
						interactionEndTime = Time.time + 1;
					}
					else if(Util.CheckMouseOn(rfoot.position, 0.3f))
					{
						PlayAnimation("leghit", transitionDuration);
						interactionEndTime = Time.time + 1;
					}
					else if(Util.CheckMouseOn(belly.position, 0.3f))
					{
						PlayAnimation("shyness", transitionDuration);
						interactionEndTime = Time.time + 1;
					}
				}
				
				// Purr starts after a drag has lasted over 0.5 seconds near the belly. The purring
				// flag keeps it from restarting every frame.
				if(dragging && Time.time - draggingStartTime > 0.5f)
				{
					if(Util.CheckMouseOn(belly.position, 0.5f) && !purring)
					{
						purring = true;
						PlayAnimation("purr", 0.2f);
						interactionEndTime = Time.time + 1;
					}
				}
				else
				{
					// Moving off the belly mid-drag keeps the purr. Only ending the drag returns
					// to idle1.
					if(purring)
					{
						purring = false;
						PlayAnimation("idle1", 0.2f);
					}
				}
			}
		}
	}

	Vector3 curLookAtPosition;
	Vector3 targetLookAtPosition;
	float lookAtEndTime, lookAtStartTime;
	/// <summary>
	/// weight is the 0–1 envelope LateUpdate derives from lookAtStartTime, lookAtEndTime and
	/// blendDuration.
	/// </summary>
	float weight;
	Quaternion prevRot;
	readonly float blendDuration = 0.5f;
	/// <summary>
	/// If no envelope is active (weight 0), the current point snaps to the target and the ramp
	/// restarts. Otherwise the ramp continues, and only the target and end time change.
	/// </summary>
	public void LookAt(Vector3 p, float duration)
	{
		targetLookAtPosition = p;
		bool isProcessing = weight > 0;
		if(!isProcessing)
		{
			curLookAtPosition = targetLookAtPosition;
			lookAtStartTime = Time.time;
		}
		
		lookAtEndTime = Time.time + duration;
		
		if(neck != null)
			prevRot = neck.rotation;
	}

	/// <summary>
	/// Zeroing both times sends LateUpdate to its last branch, so weight drops to 0.
	/// </summary>
	public void Cancel()
	{
		lookAtStartTime = 0f;
		lookAtEndTime = 0f;
	}

	private void OnAnimatorIK(int layerIndex)
	{
	}

	void LateUpdate()
	{
		if(neck != null)
		{
			if(Time.time < lookAtStartTime + blendDuration) // 다가오는 중
			{
				// Mathf.Lerp clamps t to 0..1. With duration 3 from time 0, weight rises over
				// 0–0.5 s, holds 1 until 2.5 s, falls until 3 s, then stays 0.
				weight = Mathf.Lerp(0, 1, (Time.time - lookAtStartTime) / blendDuration);
			}
			else if(Time.time < lookAtEndTime) // 다 다가온 상태
			{
				weight = Mathf.Lerp(0, 1, (lookAtEndTime - Time.time) / blendDuration);
				prevRot = neck.rotation;
			}
			else // 떠나는 중
			{
				// envelope의 마지막 부분에 가서는 끊어버리기로 함.
				weight = 0;
			}
			
			// The look point moves toward the target at 8 units per second rather than jumping.
			curLookAtPosition = Vector3.MoveTowards(curLookAtPosition, targetLookAtPosition, Time.deltaTime * 8.0f);
		}
	}

	/// <summary>
	/// Because this callback exists, Unity does not apply root motion itself. The delta goes to the
	/// character's local space, local z is tripled, and any frame with forward (positive) z is
	/// dropped. For example, z of -0.01 becomes -0.03 and is added to GetPosition().
	/// </summary>
	void OnAnimatorMove() {
		if(animator && animator.deltaPosition != Vector3.zero)
		{
			Vector3 position = animator.deltaPosition;	
			position = m_character.transform.InverseTransformVector(position);
			const float multiflier = 3f;
			position.z *= 1f * multiflier;
			if(position.z > 0) return;
			
			m_character.SetPosition(m_character.GetPosition() + position, Vector3.forward, Vector3.up);
		}
	}

	/// <summary>
	/// Animation events reach components on the Animator's GameObject, so these forward them to the
	/// character.
	/// </summary>
	public void Anim_AttackCallback(int index)
	{
		m_character.Anim_AttackCallback(index);
	}

	public void Anim_FootstepCallback(int index)
	{
		m_character.Anim_FootstepCallback(index);
	}
	
	
	
	public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart,
	                        Vector3 positionXYZWeight, float rotationWeight, float startNormalizedTime, 
	                        float targetNormalizedTime)
	{
		if (animator)
		{
			animator.MatchTarget(matchPosition, matchRotation, targetBodyPart, new MatchTargetWeightMask(positionXYZWeight,
			                                                                                             rotationWeight), startNormalizedTime, targetNormalizedTime);
		}
	}
	
	public void MatchTargetMove(Vector3 pos)
	{
		// Matches the root position on all three axes with zero rotation weight, over normalized
		// time 0 to 1 of the current state.
		MatchTarget(pos, Quaternion.identity, AvatarTarget.Root, Vector3.one, 0f, 0f, 1f);
	}
}
