// Stand-in for TrashMan, the object pool: a real pool keyed by prefab name over the prefabs the host
// registered (Resources). spawn reuses an inactive instance or instantiates one and sends OnSpawn;
// despawn sends OnDespawn and deactivates it. Not the real library.
using System.Collections.Generic;
using UnityEngine;

public static class TrashMan
{
    private static readonly Dictionary<string, Stack<GameObject>> pools = new Dictionary<string, Stack<GameObject>>();
    private static readonly Dictionary<GameObject, string> spawned = new Dictionary<GameObject, string>();
    private static readonly List<KeyValuePair<GameObject, float>> delayed = new List<KeyValuePair<GameObject, float>>();

    static TrashMan()
    {
        EngineLoop.Frame += DespawnDue;
    }

    public static GameObject spawn(string gameObjectName, Vector3? position = null, Quaternion? rotation = null)
    {
        if (!pools.TryGetValue(gameObjectName, out Stack<GameObject> pool))
        {
            pools[gameObjectName] = pool = new Stack<GameObject>();
        }
        GameObject go = null;
        while (pool.Count > 0 && go == null)
        {
            go = pool.Pop();
        }
        bool reused = go != null;
        if (!reused)
        {
            go = (GameObject)Object.Instantiate(Resources.Load(gameObjectName));
            go.SetActive(false);
            spawned[go] = gameObjectName;
        }
        go.transform.position = position ?? Vector3.zero;
        go.transform.rotation = rotation ?? Quaternion.identity;
        go.SetActive(true);
        go.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
        return go;
    }

    public static void despawn(GameObject go)
    {
        if (go == null || !go.activeSelf) return;
        go.SendMessage("OnDespawn", SendMessageOptions.DontRequireReceiver);
        go.SetActive(false);
        if (spawned.TryGetValue(go, out string poolName))
        {
            pools[poolName].Push(go);
        }
        else
        {
            Object.Destroy(go);
        }
    }

    public static void despawnAfterDelay(GameObject go, float delayInSeconds)
    {
        delayed.Add(new KeyValuePair<GameObject, float>(go, Time.time + delayInSeconds));
    }

    private static void DespawnDue()
    {
        foreach (KeyValuePair<GameObject, float> entry in delayed.ToArray())
        {
            if (entry.Value <= Time.time)
            {
                delayed.Remove(entry);
                despawn(entry.Key);
            }
        }
        foreach (GameObject go in new List<GameObject>(spawned.Keys))
        {
            if (go == null) spawned.Remove(go);
        }
    }
}
