/*
 * Empty component whose only effect is to require a BoxCollider2D on its object.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class Teleporter : MonoBehaviour
{
}
