using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Interactive furniture whose animals sit at anchor points (a bed's pillow, a bath's seat): an
/// animal released on it slides to a free anchor, and its interaction starts when it gets there.
/// It takes as many animals as it has anchors.
/// </summary>
public class InteractiveFurnitureWithAnchor : InteractiveFurniture
{
    private AnimalAnchorPoint[] _anchors;
    private readonly List<AnimalOnGrid> _animalsGoingToAnchor = new List<AnimalOnGrid>();

    private AnimalAnchorPoint[] Anchors
    {
        get
        {
            if (_anchors == null)
            {
                _anchors = GetComponentsInChildren<AnimalAnchorPoint>();
            }
            return _anchors;
        }
    }

    public override bool CanReceiveAnimal(IAnimalObject animal)
    {
        return GetAnchorOf(animal as AnimalOnGrid) != null || GetFreeAnchor() != null;
    }

    /// <summary>
    /// Called by the animal when its slide to the anchor has ended: the interaction of the animals
    /// that were on their way starts.
    /// </summary>
    public void DoAnimalReachedAnchor()
    {
        List<AnimalOnGrid> arrived = new List<AnimalOnGrid>(_animalsGoingToAnchor);
        _animalsGoingToAnchor.Clear();

        for (int i = 0; i < arrived.Count; i++)
        {
            if (arrived[i] != null && IsInteracting(arrived[i]))
            {
                SendOnInteractionStart(arrived[i]);
            }
        }
    }

    protected override void PlaceAnimal(AnimalOnGrid animal, bool animated)
    {
        AnimalAnchorPoint anchor = GetAnchorOf(animal);
        if (anchor == null)
        {
            anchor = GetFreeAnchor();
        }

        if (anchor == null)
        {
            // No seat left: the animal stays where it was dropped.
            SendOnInteractionStart(animal);
            return;
        }

        anchor.AttachAnimal(animal);
        Transform animalPoint = animal.GetAnimal() != null && animal.GetAnimal().AnimalAnchorPoint != null
            ? animal.GetAnimal().AnimalAnchorPoint
            : animal.ObjectDragger.transform;
        Vector3 offset = anchor.GetSnapPosition(animalPoint.position, animal.GetAnimalType());

        if (animated)
        {
            _animalsGoingToAnchor.Add(animal);
            animal.TweenDraggableAnimalToPosition(offset, anchor);
        }
        else
        {
            animal.PlaceDraggableAnimal(offset, anchor);
            SendOnInteractionStart(animal);
        }
    }

    protected override void ReleaseAnimal(AnimalOnGrid animal)
    {
        _animalsGoingToAnchor.Remove(animal);

        AnimalAnchorPoint anchor = GetAnchorOf(animal);
        if (anchor != null)
        {
            anchor.DetachAnimal();
        }
    }

    private AnimalAnchorPoint GetAnchorOf(AnimalOnGrid animal)
    {
        if (animal == null)
        {
            return null;
        }

        for (int i = 0; i < Anchors.Length; i++)
        {
            if (Anchors[i].AttachedAnimal == animal)
            {
                return Anchors[i];
            }
        }
        return null;
    }

    private AnimalAnchorPoint GetFreeAnchor()
    {
        for (int i = 0; i < Anchors.Length; i++)
        {
            if (Anchors[i].Free)
            {
                return Anchors[i];
            }
        }
        return null;
    }
}
