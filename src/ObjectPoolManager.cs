/*
 * Hands out objects from one ObjectPool per prefab, making the pool on first use, and takes them
 * back. Its own object holds the recycled objects; a new scene starts with new pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolManager : MonoBehaviour {
	
	public static ObjectPoolManager instance;
	
	private Dictionary<GameObject, ObjectPool> pools = new Dictionary<GameObject, ObjectPool>();
	private Dictionary<GameObject, ObjectPool> poolOfObject = new Dictionary<GameObject, ObjectPool>();
	
	void Awake() {
		instance = this;
	}
	
	public static GameObject createPooled(GameObject prefab, Vector3 position, Quaternion rotation) {
		ObjectPool pool;
		if (!instance.pools.TryGetValue(prefab, out pool)) {
			pool = new ObjectPool();
			pool.prefab = prefab;
			instance.pools.Add(prefab, pool);
		}
		GameObject obj = pool.instantiate(position, rotation);
		instance.poolOfObject[obj] = pool;
		return obj;
	}
	
	public static void destroyPooled(GameObject obj) {
		ObjectPool pool;
		if (instance.poolOfObject.TryGetValue(obj, out pool)) {
			pool.recycle(obj);
		} else {
			Destroy(obj);
		}
	}
}
