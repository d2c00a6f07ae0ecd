/*
 * On every pickup event, plays the configured sound with probability chanceOfPlaying, except in
 * the tutorial level. A new roll is made for each pickup.
 */
using UnityEngine;

public class RandomSoundOnPickup : MonoBehaviour
{
	[SerializeField]
	private Pickup pickup;
	[SerializeField]
	private SoundPlayer soundPlayer;
	[SerializeField]
	private eSoundTypes soundToPlay;
	[SerializeField]
	private float chanceOfPlaying = 0.25f;

	void OnEnable()
	{
		pickup.OnPickup += OnPickup;
	}

	void OnDisable()
	{
		pickup.OnPickup -= OnPickup;
	}

	private void OnPickup( Pickup pickup )
	{
		if ( Random.Range( 0f, 1f ) < chanceOfPlaying && GameManager.SelectedLevel != eGameDatabaseLevels.level_tutorial )
		{
			soundPlayer.Play( soundToPlay );
		}
	}
}
