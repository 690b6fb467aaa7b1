/*
 * Holds a booster's settings: whether it affects speed or coins, plus its amount and probability.
 */
using UnityEngine;

public class Booster : MonoBehaviour {
	
	public enum Type {
		Speed,
		Coin
	};
	
	public Type type = Type.Speed;
	public float amount = 1.0f;
	public float probability = 1.0f;
	
	void Start() {
		int w = renderer.sharedMaterial.mainTexture.width;
	}

	// Update is called once per frame
	void Update () {
		
	}
}
