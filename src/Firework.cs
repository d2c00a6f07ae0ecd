using UnityEngine;
using System.Collections;

/// <summary>
/// ObeliskFirework.
/// </summary>
public class Firework : MonoBehaviour {
	/// <summary>Pawn represented in the game scene.</summary>
	[SerializeField]
	private CharacterPawn fireworkPawn;
	/// <summary>Sound the firework generates on explosion.</summary>
	[SerializeField]
	private SoundPlayer fireworkSoundFX;
	/// <summary>Data for specific details for the firework.</summary>
	[SerializeField]
    private FireworkData data;

    [StringAsEnum(typeof(eFactoryObjects))]
    private string launchGroundParticle = eFactoryObjects.FireworksLaunchEffect.ToString();

    [StringAsEnum(typeof(eFactoryObjects))]
    private string launchTrailParticle = eFactoryObjects.FireworksTrail.ToString();

    [StringAsEnum(typeof(eFactoryObjects))]
    private string explosionParticle = eFactoryObjects.FireworksExplosionEffect.ToString();

    public eFactoryObjects LaunchGroundParticle { get { return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), launchGroundParticle); } }
    public eFactoryObjects LaunchTrailParticle { get { return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), launchTrailParticle); } }
    public eFactoryObjects ExplosionParticle { get { return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), explosionParticle); } }


    /// <summary>Effect of the firework's trail.</summary>
    private Effect trailEffect;
	/// <summary>Time (in sec) at launch.</summary>
	private float timeAtLaunch;
	/// <summary>Launching state of firework.</summary>
	private bool launching;

	/// <summary>
	/// Registers to event that pawn has died.
	/// </summary>
	private void OnEnable()
	{
		fireworkPawn.OnPawnDie += ActivateFirework;
	}

	/// <summary>
	/// Deregisters from pawn death event.
	/// </summary>
	private void OnDisable()
	{
		fireworkPawn.OnPawnDie -= ActivateFirework;
	}

	/// <summary>
	/// Manages propulsion of firework.
	/// </summary>
	private void FixedUpdate()
	{
		if (launching)
		{
			// Disable gravity
			fireworkPawn.RigidBody.gravityScale = 0;

			// Calculate percentage towards the desired working time
			float percentage = (Time.time - timeAtLaunch) / data.FlyTime;

			// Calculate new force
			Vector2 force = Vector2.Lerp(data.StartForce, data.EndForce, percentage);
			// A new random factor is drawn every physics step, for example between 0.8 and 1.5
			// with the defaults.
			fireworkPawn.RigidBody.AddForce(force * Random.Range(data.MinRandomFactor, data.MaxRandomFactor), ForceMode2D.Force);
			// The sprite is pointed along the planned force rather than the actual velocity, so
			// the random factor never affects its facing.
			fireworkPawn.transform.up = force.normalized;
		}
	}

	/// <summary>
	/// Raises the trigger enter2D event.
	/// </summary>
	private void OnTriggerEnter2D(Collider2D collider)
	{
		// Check if player got hit, ignore everything else
		if (collider.CompareTag("Player") == false)
			return;

		// Activate firework
		ActivateFirework();
	}

	#region Internal
	/// <summary>
	/// Activates this mechanism.
	/// </summary>
	private void ActivateFirework()
	{
		// Check if we are not already in launch mode
		if (launching == false)
		{
			// Launch mechanism
			launching = true;

			// Create launch ground particle
			GameObject launchGroundEffectGO = FactoryDatabase.Instance.RequestObjectFromFactory(LaunchGroundParticle);
			launchGroundEffectGO.transform.position = transform.position;
			Effect launchGroundEffect = (launchGroundEffectGO.GetComponent (typeof(Effect))) as Effect;
			launchGroundEffect.Play ();

			// Create trail effect
			GameObject effectGO = FactoryDatabase.Instance.RequestObjectFromFactory(LaunchTrailParticle);
			// The trail is parented to the pawn so it follows the flight; ExplosionTimer unparents
			// it before the pawn is pooled.
			effectGO.transform.parent = fireworkPawn.transform;
			effectGO.transform.localPosition = Vector3.zero;
			Effect effect = (effectGO.GetComponent(typeof(Effect))) as Effect;
			effect.Play();
			trailEffect = effect;

			// Record current level time
			timeAtLaunch = Time.time;

			fireworkSoundFX.Play (eSoundTypes.Firework);

            StartCoroutine(ExplosionTimer(data.FlyTime));
		}
	}

	private IEnumerator ExplosionTimer(float time)
	{
		yield return new WaitForSeconds(time);

		trailEffect.Stop();

		trailEffect.transform.parent = null;

		GameObject explosionEffectGO = FactoryDatabase.Instance.RequestObjectFromFactory(ExplosionParticle);
		// The explosion is placed at this component's position, which stays behind if the pawn is
		// a separate moving object.
		explosionEffectGO.transform.position = transform.position;
		Effect explosionEffect = (explosionEffectGO.GetComponent (typeof(Effect))) as Effect;
		explosionEffect.Play();
			
		launching = false;
		fireworkPawn.ReturnToPool();
	}
    #endregion
}
