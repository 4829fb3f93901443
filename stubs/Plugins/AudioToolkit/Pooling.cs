// Small working replacement for the Audio Toolkit's pooling types, written from this project's
// callers: an instance of a prefab that carries a PoolableObject, once destroyed through the pool,
// is kept inactive and handed out again by the next Instantiate of that prefab.
using System.Collections.Generic;
using UnityEngine;

public class PoolableObject : MonoBehaviour
{
    internal GameObject prefab;

    /// <summary>Counts the returns to the pool, so that old references can tell the object was reused.</summary>
    internal int usageCount;
}

public static class ObjectPoolController
{
    private static readonly Dictionary<GameObject, Stack<PoolableObject>> _pools = new Dictionary<GameObject, Stack<PoolableObject>>();

    public static GameObject Instantiate(GameObject prefab)
    {
        return Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    /// <summary>An inactive instance from the prefab's pool, made active at the place, or a new one.</summary>
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        Stack<PoolableObject> pool;
        if (_pools.TryGetValue(prefab, out pool))
        {
            while (pool.Count > 0)
            {
                PoolableObject pooled = pool.Pop();
                if (pooled != null)
                {
                    pooled.transform.position = position;
                    pooled.transform.rotation = rotation;
                    pooled.gameObject.SetActive(true);
                    return pooled.gameObject;
                }
            }
        }

        return Create(prefab, position, rotation, prefab);
    }

    public static GameObject InstantiateWithoutPool(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        return Create(prefab, position, rotation, null);
    }

    /// <summary>A pooled instance goes back to its pool; anything else is destroyed.</summary>
    public static void Destroy(GameObject obj)
    {
        PoolableObject poolable = obj.GetComponent<PoolableObject>();
        if (poolable == null || poolable.prefab == null)
        {
            Object.Destroy(obj);
        }
        else if (obj.activeSelf)
        {
            poolable.usageCount++;
            obj.SetActive(false);
            _pools[poolable.prefab].Push(poolable);
        }
    }

    /// <summary>A prefab is an inactive template, so its instance is made active.</summary>
    private static GameObject Create(GameObject prefab, Vector3 position, Quaternion rotation, GameObject pool)
    {
        var instance = (GameObject)Object.Instantiate(prefab, position, rotation);
        PoolableObject poolable = instance.GetComponent<PoolableObject>();
        if (poolable != null)
        {
            poolable.prefab = pool;
            if (pool != null && !_pools.ContainsKey(pool))
            {
                _pools[pool] = new Stack<PoolableObject>();
            }
        }

        instance.SetActive(true);
        return instance;
    }
}

/// <summary>A reference that reads null once its object is destroyed or has gone back to its pool.</summary>
public class PoolableReference<T> where T : Component
{
    private T _reference;
    private int _usageCount;

    public void Set(T reference, bool allowNonePoolable)
    {
        _reference = reference;
        PoolableObject poolable = reference != null ? reference.GetComponent<PoolableObject>() : null;
        _usageCount = poolable != null ? poolable.usageCount : 0;
    }

    public T Get()
    {
        if (_reference == null)
        {
            return null;
        }

        PoolableObject poolable = _reference.GetComponent<PoolableObject>();
        return poolable != null && poolable.usageCount != _usageCount ? null : _reference;
    }
}

public class HashSet_Flash<T> : HashSet<T>
{
}
