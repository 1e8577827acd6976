/*
 * An animal model raises to 0.4 by default, with a 0.2 float amplitude.
 */
using UnityEngine;

public class GridAnimalModel : GridObjectModel
{
    public const float raiseHeight = 0.4f;
    private const float floatAmplitude = .2f;

    public override void RaiseModel(float height = -1f)
    {
        // A height of -1 selects the default raiseHeight.
        ModelSkin.RaiseModel(height != -1f ? height : raiseHeight, floatAmplitude);
    }

    public override void UnraiseModel()
    {
        ModelSkin.UnraiseModel(false);
    }
}
