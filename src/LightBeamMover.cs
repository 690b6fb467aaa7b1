using UnityEngine;

public class LightBeamMover : MonoBehaviour {
	
float posOffset = 2.5f;
	
	// Use this for initialization
	void Start () {
		int texSize=renderer.sharedMaterial.mainTexture.width;
		renderer.material.SetFloat("_Speed", Random.value * 2 - 1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
