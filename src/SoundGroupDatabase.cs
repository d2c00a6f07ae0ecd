/*
 * Lazily loads one database asset from Resources and hands out sound groups by enum value. Because
 * of this, the serialized array's order must match the eSoundGroup values.
 */
using UnityEngine;

public class SoundGroupDatabase : ScriptableObject
{
	private static SoundGroupDatabase instance = null;
	public static SoundGroupDatabase Instance
	{
		get
		{
			if ( instance == null )
			{
				instance = Resources.Load( "Databases/SoundGroupDatabase" ) as SoundGroupDatabase;
			}

			return instance;
		}
	}

	[SerializeField]
	private SoundGroup[] soundGroups;

	public SoundGroup GetSoundGroup( eSoundGroup group )
	{
		return soundGroups[(int)group];
	}

	public SoundGroup[] GetSoundGroups()
	{
		return soundGroups;
	}
}
