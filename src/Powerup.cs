using UnityEngine;

/// <summary>
/// Base class for indicating boosts to the player-the actual effect happens here.
/// </summary>
public abstract class Powerup : MonoBehaviour {
    private Sprite powerupIconImage;
    private eFactoryObjects powerupIconType = eFactoryObjects.PowerupIcon;
    [SerializeField]
    private float flashingTime = 3f;
    private PowerupIcon icon;


    public Sprite PowerupIconImage {
        set { powerupIconImage = value; }
    }

    public eFactoryObjects PowerupIconType {
        get { return powerupIconType; }
    }

    public float FlashingTime {
        get { return flashingTime; }
    }

    public PowerupIcon Icon {
        get { return icon; }
    }

    /// <summary>
    /// Updates the hud on initialize.
    /// </summary>
    /// <param name="controller">Controller.</param>
    public virtual void Initialize(PlayerController controller) {
        GameObject newIconGO = FactoryDatabase.Instance.RequestObjectFromFactory(PowerupIconType, true);
        icon = newIconGO.GetComponent<PowerupIcon>();
        PowerupIconController.Instance.Add(icon.transform);

        icon.Initialize(powerupIconImage, controller.HUD.HeadFollower);
        // Leaving the scene or a player lock disables the powerup; these handlers are removed
        // again in DisablePowerup.
        TimePortal.OnPlayerLock += DisablePowerup;
        GameMode.OnLeavingScene += DisablePowerup;
    }

    /// <summary>
    /// Disables the powerup.
    /// </summary>
    public virtual void DisablePowerup() {
        TimePortal.OnPlayerLock -= DisablePowerup;
        GameMode.OnLeavingScene -= DisablePowerup;
    }
}
