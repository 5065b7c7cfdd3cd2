/*
 * Reshapes the character's capsule collider to match its current move. Events carrying an action
 * state or crouch flag for this character pick a target center and height and switch rigidbody
 * gravity, and each physics step eases the capsule toward that target. Events about other
 * characters are ignored by comparing the identification taken from ThirdPersonCharacter, or the
 * Animator's instance ID for fall events. Crouching bypasses the easing and snaps the capsule, and
 * the center-of-mass option lowers the target center by a fixed amount.
 */
using UnityEngine;
using static Character;

public class CapsuleController : MonoBehaviour
{
	private Identification identification;
	private CapsuleCollider capsule;
	private BoxCollider box;
	private Rigidbody body;

	private int animatorID;

	private Vector3 capsuleJumpPos;
	private Vector3 capsuleDivePos;
	private Vector3 capsuleRunPos;
	private Vector3 capsuleSlidePos;
	private Vector3 capsuleSlideInJumpDownPos;
	private Vector3 capsuleCrouchPos;
	private Vector3 capsuleClimbPos;

	private Vector3 moveVector;

	[Header("Capsule Height")]
	public float normalHeight;
	public float jumpHeight;
	public float diveHeight;
	public float slideHeight;

	private float moveHeight;
	[Header("Capsule PosY")]
	public float capsuleRunPosY;
	public float capsuleJumpPosY;
	public float capsuleDivePosY;
	public float capsuleSlidePosY;
	public float capsuleSlideInJumpDownPosY;
	public float capsuleClimbPosZ;

	private bool crouch;

	[SerializeField]
	private bool CenterOfMass;
	/// <summary>
	/// Raised once from Start with the inspector correction when CenterOfMass is on, so listeners
	/// get the same amount this script uses to lower the capsule center.
	/// </summary>
	public delegate void CorrectEvent(float correction);
	public static event CorrectEvent CorrectForCenterOfMass = delegate { };
	private float CenterOfMassCorection;
	[SerializeField, Range(0, 2)]
	private float CenterOfMassCorectionOrig;
	void Subscribe()
	{
		ThirdPersonCharacter.ActionStateChanged += ChangeMoveVector;
		ThirdPersonCharacter.CrouchingChanged += ChangeCrouching;

		StateEvent.FallChanged += StateEvent_FallChanged;
	}

	void UnSubscribe()
	{
		ThirdPersonCharacter.ActionStateChanged -= ChangeMoveVector;
		ThirdPersonCharacter.CrouchingChanged -= ChangeCrouching;

		StateEvent.FallChanged -= StateEvent_FallChanged;
	}

	void OnEnable()
	{
		Subscribe();
	}

	void OnDisable()
	{
		UnSubscribe();
	}

	private void InitIdentification()
	{
		identification = GetComponent<ThirdPersonCharacter>().identification;
	}

	private void Start()
	{
		InitIdentification();

		if (CenterOfMass)
		{
			CorrectForCenterOfMass(CenterOfMassCorectionOrig);
		}

		capsule = GetComponent<CapsuleCollider>();
		body = GetComponent<Rigidbody>();
		animatorID = GetComponent<Animator>().GetInstanceID();

		capsuleJumpPos = Vector3.up * capsuleJumpPosY;
		capsuleDivePos = Vector3.up * capsuleDivePosY;
		capsuleRunPos = Vector3.up * capsuleRunPosY;
		capsuleSlidePos = Vector3.up * capsuleSlidePosY;
		capsuleSlideInJumpDownPos = Vector3.up * capsuleSlideInJumpDownPosY;
		// The crouch center sits below the origin by one and a half times the slide offset, e.g. a
		// slide offset of 0.4 puts it at y = -0.6.
		capsuleCrouchPos = Vector3.down * capsuleSlidePosY * 1.5f;
		capsuleClimbPos = new Vector3(0, capsuleRunPosY, capsuleClimbPosZ);

		moveVector = capsuleRunPos;
		moveHeight = normalHeight;
	}

	void FixedUpdate()
	{
		IfCenterOfMassCorrectionNeed();
		CapsuleAlign();
	}

	//Проверка нужу ли корректировка центра тяжести
	private void IfCenterOfMassCorrectionNeed()
	{
		CenterOfMassCorection = (!CenterOfMass) ? 0f : CenterOfMassCorectionOrig;
	}

	void CapsuleAlign()
	{
		// While crouched, the shape set by CapsuleCrouch is held, since easing would otherwise
		// pull it back to the move target.
		if (!crouch)
		{
			// Inside FixedUpdate Time.deltaTime is the fixed step, so with 0.02 s each step closes
			// 0.3 of the remaining gap: a center 1.0 away is 0.7 away after one step and about
			// 0.12 after six.
			capsule.center = Vector3.Lerp(capsule.center, moveVector + Vector3.down * CenterOfMassCorection, Time.deltaTime * 15);
			capsule.height = Mathf.Lerp(capsule.height, moveHeight, Time.deltaTime * 15);
		}
	}

	void ChangeMoveVector(Identification ident, int actionState)
	{
		if (ident == identification)
		{
			// Unlisted states fall to default and keep the previous target; state 7 changes only
			// the center, keeping the earlier height and gravity.
			switch (actionState)
			{
				case 0: //Run
					Run();
					break;

				case 1: //Jump
					moveVector = capsuleJumpPos;
					moveHeight = jumpHeight;
					body.useGravity = false;
					break;

				case 2: //Dive
					moveVector = capsuleDivePos;
					moveHeight = diveHeight;
					body.useGravity = false;
					break;

				case 3: //Slide
					moveVector = capsuleSlidePos;
					moveHeight = slideHeight;
					body.useGravity = true;
					break;

				case 4: //Slideinjump
					moveVector = capsuleJumpPos;
					moveHeight = jumpHeight;
					body.useGravity = false;
					break;

				case 5: //Diveinjump
					moveVector = capsuleDivePos;
					moveHeight = diveHeight;
					body.useGravity = false;
					break;
				case 6:
					body.useGravity = false;
					break;
				case 7: //Climbing
					moveVector = capsuleClimbPos;
					break;
				default:
					break;
			}
		}
	}

	void Run()
	{
		moveVector = capsuleRunPos;
		moveHeight = normalHeight;
		body.useGravity = true;
	}

	void CapsuleDown()
	{
		moveVector = capsuleSlidePos;
		moveHeight = slideHeight;
		body.useGravity = true;
	}

	void CapsuleUp()
	{
	}

	void ChangeCrouching(Identification ident, bool crouching)
	{
		if (ident == identification)
		{
			crouch = crouching;
			// The shape is applied at once; on standing up the capsule snaps to the run shape, and
			// from the next step CapsuleAlign eases it toward whatever target the last action
			// state set.
			CapsuleCrouch();
		}
	}

	void CapsuleCrouch()
	{
		if (crouch)
		{
			capsule.center = capsuleCrouchPos;
			capsule.height = normalHeight / 1.8f;
		}
		else
		{
			capsule.center = capsuleRunPos;
			capsule.height = normalHeight;
		}
	}

	void StateEvent_FallChanged(Animator animator, bool fall)
	{
		// Matched by Animator instance ID because this event carries no identification; starting a
		// fall restores the run shape and turns gravity back on.
		if (animator.GetInstanceID() == animatorID)
			if (fall)
			{
				Run();
				Debug.Log("CapsuleController -> StateEvent_FallChanged");
			}
	}
}
