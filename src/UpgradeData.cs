/*
 * Serializable tuning values for player upgrades, exposed read-only except for the shield
 * protection count, which callers can overwrite.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;

[System.Serializable]
public class UpgradeData 
{

    [SerializeField]
    private UnityEngine.Vector2 extendoPunchSpawnOffset = UnityEngine.Vector2.zero;
    [SerializeField]
    private float doubleJumpHeight = 2.8f;
    [SerializeField]
    private float securityPocketsCoinLossAmount = 0.50f;
    [SerializeField]
    private float extendoPunchAmount = 1.5f;
    /// <summary>
    /// Stored as an enum member name so the inspector attribute can show it; each read of the
    /// matching property parses it again with Enum.Parse, which throws if the text is not a member
    /// name.
    /// </summary>
    [SerializeField, StringAsEnumAttribute(typeof(eFactoryObjects))]
    private string chargingShieldIconType = eFactoryObjects.PowerupIcon.ToString();
    [SerializeField, StringAsEnumAttribute(typeof(eFactoryObjects))]
    private string chargingShieldParticle = eFactoryObjects.PowerupIcon.ToString();
    [SerializeField]
    private int chargingShieldProtectionCount = 3;


    public float DoubleJumpHeight { get { return doubleJumpHeight; } }
    public float SecurityPocketsCoinLossAmount { get { return securityPocketsCoinLossAmount; } }
    public float ExtendoPunchAmount { get { return extendoPunchAmount; } }
    public UnityEngine.Vector2 ExtendoPunchSpawnOffset { get { return extendoPunchSpawnOffset; } }
    public eFactoryObjects ChargingShieldIconType { get { return (eFactoryObjects)Enum.Parse(typeof(eFactoryObjects), chargingShieldIconType); } }
    public eFactoryObjects ChargingShieldParticle { get { return (eFactoryObjects)Enum.Parse(typeof(eFactoryObjects), chargingShieldParticle); } }
    /// <summary>
    /// The only settable value here, so callers can change it on this instance, unlike the
    /// read-only values above.
    /// </summary>
    public int ChargingShieldProtectionCount{
        get { return chargingShieldProtectionCount; } 
        set { chargingShieldProtectionCount = value; }
    }
}
