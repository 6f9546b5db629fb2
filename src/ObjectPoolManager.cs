using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the block pools (one per block type) and the fragment pool of the scene.
/// </summary>
public class ObjectPoolManager : MonoBehaviour
{
    static ObjectPoolManager instance;
    public static ObjectPoolManager Instance { get { return instance; } }

    public List<ObjectPool> blockPoolList = new List<ObjectPool>();
    public ObjectPool fragmentPool;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
}
