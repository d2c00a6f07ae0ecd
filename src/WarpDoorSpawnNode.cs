/*
 * Spawns a WarpDoor like SpawnNode does, then points it at exitSpawner's transform, opens it at
 * once if an earlier door from this node was used, and sets its back-references; the used flag set
 * by OnWarpDoorUsed survives respawns.
 */
using UnityEngine;

public class WarpDoorSpawnNode : SpawnNode
{
    [SerializeField]
    private WarpDoorSpawnNode exitSpawner;

    private bool isWarpDoorUsed;

    private WarpDoor warpDoor;

    public override GameObject Spawn(bool forceSpawn = false)
    {
        GameObject spawnedObject = base.Spawn(forceSpawn);

        if(spawnedObject != null && exitSpawner != null)
        {
            warpDoor = spawnedObject.GetComponent<WarpDoor>();
            pawn = warpDoor;

            warpDoor.ExitTransform = exitSpawner.transform;

            if (isWarpDoorUsed)
            {
                warpDoor.OpenDoor();
            }

            warpDoor.SpawnNode = this;
            warpDoor.WarpDoorSpawnNode = this;
        }

        return spawnedObject;
    }

    public void OnWarpDoorUsed()
    {
        isWarpDoorUsed = true;
    }
}
