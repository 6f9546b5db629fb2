using UnityEngine;

/// <summary>
/// An object an ObjectPool made; Push hides it and hands it back to that pool for reuse.
/// </summary>
public class PoolableObject : MonoBehaviour
{
    /// <summary>
    /// Set by the pool that instantiated this object.
    /// </summary>
    public ObjectPool pool;

    public virtual void Push()
    {
        gameObject.SetActive(false);
        if (pool != null)
        {
            pool.Push(this);
        }
    }
}
