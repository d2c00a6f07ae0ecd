/*
 * Spawns a pawn from the factory at this node and can attach a controller to it. The pawn's x
 * scale is multiplied by the node's x scale. When enabled, a controller object is requested and
 * possesses the pawn. The pawn is then linked back to this node, OnSpawnComplete fires, and
 * copyable components may be piped onto the pawn.
 */
using UnityEngine;

public class ControllerSpawnNode : SpawnNode {
    [SerializeField]
    [StringAsEnumAttribute(typeof(eFactoryObjects))]
    private string controllerType;
    [SerializeField]
    private bool shouldSpawnController = true;

    public eFactoryObjects ControllerType {
        // Enum.Parse runs on every read and throws if the stored string is not an eFactoryObjects
        // member name.
        get { return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), controllerType); }
        set { controllerType = value.ToString(); }
    }

    public bool ShouldSpawnController {
        get { return shouldSpawnController; }
        set { shouldSpawnController = value; }
    }

    /// <summary>
    /// Spawn a remote controlled pawn here and pass it's scale to it's controller
    /// </summary>
    /// <param name="forceSpawn">if set to <c>true</c> force spawn.</param>
    public override GameObject Spawn(bool forceSpawn = false) {
        if (forceSpawn || ShouldSpawn()) {
            GameObject pawnGO = FactoryDatabase.Instance.RequestObjectFromFactory(SpawnType, true);
            pawnGO.transform.position = transform.position;
            // A node with x scale -1 negates the pawn's x scale, mirroring it. The pawn's y and z
            // scale are left unchanged.
            pawnGO.transform.localScale = new Vector3(pawnGO.transform.localScale.x * transform.localScale.x, pawnGO.transform.localScale.y, pawnGO.transform.localScale.z);


            if (ShouldSpawnController) {
                GameObject controllerGO = FactoryDatabase.Instance.RequestObjectFromFactory(ControllerType, true);


                // Probably a bit wrong that we're getting the pawn THIS way.
                var charPawn = pawnGO.GetComponent<CharacterPawn>();
                var cont = controllerGO.GetComponent<PawnController>();
                // If either component is missing, possession is skipped, but the requested
                // controller object is still active.
                if (cont != null && charPawn != null) {
                    cont.PossessPawn(charPawn);
                }
            }

            pawn = pawnGO.GetComponent<Pawn>();
            pawn.SpawnNode = this;

            // Listeners run before PipeCopyableComponents, so they see the pawn before components
            // are piped.
            if (OnSpawnComplete != null) {
                OnSpawnComplete(pawnGO, this);
            }

            if (pipeCopyableComponents) {
                PipeCopyableComponents(pawnGO);
            }
            return pawnGO;
        }

        return null;
    }
}
