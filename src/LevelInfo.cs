/*
 * Holds per-level data set in the Unity inspector: timers per character, spawn points, end zones,
 * parallax helpers, tilemap chunks and renderers, object pools, boss data, animations, and coin
 * and enemy counts. This data is exposed mostly through read-only properties. When the level
 * object wakes, it adds itself once to the LevelInfos of GameManager.ActiveGameMode, which must
 * already exist. Enum choices are stored as strings and parsed back on every read.
 */
using UnityEngine;
using System.Collections.Generic;
using CreativeSpore.SuperTilemapEditor;

/// <summary>
/// Contains timer seconds data for a specific character.
/// </summary>
[System.Serializable]
public class LevelInfoTimerData
{
    /// <summary>
    /// Stores an eGameDatabaseCharacters name; Character parses it on each read, and Enum.Parse
    /// throws ArgumentException when the string matches no name.
    /// </summary>
    [SerializeField]
    [StringAsEnum(typeof(eGameDatabaseCharacters))]
    private string character;
    [SerializeField]
    private int seconds;

    public eGameDatabaseCharacters Character
    {
        get
        {
            return (eGameDatabaseCharacters)System.Enum.Parse(typeof(eGameDatabaseCharacters), character);
        }
    }

    public int Seconds
    {
        get
        {
            return seconds;
        }
    }
}

/// <summary>
/// Data specific to a unique level within the game. Contains TileChunk data, etc.
/// Registers itself with the active GameMode when loaded.
/// </summary>
public sealed class LevelInfo : MonoBehaviour
{
    [SerializeField]
    private SongPlayer musicPlayer;

    [SerializeField]
    private List<LevelInfoTimerData> characterTimers = new List<LevelInfoTimerData>();

    [SerializeField]
    private List<SpawnNode> playerSpawnPoints = new List<SpawnNode>();

    [SerializeField]
    private List<SpawnNode> otherSpawnPoints = new List<SpawnNode>();

    [SerializeField]
    private List<LevelEndZone> levelEndZones = new List<LevelEndZone>();

    [SerializeField]
    private List<ParallaxHelper> parallaxHelpers = new List<ParallaxHelper>();

    [SerializeField]
    private List<TilemapChunk> tilemapChunks = new List<TilemapChunk>();

    [SerializeField]
    private List<MeshRenderer> tilemapChunkRenderers = new List<MeshRenderer>();

    /// <summary>
    /// Unlike the lists above, these three lists have no initializer, so outside Unity's
    /// serialization they start null.
    /// </summary>
    [SerializeField]
    private List<GameObject> tilechunkTriggers;

    [SerializeField]
    private List<TilechunkEvent> tilechunkEvents;

    [SerializeField]
    private List<PoolData> initialObjectPools;

    [SerializeField]
    private BossData bossData;

    [SerializeField]
    private LevelAnimations levelAnimations;

    /// <summary>
    /// The default is two entries that both name DrMinyakCutscene with jumpToEnd set; values saved
    /// in the inspector replace it.
    /// </summary>
    [SerializeField]
    private CutsceneObjects[] cutsceneAnimations = new CutsceneObjects[2] { new CutsceneObjects() { cutsceneAnimation = eFactoryObjects.DrMinyakCutscene.ToString(), jumpToEnd = true }, new CutsceneObjects() { cutsceneAnimation = eFactoryObjects.DrMinyakCutscene.ToString(), jumpToEnd = true } };

    [SerializeField]
    public TileChunkData[] tileChunkData;

    /// <summary>
    /// Both counts come from the inspector but can also be overwritten at runtime through CoinCount
    /// and EnemyCount.
    /// </summary>
    [SerializeField]
    private int coinCount;

    [SerializeField]
    private int enemyCount;

	// Timer scripted event variables
	private float timeToWarnPlayer = 30f;
	[SerializeField]
	private bool playTimeLeftWarning = true;

    /// <summary>
    /// timeToWarnPlayer isn't serialized, so every level reports 30 seconds here whatever the
    /// inspector holds.
    /// </summary>
    public float TimeToWarnPlayer
    {
        get
        {
            return timeToWarnPlayer;
        }
    }

    public SongPlayer MusicPlayer
    {
        get
        {
            return musicPlayer;
        }
        set { musicPlayer = value; }
    }

    /// <summary>
    /// These getters return the serialized lists themselves, so changes made by callers persist on
    /// this component.
    /// </summary>
    public List<LevelInfoTimerData> CharacterTimers
    {
        get { return characterTimers; }
    }

    public List<SpawnNode> PlayerSpawnPoints
    {
        get { return playerSpawnPoints; }
    }

    public List<SpawnNode> OtherSpawnPoints
    {
        get { return otherSpawnPoints; }
    }

    public List<LevelEndZone> LevelEndZones
    {
        get { return levelEndZones; }
    }

    public List<ParallaxHelper> ParallaxHelpers
    {
        get { return parallaxHelpers; }
    }

    public List<TilemapChunk> TilemapChunks
    {
        get { return tilemapChunks; }
    }

    public List<MeshRenderer> TilemapChunkRenderers
    {
        get { return tilemapChunkRenderers; }
    }

    public List<GameObject> TilechunkTriggers
    {
        get { return tilechunkTriggers; }
    }

    public List<TilechunkEvent> TilechunkEvents
    {
        get { return tilechunkEvents; }
    }

    public List<PoolData> InitialObjectPools
    {
        get { return initialObjectPools; }
    }

    public BossData BossGameModeData
    {
        get { return bossData; }
    }

    public LevelAnimations LevelAnimations
    {
        get { return levelAnimations; }
    }

    public int CoinCount
    {
        get
        {
            return coinCount;
        }
        set
        {
            coinCount = value;
        }
    }

    public int EnemyCount
    {
        get
        {
            return enemyCount;
        }
        set
        {
            enemyCount = value;
        }
    }

    public CutsceneObjects[] CutsceneAnimations
    {
        get
        {
            return cutsceneAnimations;
        }
    }

	public bool PlayTimeLeftWarning
	{
		get
		{
			return playTimeLeftWarning;
		}
	}

    private const string TileChunkTriggerName = "TileChunkTrigger";
    private const float AdditionalTriggerHeight = 10.0f;

    private void Awake()
    {
        // Needs GameManager.CreateGame to have run before the level wakes; without a mode it only
        // logs, and the level stays unregistered. The Contains check keeps a second Awake from
        // adding a duplicate.
        if (GameManager.ActiveGameMode != null)
        {
            if (!GameManager.ActiveGameMode.LevelInfos.Contains(this))
            {
                GameManager.ActiveGameMode.LevelInfos.Add(this);
            }
        }
        else
        {
            Debug.LogError("Error: Level was launched without an active GameMode. This error can be ignored for debugging but must never occur in release.");
        }
    }
}

/// <summary>
/// Holds data for a pool that specifies which factory object to pool
/// as well as how many objects to add to the ObjectPool.
/// </summary>
[System.Serializable]
public struct PoolData
{
    /// <summary>
    /// Holds an eFactoryObjects name; FactoryObject parses it on every read and throws
    /// ArgumentException if it matches no name.
    /// </summary>
    [StringAsEnum(typeof(eFactoryObjects))]
    public string factoryObject;
    [SerializeField]
    public int numberToSpawn;

    public eFactoryObjects FactoryObject
    {
        get
        {
            return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), factoryObject);
        }
    }
}
