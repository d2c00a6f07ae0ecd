/*
 * Base for collectable pawns. When a player-controlled character's collider enters the trigger, it
 * spawns a pickup effect, plays the pickup sound, and asks the subclass through
 * OnControllerOverlap whether the item was taken. On success it raises OnPickup and returns the
 * object to its Pool, or destroys the object when there is no pool.
 */
using UnityEngine;

public abstract class Pickup : Pawn
{
    [SerializeField] SoundPlayer pickupPlayer;

    PickupDelegate<Pickup> onPickup;
    public PickupDelegate<Pickup> OnPickup
    {
        get { return onPickup; }
        set { onPickup = value; }
    }

    protected virtual void Awake() { }

    [SerializeField]
    private bool alwaysActive = true;
    protected bool AlwaysActive
    {
        get { return alwaysActive; }
    }

    /// <summary>
    /// Return true to have the pickup consumed; returning false leaves it in the scene.
    /// </summary>
    protected abstract bool OnControllerOverlap(PlayerController controller);

    [SerializeField]
    [StringAsEnumAttribute(typeof (eFactoryObjects))]
    string pickupParticles = "CoinPickupEffect";

    void OnTriggerEnter2D(Collider2D collider)
    {
        // Edge colliders never collect pickups.
        if (collider is EdgeCollider2D)
        {
            return;
        }

        var characterPawn = collider.GetComponent<CharacterPawn>();
        if (characterPawn != null && characterPawn.PawnController != null)
        {
            PlayerController player = characterPawn.PawnController as PlayerController;
            if (player != null)
            {
                // Instantiate pickup animation
                eFactoryObjects factoryObjectType = eFactoryObjects.CoinPickupEffect;
                try
                {
                    // Enum.Parse throws on an empty or unknown name, in which case the coin effect
                    // is used instead.
                    factoryObjectType = (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), pickupParticles);
                }
                catch (System.Exception )
                {
                    Debug.Log("The particle effect for this pickup is not assigned");
                    factoryObjectType = eFactoryObjects.CoinPickupEffect;
                }

                GameObject effectGameObject = FactoryDatabase.Instance.RequestObjectFromFactory(factoryObjectType, true);
                effectGameObject.transform.position = transform.position;
                Effect effect = effectGameObject.GetComponent<Effect>();
                effect.Play();

                // Play sound
                pickupPlayer.Play(eSoundTypes.Pickup);

                bool result = OnControllerOverlap(player);

                if (result)
                {
                    if (OnPickup != null)
                        OnPickup(this);

                    // Pooled pickups are recycled instead of destroyed.
                    if (Pool != null)
                    {
                        Pool.Return(gameObject);
                    }
                    else
                    {
                        Object.Destroy(gameObject);
                    }
                }
            }
        }
    }
}
