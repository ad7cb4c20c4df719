/*
 * Holds the explosion sound statically; init must find the Explosion_AudioSource object before
 * playExplosion is called.
 */
using UnityEngine;

public class SoundManagerC : MonoBehaviour {
	public static AudioSource explosionAudioSource;
	
	public static void init(){
		explosionAudioSource = GameObject.Find("Explosion_AudioSource").GetComponent<AudioSource>();
	}
	
	public static void playExplosion(){
		explosionAudioSource.Play();
	}
}
