using UnityEngine;
using System.Collections.Generic;
using System;

// Type used for damage
public class DamageData
{
    public int ID { get; set; }
    public float Damage { get; set; }
    public Vector2 Direction { get; set; }
    public Vector2 Velocity { get; set; }
    public eDamageType DamageType { get; set; }
};

/// <summary>
/// This pawn represents an animated character pawn.
/// </summary>
public class CharacterPawn : Pawn, IDamageable, IDestructible
{
    private const string IgnoreGroundLayer = "IgnoreGround";
    private const int PunchComboNumber = 3;
    private const int UppercutPunchID = 2;

    #region Exposed Attributes
    /// <summary>The health value of this object. Every damage will decreas this value until 0 or less is reached. After this the object gets destroyed.</summary>
    [Header("Gameplay")]
    [SerializeField]
    private float health = 100.0f;
    [Header("Analytics")]
    [SerializeField]
    private string analyticsName;

    /// <summary>The attack sequencer of this pawn.</summary>
    [SerializeField]
    private AttackSequencer attackSequencer;

    /// <summary>The offset of the attack point related to the central transform in 2d space.</summary>
    [SerializeField]
    private Vector2 attackOffset = Vector2.zero;

    /// <summary>The size of the attack point.</summary>
    [SerializeField]
    private Vector2 attackSize = Vector2.one;

    /// <summary>The angle of attack of this pawn in degrees.</summary>
    [SerializeField]
    [Range(0, 360)]
    private float attackAngle;

    /// <summary>The strength of attack of this pawn. Character pawn do not use this value directly, since they use their velocity to apply damage if possible.</summary>
    [SerializeField]
    private float attackStrength = 10.0f;

    /// <summary>The layers, which this character ignores when trying to attack an enemy.</summary>
    [SerializeField]
    private SingleUnityLayer[] attackIgnoreLayers;

    /// <summary>The damage reception scale. With this value the pawn can be set to a kind of invincible state.</summary>
    [SerializeField]
    private float damageReceivingScale = 1.0f;

    /// <summary>The bounce factor in the direction the pawn got hit from.</summary>
    [SerializeField]
    private float hitBounceBackStrength = 1.0f;

    /// <summary>The bounce factor and the motion angle in the direction the pawn got hit from.</summary>
    [SerializeField]
    [Range(0, 360)]
    private float hitBounceBackAngle;

    /// <summary>The bounce factor upwards, which gets applied when the pawn got hit.</summary>
    [SerializeField]
    private float hitBounceUpStrength = 1.0f;

    /// <summary>Tells how character should fall when died</summary>
    [SerializeField]
    private bool useDeathFalloff = true;

    /// <summary>Tells whether the use falloff setting should be ignored or not</summary>
    private bool useDeathFalloffOverride = true;

    /// <summary>Tells whether character will notify others if it received damage.</summary>
    [SerializeField]
    private bool notifyOfDamageReceived = true;

    /// <summary>The angle one defines the direction in which a character is moving when being dead, for example; after a bouncing attack.</summary>
    [SerializeField]
    private int deathAngle = -60;

    /// <summary>Sounds we can hear from the PAP</summary>
    [SerializeField]
    protected SoundPlayer soundEffects;

    /// <summary>Tells whether the pawn should react to hits while it's considered dead.</summary>
    [SerializeField]
    private bool dontReactToHitsWhenDead;

    /// <summary>The crouch trigger component.</summary>
    [SerializeField]
    private TriggerCounter crouchTrigger;

    /// <summary>The rigid body of the pawn.</summary>
    [SerializeField]
    private Rigidbody2D rigidBody;

    /// <summary>The box collider of the pawn.</summary>
    [SerializeField]
    private BoxCollider2D boxCollider;

    /// <summary>The movement component of the pawn.</summary>
    [SerializeField]
    private CharacterMovement movement;
    #endregion

    #region Internal Attributes
    /// <summary>The current health.</summary>
    private float currentHealth = 0;

    /// <summary>The flag which tells us wether this actor is sliding.</summary>
    private bool isSliding;

    /// <summary>The flag which tells us wether this actor is invincible.</summary>
    private bool invincible;

    /// <summary>Tells whether the pawn is considered dead.</summary>
    private bool isDead;

    /// <summary>The flag which tells us wether this is currently attacking.</summary>
    private bool attacking;

    /// <summary>Flag which tells us if the forward movement is currently disabled.</summary>
    private bool forwardMovementDisabled;

    /// <summary>Mask for all allowed layers which can get gotten damage.</summary>
    private int attackCheckIgnoreMask;

    /// <summary>Stores the ID of the last hit which was applied.</summary>
    private int lastDamageID = -1;

    /// <summary>The initial collider size.</summary>
    private Vector2 initialColliderSize = Vector2.zero;

    /// <summary>The initial collider offset.</summary>
    private Vector2 initialColliderOffset = Vector2.zero;

    /// <summary>The sliding collider size.</summary>
    private Vector2 slideColliderSize = Vector2.zero;

    /// <summary>The damage count is used to track which damage type we should apply when the ground reaches 2.</summary>
    protected int damageCount = 0;

    ///<summary>Used to flip over when attacked</summary>
    protected bool deathRotate = false;

    /// <summary>The layer the pawn started with.</summary>
    private int originalLayer;

    /// <summary>The default gravity scale to restore after damage effects.</summary>
    private float originalGravityScale;

    private List<OnAttackConditionCheckDelegate> attackConditions = new List<OnAttackConditionCheckDelegate>();
    #endregion

    #region Delegates
    /// <summary>Delegate called when ever some damage is dealt.</summary>
    private OnDamageDelegate onPawnDamage;

    /// <summary>Delegate called when ever the pawn died successfully.</summary>
    private OnEventDelegate onPawnDie;

    /// <summary>Delegate called whenever an enemy pawn dies.</summary>
    private static OnEventDelegate onEnemyDiedEvent;

    /// <summary>Delegate called when the pawn is destroyed.</summary>
    private OnEventDelegate onDestroy;

    /// <summary>Delegate called when the pawn has landed and the land state ended.</summary>
    private OnEventDelegate onLandEnded;

    /// <summary>Delegate called on post-update.</summary>
    private OnEventDelegate onPostUpdate;

    /// <summary>Delegate called when the attack state began.</summary>
    private OnEventDelegate onAttackBegin;

    /// <summary>Delegate called when the attack state ended.</summary>
    private OnEventDelegate onAttackEnd;

    /// <summary>Delegate called when the pawn is reset.</summary>
    private OnEventDelegate onPawnReset;
    #endregion

    #region Public Properties
    /// <summary>The layer the pawn started with.</summary>
    public int OriginalLayer { get { return originalLayer; } }

    /// <summary>The default gravity scale to restore after damage effects.</summary>
    public float OriginalGravityScale { get { return originalGravityScale; } }
    #endregion

    #region Public Access Properties
    /// <summary>The name which is reported to our analytics.</summary>
    public string AnalyticsName { get { return analyticsName; } }

    /// <summary>The sequencer of the pawn.</summary>
    public AttackSequencer AttackSequencer
    {
        get { return attackSequencer; }
        set { attackSequencer = value; }
    }

    /// <summary>The offset of the attack point related to the central transform in 2d space.</summary>
    public Vector2 AttackOffset
    {
        get { return attackOffset; }
        set { attackOffset = value; }
    }

    /// <summary>The current global attack position of this pawn</summary>
    public Vector2 AttackPosition
    {
        get
        {
            // Calculate world position
            Vector2 offset = attackOffset;
            // Only x is scaled, so a pawn mirrored with a negative x scale puts its attack point
            // on the other side, while y stays the same whichever way it faces.
            offset.x *= transform.localScale.x;

            // Apply global offset to position
            return (offset + new Vector2(transform.position.x, transform.position.y));
        }
    }

    /// <summary>The size of the attack point.</summary>
    public Vector2 AttackSize
    {
        get { return attackSize; }
        set { attackSize = value; }
    }

    /// <summary>The angle of attack of this pawn in degrees.</summary>
    public float AttackAngle { get { return attackAngle + ((transform.localScale.x < 0.0f) ? 180.0f : 0.0f); } }

    /// <summary>The direction of attack, which is defined by the attack angle of this pawn.</summary>
    public Vector2 AttackDirection
    {
        get { return (new Vector2(Mathf.Cos(AttackAngle * Mathf.Deg2Rad), Mathf.Sin(AttackAngle * Mathf.Deg2Rad))); }
    }

    /// <summary>The strength of attack of this pawn.</summary>
    public float AttackStrength { get { return attackStrength; } }

    /// <summary>The damage reception scale. With this value the pawn can be set to a kind of invincible state.</summary>
    public float DamageReceivingScale
    {
        get { return damageReceivingScale; }
        set { damageReceivingScale = value; }
    }

    /// <summary>The bounce direction of the pawn, by specifying an angle in degrees.</summary>
    public float HitBounceBackAngle
    {
        get { return hitBounceBackAngle; }
        set { hitBounceBackAngle = value; }
    }

    /// <summary>The bounce strength in the direction the pawn got hit from.</summary>
    public float HitBounceBackStrength
    {
        get { return hitBounceBackStrength; }
        set { hitBounceBackStrength = value; }
    }

    /// <summary>The bounce strength upwards when the pawn got hit.</summary>
    public float HitBounceUpStrength
    {
        get { return hitBounceUpStrength; }
        set { hitBounceUpStrength = value; }
    }

    /// <summary>Tells how character should fall when died</summary>
    public bool UseDeathFalloff
    {
        get { return useDeathFalloff; }
        set { useDeathFalloff = value; }
    }

    /// <summary>Tells whether the use falloff setting should be ignored or not</summary>
    public bool UseDeathFalloffOverride
    {
        get { return useDeathFalloffOverride;}
        set{ useDeathFalloffOverride = value;}
    }

    /// <summary>Tells if character will notify others if it received damage</summary>
    public bool NotifyOfDamageReceived
    {
        get { return notifyOfDamageReceived; }
        set { notifyOfDamageReceived = value; }
    }

    /// <summary>Gets the sound player</summary>
    public SoundPlayer SoundEffects
    {
        get { return soundEffects; }
    }
    #endregion

    #region Animation Trigger Respective Info
    /// <summary>Gets the crouch trigger component</summary>
    public TriggerCounter CrouchTrigger
    {
        get { return crouchTrigger; }
    }
    #endregion

    #region RigidBody related info
    /// <summary>Gets the rigid body for our own calculations</summary>
    public Rigidbody2D RigidBody
    {
        get { return rigidBody; }
    }

    /// <summary>The angle one defines the direction in which a character is moving when being dead, for example; after a bouncing attack.</summary>
    public int DeathAngle
    {
        get { return deathAngle; }
    }

    /// <summary>Allows us to adjust the gravity scale of our rigid body</summary>
    public float GravityScale
    {
        get { return rigidBody.gravityScale; }
        set { rigidBody.gravityScale = value; }
    }

    /// <summary>Sets the velocity on our rigid body</summary>
    public Vector2 Velocity
    {
        get { return rigidBody.velocity; }
        set { rigidBody.velocity = value; }
    }

    /// <summary>Sets the constraints of our rigid body</summary>
    public RigidbodyConstraints2D Constraints
    {
        get { return rigidBody.constraints; }
        set { rigidBody.constraints = value; }
    }
    #endregion

    /// <summary>Gets or sets the last damage ID which was applied.</summary>
    public int LastDamageID
    {
        get { return lastDamageID; }
        set { lastDamageID = value; }
    }

    /// <summary>Gets the current size of the collider</summary>
    public Vector2 CurrentSize
    {
        get { return boxCollider.size; }
    }

    /// <summary>Gets the box collider of the pawn</summary>
    public BoxCollider2D PawnCollider
    {
        get { return boxCollider; }
    }

    /// <summary>Gets the CharacterMovement script of the pawn</summary>
    public CharacterMovement Movement
    {
        get { return movement; }
    }

    /// <summary>Tells whether the pawn is currently grounded</summary>
    public bool IsGrounded
    {
        get
        {
            if (movement != null)
                return movement.IsGrounded;
            else
                return false;
        }
    }

    /// <summary>The initial collider size</summary>
    public Vector2 InitialSize
    {
        get { return initialColliderSize; }
        set { initialColliderSize = value; }
    }

    #region Events
    /// <summary>Property for Pawn Damage delegate.</summary>
    public OnDamageDelegate OnPawnDamage
    {
        get { return onPawnDamage; }
        set { onPawnDamage = value; }
    }

    /// <summary>Property for Pawn death delegate.</summary>
    public OnEventDelegate OnPawnDie
    {
        get { return onPawnDie; }
        set { onPawnDie = value; }
    }

    /// <summary>The pawn death delegate.</summary>
    public static OnEventDelegate OnEnemyDiedEvent
    {
        get { return onEnemyDiedEvent; }
        set { onEnemyDiedEvent = value; }
    }

    /// <summary>The pawn destroyed delegate.</summary>
    public OnEventDelegate OnDestroyEvent
    {
        get { return onDestroy; }
        set { onDestroy = value; }
    }

    /// <summary>The pawn land ended delegate.</summary>
    public OnEventDelegate OnLandEnded
    {
        get { return onLandEnded; }
        set { onLandEnded = value; }
    }

    /// <summary>The post update delegate.</summary>
    public OnEventDelegate OnPostUpdate
    {
        get { return onPostUpdate; }
        set { onPostUpdate = value; }
    }

    /// <summary>The attack begin delegate.</summary>
    public OnEventDelegate OnAttackBegin
    {
        get { return onAttackBegin; }
        set { onAttackBegin = value; }
    }

    /// <summary>The attack end delegate.</summary>
    public OnEventDelegate OnAttackEnd
    {
        get { return onAttackEnd; }
        set { onAttackEnd = value; }
    }

    /// <summary>The pawn reset delegate.</summary>
    public OnEventDelegate OnPawnReset
    {
        get { return onPawnReset; }
        set { onPawnReset = value; }
    }
    #endregion

    /// <summary>Flag which allows us to turn on/off the invincible state.</summary>
    public bool Invincible
    {
        get { return invincible; }
        set { invincible = value; }
    }

    /// <summary>Tells whether this character is sliding or not.</summary>
    public bool IsSliding { get { return isSliding; } }

    /// <summary>Tells whether this character is considered to be dead.</summary>
    public bool IsDead { get { return isDead; } }

    /// <summary>Tells whether this character is attacking or not.</summary>
    public bool Attacking { get { return attacking; } }

    /// <summary>Mask of allowed layers </summary>
    public int AttackCheckIgnoreMask { get { return attackCheckIgnoreMask; } }

    #region Unity Callbacks
    /// <summary>
    /// Initial setup of this object. Build up dependencies to other objects and setup
    /// and own resources.
    /// </summary>
    protected virtual void Awake()
    {
        // The collider size and offset are captured before anything changes them, so EndSlide can
        // restore these exact values; slideColliderSize starts as a copy so only its height
        // changes later.
        initialColliderSize = boxCollider.size;
        slideColliderSize = initialColliderSize;
        initialColliderOffset = boxCollider.offset;
        attackCheckIgnoreMask = 0;

        // The starting layer and gravity scale are cached here because Kill moves the pawn to the
        // ignore-ground layer and damage bounces force gravity to 1; Reset restores both from
        // these values.
        originalLayer = gameObject.layer;
        originalGravityScale = RigidBody.gravityScale;

        // Build up mask for all layers which need to get ignored for damage receive
        foreach (SingleUnityLayer layer in attackIgnoreLayers)
            attackCheckIgnoreMask |= layer.Mask;

        // Invert mask to block all other layer areas 
        attackCheckIgnoreMask = ~attackCheckIgnoreMask;

        // Reset health
        currentHealth = health;
    }

    /// <summary>Unity Update function</summary>
    protected override void Update()
    {
        base.Update();

        if (OnPostUpdate != null)
            OnPostUpdate();
    }

    /// <summary>
    /// Only used to rotate the player when she or he is "dead"
    /// </summary>
    protected virtual void FixedUpdate()
    {
        // Rotate towards the death angle while dead
        if (deathRotate && IsDead)
        {
            // Slerp by a fraction of strength times the fixed step, so with strength 1 and a 0.02
            // s step each tick closes about 2% of the remaining angle; a strength of 0 never
            // rotates.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, deathAngle), HitBounceBackStrength * Time.fixedDeltaTime);
        }
    }
    #endregion

    #region Public Methods
    /// <summary>Disables the ability for the pawn to move forward</summary>
    public void DisableForwardMovement(bool disable)
    {
        forwardMovementDisabled = disable;
    }

    /// <summary>Tells the pawn it can start to jump.</summary>
    public virtual void PrepareForJump()
    {
        Jump();
    }

    /// <summary>Tells the pawn to handle jumping.</summary>
    public virtual void Jump()
    {
        // Vertical velocity and pending vertical velocity change are cleared first so the jump
        // height is the same whether the pawn was rising or falling.
        Velocity = new Vector2(Velocity.x, 0.0f);
        movement.VelocityChange = new Vector2(movement.VelocityChange.x, 0.0f);

        movement.Jump();

        // Fire sound effect on jump
        soundEffects.Play(eSoundTypes.Jump);
    }

    /// <summary>Tells the pawn to handle jumping with predefined jump height.</summary>
    public virtual void Jump(float jumpHeight)
    {
        Velocity = new Vector2(Velocity.x, 0.0f);
        movement.VelocityChange = new Vector2(movement.VelocityChange.x, 0.0f);

        movement.Jump(jumpHeight);

        // Fire sound effect on jump
        soundEffects.Play(eSoundTypes.Jump);
    }

    /// <summary>Tells the pawn to fall at fast as possible to the ground.</summary>
    public virtual void QuickFall(float fallForce)
    {
        // Clearing vertical speed before the impulse makes the fall speed depend only on
        // fallForce; fallForce must be negative to push downward.
        Velocity = new Vector2(Velocity.x, 0);
        AddForce(new Vector2(0, fallForce),ForceMode2D.Impulse);
    }

    public virtual void BeginQuickFall() { }

    /// <summary>Tells the pawn to walk in a certain direction.</summary>
    public virtual void Move(Vector2 direction, float amount = 1.0f)
    {
        if (!forwardMovementDisabled)
            movement.Move(direction, amount);
    }

    /// <summary>Tells the pawn to start its slide.</summary>
    public virtual void StartSlide(float slideHeight)
    {
        isSliding = true;
        // Only the height changes, and the offset moves down by half the lost height so the bottom
        // edge stays on the ground: height 2 to 1 shifts the offset by 0.5.
        slideColliderSize.y = slideHeight;
        boxCollider.size = slideColliderSize;

        // Apply offset since we want to start sliding towards the ground, not up
        float offset = (initialColliderSize.y - slideColliderSize.y) * 0.5f;
        boxCollider.offset += Vector2.down * offset;

        // Fire audio effect
        soundEffects.Play(eSoundTypes.Slide);
    }
    
    /// <summary>Tells the pawn to end its slide.</summary>
    public virtual void EndSlide()
    {
        isSliding = false;

        // Reset size and offset to initial values
        boxCollider.size = initialColliderSize;
        // The offset is restored absolutely rather than reversed, so repeated StartSlide calls
        // without EndSlide still end at the original shape.
        boxCollider.offset = initialColliderOffset;
    }

    /// <summary>Tells the pawn to start attacking.</summary>
    public virtual void BeginAttack()
    {
        attacking = true;

        if (OnAttackBegin != null)
            OnAttackBegin();

        // Fire sound effect on attack
        soundEffects.Play(eSoundTypes.Attack);
    }

    /// <summary>Tell the pawn it can end it's attack.</summary>
    public virtual void EndAttack()
    {
        attacking = false;

        if (OnAttackEnd != null)
            OnAttackEnd();
    }

    /// <summary>Allows us to enabled/disable invincibility.</summary>
    public virtual void SetInvincibility(bool state)
    {
        invincible = state;
    }

    /// <summary>Tells the pawn to start running.</summary>
    public virtual void Run()
    {

    }

    /// <summary>Tells the pawn to start landing.</summary>
    public virtual void Land()
    {
        if (onLandEnded != null)
            onLandEnded();
    }

    /// <summary>Tells the pawn to start falling.</summary>
    public virtual void Fall()
    {

    }

    /// <summary>Tells the pawn to start idling.</summary>
    public virtual void Idle()
    {

    }

    /// <summary>Adds a force to our rigid body</summary>
    public void AddForce(Vector2 force, ForceMode2D mode)
    {
        rigidBody.AddForce(force, mode);
    }

    /// <summary>Adds a force to our rigid body at a certain position. Used to add rotation if not at the oject's center.</summary>
    public void AddForceAtPosition(Vector2 force, ForceMode2D mode, Vector3 position)
    {
        rigidBody.AddForceAtPosition(force, position, mode);
    }

    /// <summary>Activates or deactivates the collider of this pawn.</summary>
    public void SetCollisionActive(bool state)
    {
        boxCollider.enabled = state;
    }

    /// <summary>Adds a function to check for before this pawn can get damaged. All these functions have to return true.</summary>
    public void AddAttackCondition(OnAttackConditionCheckDelegate callback)
    {
        attackConditions.Add(callback);
    }

    /// <summary>Removes a function added previously with AddAttackCondition.</summary>
    public void RemoveAttackCondition(OnAttackConditionCheckDelegate callback)
    {
        attackConditions.Remove(callback);
    }

    /// <summary>Generic idle check. Should be used on subclasses.</summary>
    public virtual bool IsIdling()
    {
        return false;
    }

    /// <summary>Generic run check. Should be used on subclasses.</summary>
    public virtual bool IsRunning()
    {
        return true;
    }

    /// <summary>Generic jump check. Should be used on subclasses.</summary>
    public virtual bool IsJumping()
    {
        return false;
    }

    /// <summary>Generic fall check. Should be used on subclasses.</summary>
    public virtual bool IsFalling()
    {
        return false;
    }

    /// <summary>Generic land check. Should be used on subclasses.</summary>
    public virtual bool IsLanding()
    {
        return false;
    }

    /// <summary>Generic crouch check. Should be used on subclasses.</summary>
    public virtual bool IsCrouching()
    {
        return false;
    }
    #endregion

    #region IDamageable Interface
    /// <summary>Applies some damage to the damageable object.
    /// The pawn will take damage based on the damage it receives, plus
    /// the receive scale.
    /// </summary>
    public virtual bool ApplyDamage(DamageData damageData, bool ignoreDamageScale = false)
    {
        // A hit is rejected when the pawn is invincible, any attack condition fails, the ID
        // matches the last accepted hit, or the pawn is dead and set to ignore hits. A repeated ID
        // lets one attack hit only once even across several frames.
        if (CanGetDamaged(damageData.Damage, damageData.Direction, damageData.ID))
        {
            lastDamageID = damageData.ID;

            // Apply receive scale
            // We must ignore this value when applying death falloff to character that only should be injured
            damageData.Damage = (ignoreDamageScale == false) ? damageData.Damage * damageReceivingScale : damageData.Damage;

            // Subtract the damage
            currentHealth -= damageData.Damage;

            // Died
            if (currentHealth <= 0.0f && !IsDead)
            {
                PlaySound(eSoundTypes.Dead);
                Kill();
            }
            //Injured
            else if(damageReceivingScale > 0.0f)
            {
                PlaySound(eSoundTypes.HurtVO);
            }

            if (onPawnDamage != null)
                onPawnDamage(damageData);
            ApplyDamageBounce(damageData);
            
            // Listeners and the bounce run for every accepted hit, dead or not; the return value
            // only says whether the attacker should be told about it.
            return notifyOfDamageReceived;
        }

        return false;
    }

    /// <summary>Applies bounce on pawn based on its own collider, velocity and damage data input</summary>
    private void ApplyDamageBounce(DamageData damageData)
    {
        //Normal Bounce (Only used unless received in the we're currently using the rigidbody without the box collider)
        if (RigidBody.bodyType != RigidbodyType2D.Static && useDeathFalloffOverride)
        {
            if (UseDeathFalloff)
            {
                //On The Ground
                Velocity = new Vector2(damageData.Velocity.x, damageData.Velocity.y);
                // The attacker's velocity replaces the pawn's own, and gravity is forced to 1
                // whatever the pawn had before; Reset restores the original scale.
                RigidBody.gravityScale = 1.0f;

                switch (damageData.DamageType)
                {
                    case eDamageType.InAir:
                    {
                        AddForce(GetBounceVector(), ForceMode2D.Impulse);
                        deathRotate = true;
                        break;
                    }
                    case eDamageType.Bounce:
                    {
                        AddForce(GetBounceVector(), ForceMode2D.Impulse);
                        deathRotate = true;
                        break;
                    }
                    case eDamageType.Ground:
                    {
                        //We've been double-dude'ed, fall off
                        if (damageCount >= 3)
                            break;

                        //Second Hit
                        if (damageCount > 1 || damageData.ID == UppercutPunchID) 
                        {
                            AddForce(GetBounceVector(), ForceMode2D.Impulse);
                            deathRotate = true;
                        }
                        //First Hit
                        else
                        {
                            AddForce(Vector2.up * HitBounceUpStrength, ForceMode2D.Impulse);
                        }

                        damageCount++;
                        break;
                    }
                    case eDamageType.Projectile:
                    {
                        AddForce(GetBounceVector(), ForceMode2D.Impulse);
                        deathRotate = true;
                        break;
                    }
                }
            }
            //Plain bounce without death falloff
            else
            {
                AddForce(GetBounceVector(), ForceMode2D.Impulse);
            }
        }
    }

    public Vector2 GetBounceVector()
    {
        // With angle 45 and strength 2 this gives about (1.41, 1.41). The angle is not mirrored by
        // facing.
        return ((new Vector2(Mathf.Cos(hitBounceBackAngle * Mathf.Deg2Rad), Mathf.Sin(hitBounceBackAngle * Mathf.Deg2Rad))) * hitBounceBackStrength);
    }

    /// <summary>Destroys the damageable object.</summary>
    public virtual void Destroy()
    {
        //Knockdown, player can be injured
        if (damageReceivingScale > 0.0f)
        {
            // 1000 damage with ID 0 goes through ApplyDamage, so it can be refused, for example
            // when the last hit also had ID 0 or the pawn is invincible, and a damage scale below
            // 1 can leave the pawn alive.
            DamageData damageData = new DamageData() { Damage = 1000, Direction = Vector2.right, DamageType = eDamageType.Projectile, Velocity = Vector2.zero, ID = 0};

            ApplyDamage(damageData);
        }
        //Kill Player
        else
        {
            // With a scale of 0 or less the pawn is killed directly, skipping the attack
            // conditions, the damage event and the bounce.
            PlaySound(eSoundTypes.Dead);
            Kill();
        }
    }
    #endregion

    #region Pawn Interface
    /// <summary>Render this pawn again and return to normal gameplay state without being destroyed, which gets handled on a special way. Consumer defined.</summary>
    public override void Reset()
    {
        base.Reset();

        currentHealth = health;
        lastDamageID = -1;
        isDead = false;
        gameObject.layer = OriginalLayer;
        transform.rotation = Quaternion.Euler(0,0,0);
        RigidBody.gravityScale = OriginalGravityScale;
        // The damage and destroy listeners are cleared, so subscribers such as controllers must
        // register again after a reset; the die, reset and attack listeners are kept.
        OnPawnDamage = null;
        OnDestroyEvent = null;
        damageCount = 0;
        deathRotate = false;        

        // Idle runs before onPawnReset so listeners see the pawn already in its idle state.
        Idle();

        if (onPawnReset != null)
            onPawnReset();
    }
    #endregion

    #region Helper
    /// <summary>Checks wether this pawn can get damaged right now.</summary>
    protected bool CanGetDamaged(float damage, Vector2 direction, int attackID)
    {
        if (dontReactToHitsWhenDead && IsDead)
            return false;

        else
        {
            // Check basic conditions
            bool canGetDamaged = invincible == false &&
                                CheckAttackConditions(damage, direction) == true &&
                                attackID != lastDamageID;

            return canGetDamaged;
        }
    }

    /// <summary>Helper to safely invoke onside effects</summary>
    protected void InvokeOnDestroyEvent()
    {
        if (onDestroy != null)
            onDestroy();

        // The pawn goes back to the pool after the listeners run, so they can still read its
        // state.
        Pool.Return(gameObject);
    }

    /// <summary>This gets called after the crawler was destroyed.</summary>
    protected virtual void Kill()
    {
        // Do nothing, if we are dead already
        if (isDead == true)
            return;

        // call virtual death event, if wanted
        if (OnPawnDie != null)
            OnPawnDie();

        if (IsEnemy)
        {
            //Call Custom Event
            if (onEnemyDiedEvent != null)
                onEnemyDiedEvent();

            Dictionary<String, String> analyticsData = new Dictionary<String, String>();
            analyticsData.Add("viaixvevexwarp.enemyHitName", AnalyticsName);
            analyticsData.Add("viaixvevexwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
            analyticsData.Add("viaixvevexwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
            // The level and world display names come from the current selection, so this must run
            // while that selection is still valid.
            ADBMobile.TrackState("Enemy Hit", analyticsData);
        }

        // The ignore-ground layer lets the dead body fall through the level; Reset puts back the
        // original layer.
        gameObject.layer = LayerMask.NameToLayer(IgnoreGroundLayer);

        // isDead is set only after the death listeners run, so they still see IsDead as false.
        isDead = true;

        OnPawnDisableRespawn();
    }
    #endregion

    #region Internal
    /// <summary>
    /// Checks all attack conditions. 
    /// </summary>
    private bool CheckAttackConditions(float damage, Vector2 direction)
    {
        for (int i = 0; i < attackConditions.Count; ++i)
        {
            // The check stops at the first condition that returns false; with no conditions the
            // result is always true.
            if (attackConditions[i](damage, direction) == false)
                return false;
        }

        return true;
    }

    /// <summary>Wrapper to be used until full pawn refactor</summary>
    private void PlaySound(eSoundTypes sound)
    {
        if (soundEffects != null)
            soundEffects.Play(sound);
    }
    #endregion
}
