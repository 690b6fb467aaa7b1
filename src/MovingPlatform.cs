/*
 * A special platform that swings from side to side across the level's band around x 0. Init sets
 * its speed from the block index, as Enemy.Init does.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour {
	
	private float speed = 1.0f;
	private float maxDelta;
	private float time;
	
	void Start() {
		maxDelta = Master.instance.jumper.FH * Camera.main.aspect * 0.8f / 2;
		time = Random.value * Mathf.PI * 2;
	}
	
	void Update() {
		time += Time.deltaTime;
		transform.position = new Vector3(Mathf.Sin(time * speed) * maxDelta, transform.position.y, transform.position.z);
	}
	
	public void Init(int blockIdx) {
		float minSpeed = 0.6f;
		float maxSpeed = Mathf.Min(minSpeed + blockIdx * 0.1f, 2.0f);
		speed = minSpeed + Random.value * (maxSpeed - minSpeed);
	}
}
