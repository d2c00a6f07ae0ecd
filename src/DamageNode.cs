/*
 * Forwards a hit to a single subscriber only while hurting is allowed and only once per damage ID,
 * reporting amount and direction.
 */
using UnityEngine;

public class DamageNode : MonoBehaviour, IDamageable
{
    private OnDamageAppliedDelegate onDamageAppliedEvent;

    private bool allowHurt;
    /// <summary>
    /// Starts at -1, so a damage carrying ID -1 is ignored until another ID has been seen.
    /// </summary>
    private int lastDamageID = -1;

    #region Properties

    public OnDamageAppliedDelegate OnDamageAppliedEvent
    {
        get
        {
            return onDamageAppliedEvent;
        }
        set
        {
            onDamageAppliedEvent = value;
        }
    }

    public bool AllowHurt
    {
        get
        {
            return allowHurt;
        }
        set
        {
            allowHurt = value;
        }
    }

    public int LastDamageID
    {
        get
        {
            return lastDamageID;
        }
        set
        {
            lastDamageID = value;
        }
    }

    #endregion

    #region IDamageable Implementation

    /// <summary>
    /// Explicit implementation, reachable only through IDamageable; returns true whenever the hit
    /// is accepted, even if no subscriber is set.
    /// </summary>
    bool IDamageable.ApplyDamage(DamageData damageData, bool ignoreDamageScale)
    {
        if(!allowHurt)
        {
            return false;
        }

        if(lastDamageID != damageData.ID)
        {
            lastDamageID = damageData.ID;
            if(OnDamageAppliedEvent != null)
            {
                OnDamageAppliedEvent(damageData.Damage, damageData.Direction);
            }

            return true;
        }
        return false;
    }

    #endregion
}
