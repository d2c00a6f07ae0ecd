/*
 * Fires bursts of factory projectiles from the pawn while the first player is within a vertical
 * band. Update counts the gap between bursts and the gap between bullets in a burst, starts the
 * attack animation, and hands each shot to a coroutine that spawns it after the animation delay.
 * When an animated pawn's attack ends, the pawn returns to idle. OnEnable resets the counters each
 * time the component is enabled.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Should be used to extend Enemy pawn functionality to allow it to shoot.
/// The logic will follow: if the pawn is within a radius, shoot
/// </summary>
public class ShootingExtension : MonoBehaviour
{
    [Header("Gameplay")]
    [SerializeField]
    private int burstAmmoCount = 1;
    [SerializeField]
    private float timeBetweenBursts = 1f;
    [SerializeField]
    private float timeToFirstBurst;
    [SerializeField]
    private float heightFromPlayerToUpdate = 10f;
    [SerializeField]
    private float bulletIntervals = .1f;
    [SerializeField]
    [StringAsEnum(typeof(eFactoryObjects))]
    private string shootingType;
    [SerializeField]
    private SoundPlayer shootingSounds;

    private float timeSinceLastBurst;
    private float timeSinceLastBullet;
    private int currentBulletCount;

    [SerializeField]
    private CharacterPawn pawn;

    [SerializeField]
    private float animationDelay;

    private eFactoryObjects ShootingType
    {
        get
        {
            return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), shootingType);
        }
    }

    private void OnEnable()
    {
        currentBulletCount = 0;
        // Starting the burst timer at timeBetweenBursts minus timeToFirstBurst makes the first
        // burst due after timeToFirstBurst seconds; e.g. 1 s between bursts and 0.3 s to first
        // starts it at 0.7, reaching 1 after 0.3 s.
        timeSinceLastBurst = timeBetweenBursts - timeToFirstBurst;
        timeSinceLastBullet = 0.0f;

        if(pawn is AnimatedCharacterPawn)
        {
            ((AnimatedCharacterPawn)pawn).OnAttackEnd += PlayIdle;
        }
    }

    private void OnDisable()
    {
        if (pawn is AnimatedCharacterPawn)
        {
            ((AnimatedCharacterPawn)pawn).OnAttackEnd -= PlayIdle;
        }
    }

    private void Update()
    {
        if (pawn.IsDead || GameManager.ActiveGameMode == null)
        {
            return;
        }

        //getting player positions
        Transform playerTransform = GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController.Pawn.transform;

        //finding players position
        float currentPlayerVerticalHeight = playerTransform.position.y;
        float currentPawnVerticalHeight = pawn.transform.position.y;

        //only targets players that are within a certain range from himself
        if (Mathf.Abs(currentPlayerVerticalHeight - currentPawnVerticalHeight) > heightFromPlayerToUpdate)
        {
            return;
        }

        //checking if the pawn can fire again
        timeSinceLastBurst += Time.deltaTime;
        if (timeSinceLastBurst < timeBetweenBursts)
        {
            return;
        }

        //need to delay the shots
        timeSinceLastBullet += Time.deltaTime;
        if (timeSinceLastBullet < bulletIntervals)
        {
            return;
        }

        // Attack
        pawn.BeginAttack();
        StartCoroutine(SpawnProjectile());
        currentBulletCount++;
        timeSinceLastBullet = 0f;

        // Reaching the burst size resets both counters, so the next burst again waits
        // timeBetweenBursts.
        if (currentBulletCount == burstAmmoCount)
        {
            currentBulletCount = 0;
            timeSinceLastBurst = 0;
        }
    }

    private IEnumerator SpawnProjectile()
    {
        yield return new WaitForSeconds(animationDelay);

        // The pawn may die during the delay, so death is checked again before spawning.
        if (!pawn.IsDead)
        {
            var spawnPos = pawn.AttackPosition;

            GameObject projectileObject =  FactoryDatabase.Instance.RequestObjectFromFactory(this.ShootingType, spawnPos, Quaternion.identity, true);
            SimpleProjectile simpleProjectile = projectileObject.GetComponent<SimpleProjectile>();
            simpleProjectile.Launch(pawn.AttackDirection);

            shootingSounds.Play(eSoundTypes.Attack);
        }

        yield return null;
    }

    private void PlayIdle()
    {
        pawn.Idle();
    }
}
