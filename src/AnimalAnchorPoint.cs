/*
 * Marks a grid spot where one animal can be attached. AttachAnimal and DetachAnimal track whether
 * the spot is taken, and GetSnapPosition gives a snap offset from either the adult or the junior
 * anchor transform.
 */
using UnityEngine;

public class AnimalAnchorPoint : MonoBehaviour
{
    public int anchorId;

    [SerializeField]
    private Transform adultAnimalAnchor;

    [SerializeField]
    private Transform juniorAnimalAnchor;

    private bool free = true;

    public bool Free {
        get {
            return free;
        }
        private set {
            free = value;
        }
    }

    public AnimalOnGrid AttachedAnimal {
        get;
        private set;
    }

    /// <summary>
    /// Returns the chosen anchor's world position minus the given vector. For an anchor at (2,0,0)
    /// and a given (0.5,0,0), it returns (1.5,0,0).
    /// </summary>
    public Vector3 GetSnapPosition(Vector3 childToSnapPosition, AnimalType animalType)
    {
        Transform anchorToUse = GetAnimalTransform(animalType);
        return anchorToUse.position - childToSnapPosition;
    }

    public void AttachAnimal(AnimalOnGrid animal) {
        Free = false;
        AttachedAnimal = animal;
    }

    public void DetachAnimal() {
        Free = true;
        AttachedAnimal = null;
    }

    /// <summary>
    /// Falls back to the adult anchor when the type is not Junior or when no junior anchor is
    /// assigned.
    /// </summary>
    private Transform GetAnimalTransform(AnimalType animalType) {
        Transform anchor = adultAnimalAnchor;
        if (animalType == AnimalType.Junior && juniorAnimalAnchor != null) {
            anchor = juniorAnimalAnchor;
        }
        return anchor;
    }
}
