using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of each pooled prefab under this object and hands them out on request,
/// so level objects are reused instead of created and destroyed.
/// </summary>
public class EasyObjectPool : MonoBehaviour
{
    public enum PoolNames
    {
        PARALAX_ITEM,
        POWERUP,
        UNICORN_FX,
        LETTERS,
        COINS,
        GEMS,
        PLATFORM,
        BREAKABLE_PLATFORM,
        ENEMY,
        LASER
    }

    [Serializable]
    public class PoolInfo
    {
        public PoolNames poolName;
        public GameObject prefab;
        public int poolSize;
    }

    /// <summary>
    /// One pool: the copies not in use wait in availableObjStack.
    /// </summary>
    public class Pool
    {
        public PoolNames poolName;
        public GameObject prefab;
        public Stack<PoolObject> availableObjStack = new Stack<PoolObject>();
    }

    public static EasyObjectPool instance;

    public PoolInfo[] poolInfo;

    private Dictionary<PoolNames, Pool> _pools = new Dictionary<PoolNames, Pool>();
    private Transform _transform;

    void Awake()
    {
        instance = this;
        _transform = transform;

        for (int i = 0; i < poolInfo.Length; i++)
        {
            Pool pool = new Pool();
            pool.poolName = poolInfo[i].poolName;
            pool.prefab = poolInfo[i].prefab;
            _pools[pool.poolName] = pool;

            for (int j = 0; j < poolInfo[i].poolSize; j++)
            {
                PoolObject po = CreateObject(pool);
                po.gameObject.SetActive(false);
                po.transform.parent = _transform;
                pool.availableObjStack.Push(po);
            }
        }
    }

    private PoolObject CreateObject(Pool pool)
    {
        GameObject go = (GameObject)Instantiate(pool.prefab);
        go.name = pool.prefab.name;
        PoolObject po = go.GetComponent<PoolObject>();
        if (po == null)
        {
            po = go.AddComponent<PoolObject>();
        }
        po.poolName = pool.poolName;
        return po;
    }

    public Pool GetPool(PoolNames poolName)
    {
        Pool pool;
        _pools.TryGetValue(poolName, out pool);
        return pool;
    }

    /// <summary>
    /// Takes a copy out of the pool (a new one when the pool is empty), unparented, placed and
    /// active. A zero quaternion (new Quaternion(), default) counts as no rotation.
    /// </summary>
    public GameObject GetObjectFromPool(PoolNames poolName, Vector3 position, Quaternion rotation = default(Quaternion))
    {
        Pool pool = GetPool(poolName);
        if (pool == null)
        {
            Debug.LogError("No pool named " + poolName);
            return null;
        }

        PoolObject po = null;
        // Copies destroyed while out of the pool (e.g. by Engine.Reset) are skipped.
        while (po == null && pool.availableObjStack.Count > 0)
        {
            po = pool.availableObjStack.Pop();
        }
        if (po == null)
        {
            po = CreateObject(pool);
        }

        if (rotation.x == 0 && rotation.y == 0 && rotation.z == 0 && rotation.w == 0)
        {
            rotation = Quaternion.identity;
        }

        GameObject go = po.gameObject;
        Transform t = go.transform;
        t.parent = null;
        t.position = position;
        t.rotation = rotation;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Deactivates the object and keeps it under the pool. Objects that came from no pool are
    /// destroyed.
    /// </summary>
    public void ReturnObjectToPool(GameObject go)
    {
        PoolObject po = go.GetComponent<PoolObject>();
        Pool pool = (po != null) ? GetPool(po.poolName) : null;
        if (pool == null)
        {
            Debug.LogWarning(go.name + " is not from a pool, destroying it");
            Destroy(go);
            return;
        }

        go.SetActive(false);
        go.transform.parent = _transform;
        if (!pool.availableObjStack.Contains(po))
        {
            pool.availableObjStack.Push(po);
        }
    }
}

/// <summary>
/// Marks a copy made by EasyObjectPool with the pool it goes back to.
/// </summary>
public class PoolObject : MonoBehaviour
{
    public EasyObjectPool.PoolNames poolName;
}
