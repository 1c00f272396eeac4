// Stands in for the LoopScrollRect plug-in's object pool (ResourceManager): named pools of inactive prefab clones.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PoolInflationType
{
    INCREMENT,
    DOUBLE
}

public class ResourceManager : MonoBehaviour
{
    class Pool
    {
        public GameObject prefab;
        public PoolInflationType inflation;
        public int size;
        public readonly Stack<GameObject> free = new Stack<GameObject>();
    }

    static ResourceManager instance;

    public static ResourceManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("ResourceManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ResourceManager>();
            }
            return instance;
        }
    }

    readonly Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

    /// <summary>A second call for a pool that exists keeps the first one.</summary>
    public void InitPoolByPrefab(string poolName, GameObject prefab, int initialSize, PoolInflationType type)
    {
        if (pools.ContainsKey(poolName)) return;
        var pool = new Pool { prefab = prefab, inflation = type };
        pools.Add(poolName, pool);
        grow(poolName, pool, initialSize);
    }

    /// <summary>Hands out an active object; a pool nobody set up is made from the Resources prefab of that name.</summary>
    public GameObject GetObjectFromPool(string poolName)
    {
        Pool pool;
        if (!pools.TryGetValue(poolName, out pool))
        {
            InitPoolByPrefab(poolName, Resources.Load<GameObject>(poolName), 1, PoolInflationType.INCREMENT);
            pool = pools[poolName];
        }
        if (pool.free.Count == 0)
        {
            grow(poolName, pool, pool.inflation == PoolInflationType.DOUBLE ? Math.Max(1, pool.size) : 1);
        }
        var obj = pool.free.Pop();
        obj.GetComponent<PoolObject>().isPooled = false;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>Deactivates the object and keeps it under the pool manager until it is handed out again.</summary>
    public void ReturnObjectToPool(GameObject obj)
    {
        var poolObject = obj.GetComponent<PoolObject>();
        poolObject.isPooled = true;
        obj.SetActive(false);
        obj.transform.SetParent(transform, false);
        pools[poolObject.poolName].free.Push(obj);
    }

    void grow(string poolName, Pool pool, int count)
    {
        for (int i = 0; i < count; i++)
        {
            var obj = Instantiate(pool.prefab);
            obj.name = poolName;
            var poolObject = obj.AddComponent<PoolObject>();
            poolObject.poolName = poolName;
            poolObject.isPooled = true;
            obj.SetActive(false);
            obj.transform.SetParent(transform, false);
            pool.free.Push(obj);
            pool.size++;
        }
    }
}
