/*
 * Holds two particle effects under one transform, one for animal targets and one for all others.
 * Play and Stop pick one of them by the flag, while SetEnabled activates or deactivates both
 * objects together.
 */
using UnityEngine;

public class ScanParticles : MonoBehaviour {
    [SerializeField] private ParticleSystem standardParticles;
    [SerializeField] private ParticleSystem animalParticles;

    public void SetPositionAndRotation(Vector3 position, Quaternion rotation) {
        transform.position = position;
        transform.rotation = rotation;
    }

    public void SetEnabled(bool enabled) {
        standardParticles.gameObject.SetActive(enabled);
        animalParticles.gameObject.SetActive(enabled);
    }

    public void Play(bool isAnimalTarget) {
        ParticleSystem selected = isAnimalTarget ? animalParticles : standardParticles;
        selected.Play();
    }

    public void Stop(bool isAnimalTarget) {
        ParticleSystem selected = isAnimalTarget ? animalParticles : standardParticles;
        selected.Stop();
    }
}
