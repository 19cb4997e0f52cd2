using UnityEngine;

/// <summary>
/// Holds no fields or methods; only its presence on an object counts.
/// </summary>
public class VisibleCollider : MonoBehaviour
{
}
