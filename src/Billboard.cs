/*
 * Each frame turns the object toward the main camera, keeping its starting rotation as an offset.
 * With yLock it turns only about the vertical axis.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
	public bool yLock = true;
	
	private Quaternion origRot;
	
	void Start() {
		origRot = transform.rotation;
	}

	void Update () {
		Vector3 dir = Camera.main.transform.position - transform.position;
		
		if(yLock) {
			dir.y = 0;
		}
		
		dir.Normalize();
		
		transform.rotation = Quaternion.LookRotation( dir ) * origRot; 
	}
}
