using UnityEngine;

/// <summary>
/// Base of the pooled objects; TrashMan sends OnSpawn and OnDespawn.
/// </summary>
public class PoolObject : MonoBehaviour
{
    public virtual void OnSpawn()
    {
    }

    public virtual void OnDespawn()
    {
    }
}
