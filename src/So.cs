/*
 * The sound manager: plays effects and the looping background music through its audio sources.
 */
using UnityEngine;

public class So : MonoBehaviour {
	
	public static So instance;
	
	private AudioSource effects;
	private AudioSource music;
	
	void Awake() {
		instance = this;
		effects = gameObject.AddComponent<AudioSource>();
		music = gameObject.AddComponent<AudioSource>();
	}
	
	public void playSound(AudioClip clip) {
		effects.PlayOneShot(clip);
	}
	
	public void playSound(AudioClip clip, Vector3 position) {
		effects.PlayOneShot(clip);
	}
	
	public void playBGMusic(AudioClip clip, float volume, bool loop) {
		music.clip = clip;
		music.volume = volume;
		music.loop = loop;
		music.Play();
	}
}
