/*
 * Places the coin at a random x in a band centred on zero, sized from FH times camera aspect times
 * 0.8, then spins it about y at 400 degrees per second.
 */
using System;
using UnityEngine;

public class BlueCoin : MonoBehaviour {
	
	private float angle = 0.0f;
	
	void Start () {
		float screenW = Master.instance.jumper.FH * Camera.main.aspect * 0.8f;
		
		float x = UnityEngine.Random.value * screenW - screenW * .5f;
		
		transform.position = new Vector3(x, transform.position.y, 0);
	}
	
	// Update is called once per frame
	void Update () {
		angle += Time.deltaTime * 400.0f;
		
		if(angle >= 360) {
			angle -= 360;
		}
		
		transform.localRotation = Quaternion.Euler(0, angle, 0);
	}
}
