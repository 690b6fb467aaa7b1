/*
 * Plays the explosion clip and starts looping background music at startup, then plays either the
 * explosion or the rocket clip, picked at random, whenever a touch begins or the A key is
 * released.
 */
using System;
using UnityEngine;

public class SoundTester : MonoBehaviour {			 
	public AudioClip explosionSound;  
	public AudioClip rocketSound;
	public AudioClip bgSound;
	
	void Start () {
		So.instance.playSound(explosionSound);
		So.instance.playBGMusic(bgSound, 1, true);
	}
		
	// Update is called once per frame
	void Update () {
		
		bool playSound = false;
		
		for(int i = 0; i < Input.touchCount; i++){
			
			if(Input.GetTouch(i).phase == TouchPhase.Began){
				Debug.Log("playing sound");
				playSound = true;
				break;
			}
		}
		
		if(playSound || Input.GetKeyUp(KeyCode.A)){
			if(UnityEngine.Random.Range(0, 100)%2 == 0){
				So.instance.playSound(explosionSound);
			} else {
				So.instance.playSound(rocketSound);
			}
		}
	}
}
