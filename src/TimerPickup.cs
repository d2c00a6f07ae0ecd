/*
 * Timer pickup that adds its inspector amount to the active game mode's GameTimer on contact,
 * raises a static callback, and is always consumed.
 */
using UnityEngine;

public class TimerPickup : Pickup
{
    [SerializeField]
    float timerAmount = 10f;

    static PickupDelegate<TimerPickup> onTimerPickup;
    public static PickupDelegate<TimerPickup> OnTimerPickup
    {
        get { return onTimerPickup; }
        set { onTimerPickup = value; }
    }

    public float TimerAmount
    {
        get { return timerAmount; }
    }

    protected override bool OnControllerOverlap(PlayerController controller)
    {
        OnPawnDisableRespawn();

        GameManager.ActiveGameMode.GameState.Timer.AddTime(timerAmount);

        if (OnTimerPickup != null)
        {
            OnTimerPickup(this);
        }
        return true;
    }
}
