/*
 * Spins a pickup coin about y at 200 degrees per second. While the jumper's coin booster is on and
 * the jumper is within FH, it slides the coin toward the jumper. Picked spawns a pooled pickup
 * effect unless quality is Low.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	
	public GameObject pickUpEffect = null;
	
	public int amount = 1;
	
	void Start () {
		int w = renderer.sharedMaterial.mainTexture.width;
	}
	
	private float angle = 0.0f;
	
	// Update is called once per frame
	void Update () {
		angle += 200 * Time.deltaTime;
		if(angle > 360) {
			angle -= 360;
		}
		
		transform.rotation = Quaternion.Euler(0, angle, 0);
		
		if(Master.instance.jumper.CoinBoosterEnabled){
			float distance = Vector3.Distance(transform.position, Master.instance.jumper.transform.position);
			if(distance <= Master.instance.jumper.FH){
		
				//find the vector pointing from our position to the jumper
				Vector3 dir = (Master.instance.jumper.transform.position - transform.position);
				
				// Only the x part is kept, so the coin drifts sideways at 1 unit per second and
				// never changes height or depth.
				dir.y=0;
				dir.z=0;
				
				//normalize the direction vector to make it of length 1 and thus independendant of distance
				dir = dir.normalized;
				
				transform.position += dir * Time.deltaTime * 1.0f;
			}
		}
	}
	
	public void Picked() {
		if(pickUpEffect != null && Master.instance.quality != Master.Quality.Low) {
			ObjectPoolManager.createPooled(pickUpEffect, transform.position, pickUpEffect.transform.rotation);
		}
	}
}
