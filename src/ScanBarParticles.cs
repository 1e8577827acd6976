/*
 * Plays the attached particle system whenever the object is enabled and stops it when disabled.
 */
using UnityEngine;

public class ScanBarParticles : MonoBehaviour {

    private ParticleSystem particles;

    private void Awake() {
        particles = GetComponent<ParticleSystem>();
    }

    private void OnEnable() {
        particles.Play();
    }

    private void OnDisable() {
        particles.Stop();
    }
}
