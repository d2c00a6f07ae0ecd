/*
 * Plays a sound on the first damage event after the component is enabled, with probability
 * chanceOfPlaying, and never in the tutorial level. Later hits are ignored until the component is
 * disabled and enabled again.
 */
using UnityEngine;

public class RandomSoundOnApplyDamage : MonoBehaviour
{
	[SerializeField]
	private SpikeBody spikeBody;
	[SerializeField]
	private SoundPlayer soundPlayer;
	[SerializeField]
	private eSoundTypes soundToPlay;
	[SerializeField]
	private float chanceOfPlaying = 0.25f;

	private bool hasBeenActivated;

	void OnEnable()
	{
		spikeBody.OnDamageApplied += OnDamage;
		hasBeenActivated = false;
	}

	void OnDisable()
	{
		spikeBody.OnDamageApplied -= OnDamage;
		hasBeenActivated = false;
	}

	private void OnDamage()
	{
		if ( hasBeenActivated )
		{
			return;
		}

		if ( Random.Range( 0f, 1f ) < chanceOfPlaying && GameManager.SelectedLevel != eGameDatabaseLevels.level_tutorial )
		{
			soundPlayer.Play( soundToPlay );
		}
		// The flag is set even when the roll fails, so each enable gets exactly one roll.
		hasBeenActivated = true;
	}
}
