using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// Reuses inactive copies of one prefab and instantiates a new copy when none is waiting.
/// </summary>
[Serializable]
public class ObjectPool
{
    public PoolableObject prefab;

    private Queue<PoolableObject> waiting = new Queue<PoolableObject>();

    public ObjectPool(PoolableObject prefab)
    {
        this.prefab = prefab;
    }

    /// <summary>
    /// A reused object is re-activated, so its OnEnable resets it; a new one runs Awake and OnEnable.
    /// </summary>
    public PoolableObject PopObject()
    {
        if (waiting.Count > 0)
        {
            PoolableObject obj = waiting.Dequeue();
            obj.gameObject.SetActive(true);
            return obj;
        }
        PoolableObject made = Object.Instantiate(prefab);
        made.pool = this;
        return made;
    }

    public void Push(PoolableObject obj)
    {
        waiting.Enqueue(obj);
    }
}
