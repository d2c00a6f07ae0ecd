/*
 * Pooled UI icon that shows a protection count and can play a timed flash. SetProtectionCount
 * writes the number and resets the overlay and circle scale. ActivateFlashing restarts the timer.
 * Update then pulses the material's _Overlay colour with a sine wave and scales the text circle
 * along scaleCurve until flashDuration passes, then clears the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChargingShieldIcon : MonoBehaviour, IPoolable
{
    [SerializeField] private float flashDuration = 1f;
    [SerializeField] Text scoreText = default;
    [SerializeField] Transform textCircle = default;
    [SerializeField] Image icon = default;
    [SerializeField] AnimationCurve scaleCurve = default;
    [SerializeField] float pulseSpeed = 1f;

    private float currentTime;
    private bool shouldFlash;

    private Pool pool;
    public Pool Pool { get { return pool; } set { pool = value; } }   
    
    public void Bind(Pool pool)
    {
        Pool = pool;
    }

    public void Reset()
    {
        
    }

    /// <summary>
    /// Bind must have run first, otherwise Pool is null and Return throws before the controller
    /// removal.
    /// </summary>
    public void ReturnToPool()
    {
        Pool.Return(gameObject);

        if(PowerupIconController.Instance != null)
        {
            PowerupIconController.Instance.Remove(transform);
        }
    }

    private void Update()
    {
        if(shouldFlash)
        {
            currentTime += Time.deltaTime;

            var value = MathUtilities.SineWave(pulseSpeed, currentTime);

            icon.material.SetColor("_Overlay", new Color(value, value, value, 0f));
            // Clamp01 keeps the curve input between 0 and 1. For example, currentTime 0.5 with
            // flashDuration 1 samples the curve at 0.5.
            textCircle.localScale = Vector3.one * scaleCurve.Evaluate(Mathf.Clamp01(currentTime/flashDuration));

            if(currentTime > flashDuration)
            {
                shouldFlash = false;
                icon.material.SetColor("_Overlay", new Color(0,0,0,0f));
            }
        }
    }

    public void SetProtectionCount(int count)
    {
        scoreText.text = count.ToString();
        icon.material.SetColor("_Overlay", new Color(0, 0, 0, 0f));
        textCircle.localScale = Vector3.one;
    }

    public void ActivateFlashing()
    {
        shouldFlash = true;
        currentTime = 0f;
    }
}
