/*
 * Spawns a pawn, with a controller if set, near the boss once the boss comes close to this node,
 * and hands it an entry, idle and launch sequence through the director. It spawns only for the
 * listed characters and only once until the boss falls far enough behind, which re-arms it. The
 * idle step completes when the boss has passed this node by the launch distance.
 */
using System;
using UnityEngine;

public class BossSpawnNode : ObjectVisualization
{
    #region Clips

    [Header("Action Clips")]
    [SerializeField]
    private EntryActionClip entryAction;
    [SerializeField]
    private IdleActionClip idleAction;
    [SerializeField]
    private LaunchActionClip launchAction;

    #endregion

    #region Spawn Conditions

    [Header("Spawn Conditions")]
    [SerializeField]
    private RevisedBossNode boss;
    /// <summary>
    /// Entries are compared against the selected character's enum name; an empty array means
    /// nothing ever spawns.
    /// </summary>
    [SerializeField, StringAsEnum(typeof(eGameDatabaseCharacters))]
    private string[] charactersToSpawnFor;
    [SerializeField]
    private bool spawnController;

    #endregion

    #region Spawn Data

    private bool spawned;

    #endregion

    #region Inspector

    [SerializeField]
    private ActionDirector director;

    [SerializeField]
    private float signedDistanceFromBossToLaunch = 5.0f;

    [SerializeField]
    private Vector3 spawnOffsetFromBoss = Vector3.one;

    [SerializeField]
    private float distanceFromBossToSpawn = 10.0f;

    [Header("Spawn Configuration")]
    [SerializeField, StringAsEnum(typeof(eFactoryObjects))]
    private string pawnType = eFactoryObjects.SpikeBall.ToString();

    [SerializeField, StringAsEnum(typeof(eFactoryObjects))]
    private string controllerType = eFactoryObjects.IdleAI.ToString();

    /// <summary>
    /// Once spawned, the node re-arms when the boss is more than this far to its left; e.g. node at
    /// 50 and boss at 25 gives -25, below -20.
    /// </summary>
    [SerializeField]
    private float respawnDistance = 20.0f;

    #endregion

    #region Properties

    public eFactoryObjects PawnType
    {
        get
        {
            // Enum.Parse throws if the stored string matches no member name.
            return (eFactoryObjects)Enum.Parse(typeof(eFactoryObjects), pawnType);
        }
    }

    public eFactoryObjects ControllerType
    {
        get
        {
            return (eFactoryObjects)Enum.Parse(typeof(eFactoryObjects), controllerType);
        }
    }

    #endregion

    #region Unity Functions

    private void OnEnable()
    {
        // Reset comes first so the handler is attached to the fresh idle clip copy, not the
        // assigned one.
        Reset();
        idleAction.IsActionComplete += IsActionComplete;
    }
    private void OnDisable()
    {
        idleAction.IsActionComplete -= IsActionComplete;
    }
    private void Update()
    {
        if (spawned)
        {
            if(boss.transform.position.x - transform.position.x < -respawnDistance)
            {
                Reset();
                idleAction.IsActionComplete += IsActionComplete;
            }
            return;
        }

        // Node at 100, boss at 92 gives 8, under 10, so spawning is checked; a boss already past
        // the node gives a negative value and qualifies too.
        float distance = transform.position.x - boss.transform.position.x;
        if(distance < distanceFromBossToSpawn)
        {
            if (ShouldSpawn())
            {
                entryAction.Reset();
                entryAction.EntryTarget = boss.MovementNode;
                idleAction.Reset();
                idleAction.IdleTarget = boss.MovementNode;
                launchAction.Reset();
                launchAction.LaunchTarget = transform;

                if (spawnController)
                {
                    director.AddSequence(new ActionSequence(entryAction, idleAction, launchAction), PawnType, ControllerType, boss.transform.position + spawnOffsetFromBoss);
                }
                else
                {
                    director.AddSequence(new ActionSequence(entryAction, idleAction, launchAction), PawnType, boss.transform.position + spawnOffsetFromBoss);
                }
                spawned = true;
            }
        }
    }

    #endregion

    #region Private Functions

    private bool ShouldSpawn()
    {
        eGameDatabaseCharacters character = GameManager.SelectedCharacter;
        foreach (var item in charactersToSpawnFor)
        {
            if(character.ToString() == item)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Example: node at 100 and boss at 106 gives 6, above 5, so the idle step finishes.
    /// </summary>
    private bool IsActionComplete()
    {
        float distance = boss.transform.position.x - transform.position.x;
        return distance > signedDistanceFromBossToLaunch;
    }

    private void Reset()
    {
        spawned = false;
        // Instantiate works on copies so per-run state does not touch the assigned assets; each
        // Reset copies whatever the field currently holds.
        entryAction = Instantiate(entryAction);
        entryAction.OnInstantiate();
        idleAction = Instantiate(idleAction);
        idleAction.OnInstantiate();
        launchAction = Instantiate(launchAction);
        launchAction.OnInstantiate();
    }

    #endregion
}
