/*
 * An enemy that swings left and right along a sine wave around x 0 and faces the way it moves. Die
 * turns off its collider and throws it up and sideways to fall while spinning. Each frame it also
 * checks whether it sits above the screen top but within 2 FH above the jumper. When it does,
 * OnGUI draws an arrow at its x along the top edge.
 */
using System;
using UnityEngine;

public class Enemy : MonoBehaviour {
	
	private Vector3 gravity = new Vector3(0, -24, 0);
	
	private Vector3 dir = new Vector3();
	private Vector3 pos;
	private float speed = 3.0f;
	private float prevPosX = 0.0f;
	
	private enum State {
		Normal,
		Dying
	};
	
	Vector3 origPos;
	float maxDelta;
	float time;
	
	State state = State.Normal;
	
	public Texture2D arrowTexture;
	
	
	Vector3 screenPos;
	
	bool alert = false;
	
	void Start () {
		Renderer childRenderer = GetComponentInChildren<Renderer>();
		int w = childRenderer.sharedMaterial.mainTexture.width;
		
		float maxDistance = Master.instance.jumper.FH * Camera.main.aspect * 0.8f;
		
		pos = transform.position;
		origPos = transform.position;
		origPos.x = 0.0f;
		prevPosX = 0.0f;
		// The swing amplitude is half the band width, so it covers the whole band. The random
		// phase keeps enemies out of step.
		maxDelta = maxDistance/2;
		time = UnityEngine.Random.value * Mathf.PI * 2;
		
		collider.enabled = true;
		
		state = State.Normal;
		
		transform.localRotation = Quaternion.identity;
	}
	
	// Update is called once per frame
	void Update () {
		switch(state) {
		case State.Normal: {
			time += Time.deltaTime;
			pos.x = origPos.x + Mathf.Sin(time * speed) * maxDelta;
			
			// Only the sign is used. On the first frame the comparison is against 0.
			float deltaX = (pos.x - prevPosX) / Time.deltaTime;
			
			prevPosX = pos.x;
			
			//face the right direction
		
			if(deltaX < 0) {
				transform.rotation = Quaternion.Euler(0, 90, 0);
			} else {
				transform.rotation = Quaternion.Euler(0, -90, 0);
			}
			
			transform.position = pos;
			break;
		}	
		case State.Dying: {
			dir += gravity * Time.deltaTime;
			
			if(dir.y < -20) {
				dir.y = -20;
			}
			
			pos += dir * Time.deltaTime;
			
			transform.position = pos;
			
			transform.localRotation = Quaternion.Euler(0, 0, Time.time * 200);
			break;
		}
	}
		
		screenPos = Camera.main.WorldToScreenPoint(transform.position);
		
		// Flipped into GUI coordinates, where y grows downward, so a negative value means the
		// enemy is above the screen.
		screenPos.y = Screen.height-screenPos.y;
		
		alert = false;

		if(screenPos.y < 0) {
			if(transform.position.y > Master.instance.jumper.transform.position.y) {
				if(transform.position.y < Master.instance.jumper.transform.position.y + Master.instance.jumper.FH * 2) {
					alert = true;
				}
			}
		}
	}
	
	public void Die() {
		collider.enabled = false;
		state = State.Dying;
		dir.y = 20;
		dir.x = UnityEngine.Random.value * 7;
	}
	
	
	public void Init(int blockIdx) {
		float minSpeed = 0.6f;
		
		// For example, blockIdx 5 gives a top of 1.1, so speed lies between 0.6 and 1.1. The cap
		// of 2.0 is reached at blockIdx 14.
		float maxSpeed = minSpeed + blockIdx * 0.1f;
		
		if(maxSpeed > 2.0f) {
			maxSpeed = 2.0f;
		}
		
		
		speed = minSpeed + UnityEngine.Random.value * (maxSpeed-minSpeed);
	}
	
	void OnGUI() {
		if(alert) {
			GUI.DrawTexture(new Rect(screenPos.x - 32, 0, 128, 128), arrowTexture);
		}
	}
}
