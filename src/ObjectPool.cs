/*
 * Keeps inactive copies of one prefab in a first-in, first-out queue. instantiate reuses the
 * oldest queued object before creating a new one from prefab. recycle deactivates an object and
 * parks it under ObjectPoolManager.instance, which must exist by the time recycle is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool
{
    public GameObject prefab;
    public Queue<GameObject> pool;

    public ObjectPool()
    {
        pool = new Queue<GameObject>();
    }

    public int Count { get { return pool.Count; } }

    public GameObject instantiate(Vector3 position, Quaternion rotation)
    {
        GameObject obj;
        if (pool.Count == 0)
        {
            obj = Object.Instantiate(prefab, position, rotation) as GameObject;
        }
        else
        {
            obj = pool.Dequeue();

            obj.transform.parent = null;
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            obj.SetActiveRecursively(true);
            // Start is sent again as a message because Unity calls it only once per object, which
            // lets reused objects reset themselves; a receiver is optional.
            obj.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
        }

        return obj;
    }

    public void recycle(GameObject obj)
    {
        // Lets components clean up before the object is hidden and queued.
        obj.SendMessage("OnPooledDestroy", SendMessageOptions.DontRequireReceiver);
        obj.SetActiveRecursively(false);
        obj.transform.parent = ObjectPoolManager.instance.gameObject.transform;
        pool.Enqueue(obj);
    }
}
