/*
 * A platform that tweens to depth 0 once the jumper's lowest point rises 0.1 above it, and back to
 * 1.2 when it drops below. After PlayerLanded it shakes for a quarter second and then falls under
 * gravity. State only moves forward, Normal to Shaking to Falling. pos holds the rest position
 * that the shake jitters around and the fall starts from.
 */
using UnityEngine;

public class CrumblingPlatform : MonoBehaviour {
	
	private Vector3 gravity = new Vector3(0, -24, 0);
	
	private bool down = false;
	private float stateTime = 0;
	private Vector3 dir = new Vector3();
	private Vector3 pos;
	
	
	private enum State {
		Normal,
		Shaking,
		Falling
	};
	
	private State state = State.Normal;
	
	private float shakeTime = 0;
	
	void Start () {
		int w = renderer.sharedMaterial.mainTexture.width;
		state = State.Normal;
		iTween.Init(gameObject);
		
		
		transform.position = new Vector3(transform.position.x, transform.position.y, 1.2f);
		
		pos = transform.position;
		stateTime = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		
		stateTime += Time.deltaTime;
		
		switch(state) {
		case State.Normal: {
			// The down flag makes each tween start only once per crossing, instead of restarting
			// every frame.
			if(down) {
				if(Master.instance.jumper.renderer.bounds.min.y < transform.position.y + 0.1f) {
					iTween.MoveTo(gameObject, new Vector3(transform.position.x, transform.position.y, 1.2f), 0.5f);
					down = false;
				}
			
			} else {
				if(Master.instance.jumper.renderer.bounds.min.y >= transform.position.y + 0.1f) {
					iTween.MoveTo(gameObject, new Vector3(transform.position.x, transform.position.y, 0.0f), 0.5f);
					down = true;
				}
			}
			
			pos = transform.position;
			break;
		}	
		case State.Shaking: {
			shakeTime += Time.deltaTime;
			
			if(shakeTime >= 0.05f) {
				// Subtracting keeps the leftover time, so a new offset of up to 0.1 on x and y is
				// chosen every 0.05 seconds.
				shakeTime -= 0.05f;
				transform.position = pos + new Vector3(UnityEngine.Random.value * 1, UnityEngine.Random.value * 1, 0) * 0.1f;
			}
			
			if(stateTime >= 0.25f) {
				state = State.Falling;
			}
			
			break;
		}
		case State.Falling: {
			dir += gravity * Time.deltaTime;
			
			// Fall speed is capped at 25 units per second.
			if(dir.y < -25) {
				dir.y = -25;
			}
			
			pos += dir * Time.deltaTime;
			
			transform.position = pos;
			break;
		}
	}
	}
	
	public void PlayerLanded() {
		if(state == State.Normal) {
			state = State.Shaking;
			stateTime = 0.0f;
		}
	}
}
