/*
 * Slides a newly spawned character along a quadratic Bezier curve before handing it to a
 * controller. Spawn takes a pawn and a controller from the factories and places the pawn at the
 * node. It then resets the progress value. Each Update advances that progress and moves the pawn
 * along the curve. When progress reaches 1, the controller possesses the pawn, OnSpawnComplete
 * fires, and both references are cleared. Only one pawn is tracked at a time.
 */
using UnityEngine;

public class BezierControllerSpawn : ControllerSpawnNode {
    private PawnController controller;
    private CharacterPawn characterPawn;

    [SerializeField]
    private Vector2 bezierMiddle = Vector2.one;
    [SerializeField]
    private Vector2 bezierEnd = Vector2.one * 2f;
    [SerializeField]
    private float slideSpeed = 1f;

    private float currentPercentage = 0f;

    protected override void Update() {
        base.Update();

        if (characterPawn == null) {
            return;
        }

        // With slideSpeed 2 the slide lasts 0.5 seconds. The value is not clamped, so on the last
        // frame it can pass slightly above 1.
        currentPercentage += Time.deltaTime * slideSpeed;
        characterPawn.transform.position = PointOnBezier(currentPercentage);

        if (currentPercentage >= 1f) {



            if (controller != null) {
                controller.PossessPawn(characterPawn);
            }

            if (OnSpawnComplete != null) {
                OnSpawnComplete(characterPawn.gameObject, this);
            }

            // Clearing characterPawn makes later Updates return at the null check, so the pawn is
            // no longer moved.
            characterPawn = null;
            controller = null;
        }

    }

    public override GameObject Spawn(bool forceSpawn = false) {
        if (forceSpawn || ShouldSpawn()) {
            GameObject pawnGO = FactoryDatabase.Instance.RequestObjectFromFactory(SpawnType, true);

            pawnGO.transform.position = transform.position;

            pawn = pawnGO.GetComponent<Pawn>();
            pawn.SpawnNode = this;
            characterPawn = pawnGO.GetComponent<CharacterPawn>();

            GameObject controllerGO = FactoryDatabase.Instance.RequestObjectFromFactory(ControllerType, true);
            controller = controllerGO.GetComponent<PawnController>();
            currentPercentage = 0f;

            if (pipeCopyableComponents) { 
                PipeCopyableComponents(pawnGO);    
            }

            return pawnGO;
        }

        return null;
    }

    private Vector2 PointOnBezier(float delta) {
        // All three curve points are offset from the node's current position, so moving the node
        // moves the whole path.
        Vector2 point1 = (Vector2)transform.position;
        return MathUtilities.PointOnBezier(point1,  point1 + bezierMiddle, point1 + bezierEnd, delta);
    }
}
