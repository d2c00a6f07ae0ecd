using System;
using UnityEngine;

/// <summary>
/// If you are changing the objects/structure of the game database, you need
/// to make sure to create an entirely new game database asset.
/// Any additions typically require having a new databse asset and there
/// are no check/guards in place to perform updates to database assets as
/// of version 2.6.
/// </summary>
[System.Serializable]
public class LevelGameDatabaseEntry : GameDatabaseEntry
{
    [Header("Level Fields")]
    [SerializeField][StringAsEnum(typeof(eScene))] private string primaryScene;
    [SerializeField] private eGameMode supportedGameMode;
    [SerializeField][StringAsEnum(typeof(eScene))] private string[] auxiliaryScenes;
    [SerializeField][StringAsEnum(typeof(eGameDatabasePowerups))] private string[] supportedPowerups;
    [SerializeField] private ScoringCriteria scoringCriteria;

    /// <summary>
    /// Used for throwaway non-level entries. The other fields keep their defaults and the base
    /// unlock list stays null.
    /// </summary>
    public LevelGameDatabaseEntry(string primaryScene, string[] auxiliaryScenes)
    {
        this.primaryScene = primaryScene;
        this.auxiliaryScenes = auxiliaryScenes;
    }

    /// <summary>
    /// Scenes are stored as enum names, so reordering eScene keeps the reference, but renaming a
    /// value makes this parse throw.
    /// </summary>
    public eScene PrimaryScene
    {
        get
        {
            // Its numeric value is used as the build index when the scene loads, so eScene order
            // must match the build settings.
            return (eScene)Enum.Parse(typeof(eScene), primaryScene);
        }
    }

    public eGameMode SupportedGameMode
    {
        get
        {
            return supportedGameMode;
        }
    }

    public string[] AuxiliaryScenes
    {
        get
        {
            return auxiliaryScenes;
        }
    }

    public string[] SupportedPowerups
    {
        get
        {
            return supportedPowerups;
        }
    }

    public ScoringCriteria ScoringCriteria
    {
        get
        {
            return scoringCriteria;
        }
    }
}
