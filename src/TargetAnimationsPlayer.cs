/*
 * Plays the default clip of every Animation in the serialized list, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetAnimationsPlayer : MonoBehaviour {

    [SerializeField]
    private List<Animation> animations;

    public void PlayAnimations()
    {
        for(int i = 0; i < animations.Count; i++)
        {
            animations[i].Play();
        }

    }
}
