/*
 * Serializable settings for a single attack, edited in the Unity inspector: the animation and its
 * speed, the attack and post-delay durations, sounds, a velocity curve and the effect spawn point.
 * Effect choices are stored as strings, and their properties turn them back into eFactoryObjects
 * values each time they are read.
 */
using UnityEngine;

[System.Serializable]
public class AttackClip
{
    [SerializeField] private eAnimations attackAnimation = default;
    [SerializeField] private float attackAnimationSpeed = 1f;
    [SerializeField] private float attackDuration = 1f;
    [SerializeField] private float postDelayDuration = 0.5f;
    [SerializeField] private eSoundTypes attackSoundType = default;
    [SerializeField] private AnimationCurve velocityCurve = default;
    /// <summary>
    /// Both effect fields hold enum member names, with the default set from ToString on an
    /// eFactoryObjects member, so renaming that member breaks saved values.
    /// </summary>
    [SerializeField, StringAsEnum(typeof(eFactoryObjects))] string attackEffect = eFactoryObjects.EnemyHitEffect.ToString();
    [SerializeField, StringAsEnum(typeof(eFactoryObjects))] string extendoPunchEffect = eFactoryObjects.ExtendoPunchFront.ToString();
    [SerializeField] eSoundTypes attackWindSound = eSoundTypes.AttackWind;
    [SerializeField] Transform punchEffectLocation = default;


    // Properties

    public eAnimations AttackAnimation { get { return attackAnimation; } set { attackAnimation = value; } }
    public float AttackAnimationSpeed { get { return attackAnimationSpeed; } set { attackAnimationSpeed = value; } }
    public float AttackDuration { get { return attackDuration; } set { attackDuration = value; } }
    public float PostDelayDuration { get { return postDelayDuration; } set { postDelayDuration = value; } }
    public AnimationCurve VelocityCurve { get { return velocityCurve; } set { velocityCurve = value; } }

    /// <summary>
    /// Enum.Parse throws ArgumentException if the stored string names no eFactoryObjects member,
    /// and it runs again on every read.
    /// </summary>
    public eFactoryObjects AttackEffect => (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), attackEffect);
    public eFactoryObjects ExtendoPunchEffect => (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), extendoPunchEffect);
    public eSoundTypes AttackSoundType => attackSoundType;
    public eSoundTypes AttackWindSound => attackWindSound;
    public Transform PunchEffectLocation => punchEffectLocation;
}
