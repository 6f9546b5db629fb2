using UnityEngine;

/// <summary>
/// Marks the coin effect child of a block, which Block looks up in Awake.
/// </summary>
public class GenCoin : MonoBehaviour
{
}
