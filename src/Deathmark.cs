using UnityEngine;

/// <summary>
/// Marks the death mark child of a box; Damaged switches its GameObject on and off.
/// </summary>
public class Deathmark : MonoBehaviour
{
}
