/*
 * Plays animations on a GameAnimation controller to match a CharacterPawn's actions: most movement
 * and combat overrides run the base behaviour, then start the matching animation, and the Is*
 * queries read the controller's current animation instead of separate flags. Start registers
 * animation-complete callbacks, so attack end, base landing logic and the jump after a crouch each
 * wait for their animation to finish. Update mirrors the transform by horizontal velocity. While
 * invincible, it pulses a tint through one shared MaterialPropertyBlock, whose timing
 * SetInvincibility starts and whose color it resets.
 */
using UnityEngine;

/// <summary>
/// Pawn being controled by the player
/// </summary>
public class AnimatedCharacterPawn : CharacterPawn
{
	/// <summary>
	/// The Is* overrides compare this controller's CurrentAnim, so any other animation playing,
	/// such as Hurt, makes all of them report false.
	/// </summary>
	[HeaderAttribute("Animation")]
	[SerializeField]
	private GameAnimation animationController;

	[SerializeField]
	private Skinner skinner;

	/// <summary>
	/// Picks which sign of horizontal velocity mirrors the transform in Update.
	/// </summary>
	[SerializeField]
	private bool facingRightOnStart = false;

	/// <summary>
	/// Passed as the first argument to MathUtilities.SineWave when pulsing the invincibility tint.
	/// </summary>
	[SerializeField]
	private float flickerSpeed = 0.5f;

	[SerializeField]
	private bool flipWhenChangingDirection = true;

	private MeshRenderer animationMesh;

	/// <summary>
	/// Reused every frame: Update and SetInvincibility both write the tint into this one block and
	/// reassign it to animationMesh.
	/// </summary>
	private MaterialPropertyBlock damagedMaterialProperties;

	private int tintPropertyID;

	private const string PROPERTY_NAME = "_Black";
	/// <summary>
	/// Set when invincibility turns on; Update measures the flicker phase from it.
	/// </summary>
	private float timeAtInvincibility;

	public Skinner Skinner
	{
		get
		{
			return skinner;
		}
	}

	private void Start()
	{
		// Attack completion ends the attack, Land completion runs the base landing logic that the
		// Land override defers, and Crouch completion performs the jump that PrepareForJump
		// started.
		animationController.AddOnAnimationCompleteCallback(eAnimations.Attack, EndAttack);
		animationController.AddOnAnimationCompleteCallback(eAnimations.Land, base.Land);
		animationController.AddOnAnimationCompleteCallback(eAnimations.Crouch, () => Jump());

		// Grab the mesh render after the controller is initialized.
		this.animationMesh = animationController.AnimationMeshRenderer; 

		// Used for the damage effect; dynamically change the color of the sprite.
		this.tintPropertyID = Shader.PropertyToID(PROPERTY_NAME);
		this.damagedMaterialProperties = new MaterialPropertyBlock();
		this.animationMesh.SetPropertyBlock(damagedMaterialProperties);
	}
	
	protected override void Update()
	{
		base.Update();

		// Dead pawns keep their last facing. Zero horizontal velocity takes the else branch either
		// way, so a stopped pawn returns to scale 1; with facingRightOnStart true, velocity.x of
		// -2 gives scale x -1 and 0 gives 1.
		if(flipWhenChangingDirection && !IsDead)
		{
			if(facingRightOnStart)
			{
				if(this.Velocity.x < 0.0f)
				{
					this.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				}
				else
				{
					this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
			}
			else
			{
				if(this.Velocity.x > 0.0f)
				{
					this.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				}
				else
				{
					this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
			}
		}


		if(Invincible)
		{
			// Example: invincibility began at 10.0 s and it is now 10.25 s, so the wave is sampled
			// at 0.25.
			float timeSinceDamage = Time.time - timeAtInvincibility;
			float waveValue = MathUtilities.SineWave(flickerSpeed, timeSinceDamage);
			this.damagedMaterialProperties.SetColor(this.tintPropertyID, Color.white * waveValue);
			this.animationMesh.SetPropertyBlock(this.damagedMaterialProperties);
		}
	}
	
	public override bool ApplyDamage(DamageData damageData, bool ignoreDamageScale = false)
	{
		// Hurt plays only if the hit would be accepted and damage isn't scaled to zero;
		// base.ApplyDamage runs either way and its result is returned.
		if(CanGetDamaged(damageData.Damage, damageData.Direction, damageData.ID))
		{
			if(DamageReceivingScale > 0.0f)
			{
				PlayAnimation(eAnimations.Hurt);
			}
		}

		return base.ApplyDamage(damageData, ignoreDamageScale);
	}

	protected override void Kill()
	{
		// Die starts before base.Kill runs.
		PlayAnimation(eAnimations.Die);
	
		base.Kill();
	}

	public void OnAnimationEndCallback(eAnimations animation, SpineEventDelegate callback)
	{
		this.animationController.AddOnAnimationCompleteCallback(animation, callback);
	}

	public bool PlayAnimation(eAnimations animation, float timeScale = 1.0f)
	{
		return animationController.PlayAnimation(animation, timeScale);
	}

	public void AddSkin(eSkinnerSkinType skin)
	{
		skinner.AddSkin(skin);
	}

	public void RemoveSkin(eSkinnerSkinType skin)
	{
		skinner.RemoveSkin(skin);
	}
	public void ApplySkin()
	{
		skinner.ApplySkin();
	}

	public override void PrepareForJump()
	{
		// If the crouch can't play, the jump happens at once; otherwise the Crouch-complete
		// callback from Start calls Jump when the crouch ends.
		if(!PlayAnimation(eAnimations.Crouch))
		{
			Jump();
		}
	}

	public override void Reset()
	{
		// Animations are stopped before the base reset runs.
		this.animationController.StopAllAnimations();

		base.Reset();
	}

	public override void Jump()
	{
		base.Jump();
		
		PlayAnimation(eAnimations.Jump);
	}

	public override void Jump(float jumpHeight)
	{
		base.Jump(jumpHeight);
		
		PlayAnimation(eAnimations.Jump);
	}

	public override void StartSlide(float slideHeight)
	{
		base.StartSlide(slideHeight);
		PlayAnimation(eAnimations.Slide);
	}

	public override void EndSlide()
	{
		base.EndSlide();
		PlayAnimation(eAnimations.Slide2Run);
	}

	public override void BeginAttack()
	{
		base.BeginAttack();
		PlayAnimation(eAnimations.Attack);
	}

	public override void Run()
	{
		base.Run();
		PlayAnimation(eAnimations.Run);
	}

	public override void Fall()
	{
		base.Fall();

		PlayAnimation(eAnimations.Fall);
	}

	public override void Land ()
	{
		// base.Land is not called here; the Land-complete callback from Start runs it, so landing
		// logic waits for this animation to end.
		PlayAnimation(eAnimations.Land);
		
		soundEffects.Play(eSoundTypes.Land);
	}

	public override void Idle()
	{
		base.Idle();
		PlayAnimation(eAnimations.Idle);
	}

	/// <summary>
	/// Reports true only while Idle is the current animation.
	/// </summary>
	public override bool IsIdling()
	{
		return this.animationController.CurrentAnim == eAnimations.Idle;
	}

	public override bool IsRunning()
	{
		return this.animationController.CurrentAnim == eAnimations.Run;
	}

	public override bool IsJumping()
	{
		return this.animationController.CurrentAnim == eAnimations.Jump;
	}
	
	public override bool IsFalling()
	{
		return this.animationController.CurrentAnim == eAnimations.Fall;
	}

	public override bool IsLanding()
	{
		return this.animationController.CurrentAnim == eAnimations.Land;
	}

	public override bool IsCrouching()
	{
		return this.animationController.CurrentAnim == eAnimations.Crouch;
	}

	public override void SetInvincibility(bool state)
	{
		base.SetInvincibility(state);
		// Leaving invincibility writes black back into the block; entering it records the start
		// time that Update's flicker measures from.
		if(!state)
		{
			// Restore material color upon exiting invincibility. 
			this.damagedMaterialProperties.SetColor(this.tintPropertyID, Color.black);
			this.animationMesh.SetPropertyBlock(this.damagedMaterialProperties);
		}
		else
		{
			this.timeAtInvincibility = Time.time;
		}
	}

	public override void BeginQuickFall()
	{
		base.BeginQuickFall();

		// If we are moving downwards, play the dive animation
		if(Velocity.y < 0.0f)
		{
			PlayAnimation(eAnimations.Dive);
		}
		// Else just fall.
		else
		{
			PlayAnimation(eAnimations.Fall);
		}
	}
}
