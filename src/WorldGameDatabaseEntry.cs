/*
 * A world entry that holds its level entries in a reorderable list. LevelEntries gives the generic
 * array a concrete serializable type.
 */
using UnityEngine;
using Malee;

[System.Serializable]
public class LevelEntries : ReorderableArray<LevelGameDatabaseEntry> {
}

[System.Serializable]
public class WorldGameDatabaseEntry : GameDatabaseEntry {

	[Header("World Fields")]
	[SerializeField,Reorderable] LevelEntries levels;

	public LevelEntries Levels {
		get {
			return this.levels;
		}
	}
    
}
