/*
 * Spawns a pawn for each added ActionSequence and drives every active sequence once per frame
 * until it finishes. Both AddSequence overloads set up the shared spawnNode, spawn a pawn, place
 * it, and hand its transform to the sequence as its target.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionDirector : MonoBehaviour {

    [SerializeField] ControllerSpawnNode spawnNode;

    List<ActionSequence> activeSequences = new List<ActionSequence>();

    /// <summary>
    /// LateUpdate runs after all Update calls this frame. Finished sequences are removed only after
    /// the loop, so indices stay valid while iterating.
    /// </summary>
    private void LateUpdate() {
        for (int i = 0; i < activeSequences.Count; i++) {
            activeSequences[i].Update();
        }
        activeSequences.RemoveAll(sequence => sequence.Complete);
    }

    public void AddSequence(ActionSequence sequence, eFactoryObjects pawnType, Vector3 spawnPosition) {

        this.spawnNode.SpawnType = pawnType;
        this.spawnNode.ShouldSpawnController = false;

        GameObject spawnedPawn = this.spawnNode.Spawn(true);
        // The position is set after Spawn returns, so it replaces whatever position the spawn gave
        // the pawn.
        spawnedPawn.transform.position = spawnPosition;

        sequence.TargetOfAction = spawnedPawn.transform;

        this.activeSequences.Add(sequence);

    }

    public void AddSequence(ActionSequence sequence, eFactoryObjects pawnType,eFactoryObjects controllerType, Vector3 spawnPosition) {

        this.spawnNode.SpawnType = pawnType;
        this.spawnNode.ControllerType = controllerType;
        this.spawnNode.ShouldSpawnController = true;

        GameObject spawnedPawn = this.spawnNode.Spawn(true);
        spawnedPawn.transform.position = spawnPosition;

        sequence.TargetOfAction = spawnedPawn.transform;

        this.activeSequences.Add(sequence);
    }

}
