/*
 * Pinata enemy controller: when the possessed pawn dies it plays a hit effect and bursts out a set
 * number of coin pickups with random impulse and spin, their colliders switched off. After
 * timeCoinsDisabled seconds Update turns those colliders back on and returns its own object to its
 * pool. Possession idles the pawn and resets the timer and launch flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pinata : EnemyController 
{
    [SerializeField]
    float angleRange;

    [SerializeField]
    int coinSpawnCount = 30;

    [SerializeField]
    float angleOffset = -45;

    [SerializeField]
    float minStrength, maxStrength, rotationForce;

    [SerializeField]
    float timeCoinsDisabled = 0.2f;
    float currentTime;
    bool hasLaunchedCoins;
    
    [SerializeField]
    float coinGravity = 1;

    List<Collider2D> coinColliders = new List<Collider2D>();

    [SerializeField]
    [StringAsEnum(typeof(eFactoryObjects))]
    private string hitEffect = eFactoryObjects.PinataEffect.ToString();
    public eFactoryObjects HitEffect
    {
        get
        {
            return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), hitEffect);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (hasLaunchedCoins)
        {
            currentTime += Time.deltaTime;

            //re-enable coin colliders
            if (currentTime >= timeCoinsDisabled)
            {
                for (int i = 0; i < coinColliders.Count; ++i)
                {
                    coinColliders[i].enabled = true;
                }
                // Clearing the list after re-enabling keeps a later burst from touching colliders
                // of coins from this one.
                coinColliders.Clear();

                this.Pool.Return(this.gameObject);
            }
        }
    }

    // Overrides
    public override void PossessPawn(CharacterPawn pawn)
    {
        base.PossessPawn(pawn);

        // Subscribed here and removed in UnpossessPawn, so the burst is tied to the currently
        // possessed pawn.
        pawn.OnPawnDie += OnPinataDefeated;

        Pawn.Idle();
        currentTime = 0f;
        hasLaunchedCoins = false;
    }

    public override void UnpossessPawn()
    {
        Pawn.OnPawnDie -= OnPinataDefeated;

        base.UnpossessPawn();
    }

    private void OnPinataDefeated()
    {
        GameObject effect = FactoryDatabase.Instance.RequestObjectFromFactory(HitEffect, true);
        var hit = effect.GetComponent<Effect>();
        hit.transform.position = Pawn.transform.position;
        hit.Play();

        for (var i = 0; i < this.coinSpawnCount; i++)
        {
            var coin = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.CoinPickup, true);
            var body = coin.GetComponent<Rigidbody2D>();
            var inst = coin.GetComponent<Collider2D>();
            var pawn = coin.GetComponent<Pawn>();
            // Coins are made dynamic so the impulse, torque and gravity below take effect.
            body.bodyType = RigidbodyType2D.Dynamic;
            inst.enabled = false;

            // The angle is measured from straight up toward +x, since x uses Sin and y uses Cos;
            // with angleRange 30 and angleOffset -45 it falls between -75 and -15 degrees,
            // pointing up and to the left.
            float angle = Random.Range(-angleRange, angleRange) * Mathf.Deg2Rad;
            angle += angleOffset * Mathf.Deg2Rad;
            float strength = Random.Range(minStrength, maxStrength);

            Vector2 force = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * strength;

            coin.transform.position = Pawn.transform.position;
            body.AddForce(force, ForceMode2D.Impulse);
            body.AddTorque(rotationForce * Random.Range(-1f, 1f), ForceMode2D.Impulse);
            body.gravityScale = this.coinGravity;

            this.coinColliders.Add(inst);
        }

        hasLaunchedCoins = true;
    }
}
