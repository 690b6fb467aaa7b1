/*
 * Builds a wide platform out of pooled pieces picked at random from platforms and parented under
 * this object. There are two pieces for Two, three for Three, and two outer pieces with an empty
 * middle for TwoWithHole. OnPooledDestroy hands all the children back to the pool. Start calls it
 * first when children are already present, so a reused object never stacks a new layout on the old
 * one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BigPlatformController : MonoBehaviour {
	
		public enum BigPlatformType {
			Two,
			Three,
			TwoWithHole
		}
	
		public BigPlatformType bigPlatformType = BigPlatformType.Two;
	
		public List<GameObject> platforms;
	
	void Start () {
	
		// A reused object may still carry the pieces from its last layout, so they are returned to
		// the pool before new ones are made.
		if(transform.GetChildCount() > 0){
			OnPooledDestroy();
		}
		
		GameObject platformPrefab = null;
		GameObject platformObject = null;
	
		switch(bigPlatformType){
		case BigPlatformType.Two:
		
			// The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1
			// can be picked. An empty list throws here.
			platformPrefab = platforms[UnityEngine.Random.Range(0, platforms.Count)];
			// Each piece is created at the origin, then parented and placed through localPosition,
			// so its final spot is relative to this object.
			platformObject = ObjectPoolManager.createPooled(platformPrefab, new Vector3(0, 0, 0), platformPrefab.transform.rotation);
			platformObject.transform.parent = transform;
			// Two pieces sit at local x -1 and 1. All pieces share z 1.2 and the same layer.
			platformObject.transform.localPosition = new Vector3(-1.0f, 0, 1.2f);
			platformObject.layer = 9;
		
			platformPrefab = platforms[UnityEngine.Random.Range(0, platforms.Count)];
			platformObject = ObjectPoolManager.createPooled(platformPrefab, new Vector3(0, 0, 0), platformPrefab.transform.rotation);
			platformObject.transform.parent = transform;
			platformObject.transform.localPosition = new Vector3(1.0f, 0, 1.2f);
			platformObject.layer = 9;
		
			break;
		case BigPlatformType.Three:
			
			// Three pieces sit 2 units apart, at local x -2, 0 and 2.
			platformPrefab = platforms[UnityEngine.Random.Range(0, platforms.Count)];
			platformObject = ObjectPoolManager.createPooled(platformPrefab, new Vector3(0, 0, 0), platformPrefab.transform.rotation);
			platformObject.transform.parent = transform;
			platformObject.transform.localPosition = new Vector3(-2.0f, 0, 1.2f);
			platformObject.layer = 9;
		
			platformPrefab = platforms[UnityEngine.Random.Range(0, platforms.Count)];
			platformObject = ObjectPoolManager.createPooled(platformPrefab, new Vector3(0, 0, 0), platformPrefab.transform.rotation);
			platformObject.transform.parent = transform;
			platformObject.transform.localPosition = new Vector3(0, 0, 1.2f);
			platformObject.layer = 9;
		
			platformPrefab = platforms[UnityEngine.Random.Range(0, platforms.Count)];
			platformObject = ObjectPoolManager.createPooled(platformPrefab, new Vector3(0, 0, 0), platformPrefab.transform.rotation);
			platformObject.transform.parent = transform;
			platformObject.transform.localPosition = new Vector3(2.0f, 0, 1.2f);
			platformObject.layer = 9;
			
			break;
		
		case BigPlatformType.TwoWithHole:
			// Same outer positions as Three, with no piece at x 0, which leaves a gap in the
			// middle.
			platformPrefab = platforms[UnityEngine.Random.Range(0, platforms.Count)];
			platformObject = ObjectPoolManager.createPooled(platformPrefab, new Vector3(0, 0, 0), platformPrefab.transform.rotation);
			platformObject.transform.parent = transform;
			platformObject.transform.localPosition = new Vector3(-2.0f, 0, 1.2f);
			platformObject.layer = 9;
		
			platformPrefab = platforms[UnityEngine.Random.Range(0, platforms.Count)];
			platformObject = ObjectPoolManager.createPooled(platformPrefab, new Vector3(0, 0, 0), platformPrefab.transform.rotation);
			platformObject.transform.parent = transform;
			platformObject.transform.localPosition = new Vector3(2.0f, 0, 1.2f);
			platformObject.layer = 9;
			
			break;
		}
	
	}

	void Update () {
	
	}
	
	void OnPooledDestroy() {
		
		// Children are gathered into a list before any is handed back, so the index loop does not
		// depend on what destroyPooled does to the hierarchy.
		List<GameObject> childObjects = new List<GameObject>();
		for(int i=0; i < transform.GetChildCount(); i++) {
			childObjects.Add(transform.GetChild(i).gameObject);
		}
		
		foreach(GameObject obj in childObjects) {
			ObjectPoolManager.destroyPooled(obj);
		}
	}
}
