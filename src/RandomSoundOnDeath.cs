/*
 * Each time the pawn dies, plays the configured sound with probability chanceOfPlaying. With the
 * default of 0.25, roughly one death in four plays it.
 */
using UnityEngine;

public class RandomSoundOnDeath : MonoBehaviour
{
	[SerializeField]
	private CharacterPawn pawn;
	[SerializeField]
	private SoundPlayer soundPlayer;
	[SerializeField]
	private eSoundTypes soundToPlay;
	[SerializeField]
	private float chanceOfPlaying = 0.25f;

	void OnEnable()
	{
		pawn.OnPawnDie += OnDeath;
	}

	void OnDisable()
	{
		pawn.OnPawnDie -= OnDeath;
	}

	private void OnDeath()
	{
		if ( Random.Range( 0f, 1f ) < chanceOfPlaying )
		{
			soundPlayer.Play( soundToPlay );
		}
	}
}
