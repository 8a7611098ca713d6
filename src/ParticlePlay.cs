/*
 * Starts the attached particle system and its emission when enabled, and stops both when disabled.
 */
using UnityEngine;

public class ParticlePlay : MonoBehaviour {

	void OnEnable () {
		GetComponent<ParticleSystem> ().Play ();
		GetComponent<ParticleSystem> ().enableEmission = true;
	}
	void OnDisable () {
		GetComponent<ParticleSystem> ().Stop();
		GetComponent<ParticleSystem> ().enableEmission = false;
	}
}
