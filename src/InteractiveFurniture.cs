using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The part of a piece of furniture that animals can be put in (up to maxAnimals at once). An
/// animal dragged over the furniture is added to it; once released there the interaction starts
/// (OnInteractionStart: the shower runs, the chair rocks...), and it finishes when the animal is
/// picked up or leaves.
/// </summary>
public class InteractiveFurniture : MonoBehaviour, IInteractiveFurniture
{
    [SerializeField]
    private int maxAnimals = 1;
    /// <summary>
    /// A shower or a bath: the animals in it have a shower (and may dance under it).
    /// </summary>
    [SerializeField]
    private bool animalsHaveShower;

    private readonly List<IAnimalObject> _animals = new List<IAnimalObject>();
    private readonly List<AnimalOnGrid> _interactingAnimals = new List<AnimalOnGrid>();
    private GridObject _gridObject;
    private Grid.Position _lastFurniturePosition;
    private bool _lastFurniturePositionKnown;

    public event Action<AnimalOnGrid> OnInteractionStart;
    public event Action<AnimalOnGrid> OnInteractionFinish;

    public bool HasAnimal
    {
        get { return _animals.Count > 0; }
    }

    protected GridObject FurnitureGridObject
    {
        get
        {
            if (_gridObject == null)
            {
                _gridObject = GetComponent<GridObject>();
            }
            return _gridObject;
        }
    }

    #region IInteractiveFurniture

    public virtual bool CanReceiveAnimal(IAnimalObject animal)
    {
        return _animals.Contains(animal) || _animals.Count < maxAnimals;
    }

    public void AddAnimal(IAnimalObject animal)
    {
        if (!_animals.Contains(animal))
        {
            _animals.Add(animal);
        }
    }

    public void RemoveAnimal(IAnimalObject animal)
    {
        _animals.Remove(animal);
    }

    /// <summary>
    /// A copy, so callers may remove animals while they walk through it.
    /// </summary>
    public List<IAnimalObject> GetAnimals()
    {
        return new List<IAnimalObject>(_animals);
    }

    public bool NoAnimalBeingDragged()
    {
        for (int i = 0; i < _animals.Count; i++)
        {
            GridObject animal = _animals[i] as GridObject;
            if (animal != null && animal.BeingDragged)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The furniture was placed on a new tile: its animals move their tile by the same step and
    /// their saved link follows the furniture.
    /// </summary>
    public void UpdateAnimalsPositionData()
    {
        Grid.Position furniturePosition = FurnitureGridObject.Position;

        for (int i = 0; i < _animals.Count; i++)
        {
            if (_lastFurniturePositionKnown)
            {
                _animals[i].Position = _animals[i].Position + (furniturePosition - _lastFurniturePosition);
            }
            else
            {
                _animals[i].Position = furniturePosition;
            }

            AnimalOnGrid animal = _animals[i] as AnimalOnGrid;
            if (animal != null && _interactingAnimals.Contains(animal))
            {
                SetSavedLink(animal);
            }
        }

        RememberFurniturePosition();
    }

    #endregion

    /// <summary>
    /// An animal placed on one of the furniture's tiles. While it is still dragged this is only a
    /// preview; placed by code (a room switch, a move back) it takes its place at once.
    /// </summary>
    public void DoAnimalIn(AnimalOnGrid animal)
    {
        AddAnimal(animal);
        RememberFurniturePosition();

        if (!animal.BeingDragged)
        {
            StartInteraction(animal, true);
        }
    }

    /// <summary>
    /// The animal was dropped on the furniture: it takes its place in it.
    /// </summary>
    public void DoAnimalReleased(AnimalOnGrid animal)
    {
        AddAnimal(animal);
        RememberFurniturePosition();
        StartInteraction(animal, true);
    }

    /// <summary>
    /// The animal is picked up out of the furniture; it stays listed until it lands elsewhere.
    /// </summary>
    public void DoAnimalDragged(AnimalOnGrid animal)
    {
        FinishInteraction(animal);
    }

    /// <summary>
    /// The animal left the furniture for another tile or furniture.
    /// </summary>
    public void DoAnimalOut(AnimalOnGrid animal)
    {
        FinishInteraction(animal);
        RemoveAnimal(animal);
        animal.ResetAnimalPosition();
    }

    /// <summary>
    /// A saved animal sitting in this furniture comes back with the house: it takes its place at
    /// once, without animation.
    /// </summary>
    public void LoadAnimal(AnimalOnGrid animal)
    {
        AddAnimal(animal);
        RememberFurniturePosition();

        GridController gridController = FurnitureGridObject.CurrentGridController;
        if (gridController != null)
        {
            gridController.GridVisualizer.PlaceGridObject(animal, animal.Position, true);
        }

        StartInteraction(animal, false);
    }

    private void StartInteraction(AnimalOnGrid animal, bool animated)
    {
        if (_interactingAnimals.Contains(animal))
        {
            return;
        }

        _interactingAnimals.Add(animal);
        SetSavedLink(animal);
        PlaceAnimal(animal, animated);
    }

    private void FinishInteraction(AnimalOnGrid animal)
    {
        if (!_interactingAnimals.Remove(animal))
        {
            return;
        }

        ReleaseAnimal(animal);
        SendOnInteractionFinish(animal);
    }

    /// <summary>
    /// Puts the animal in its place in the furniture; here it stays on the tile it was dropped on,
    /// and the interaction starts at once.
    /// </summary>
    protected virtual void PlaceAnimal(AnimalOnGrid animal, bool animated)
    {
        SendOnInteractionStart(animal);
    }

    /// <summary>
    /// Frees the animal's place in the furniture.
    /// </summary>
    protected virtual void ReleaseAnimal(AnimalOnGrid animal)
    {
    }

    protected bool IsInteracting(AnimalOnGrid animal)
    {
        return _interactingAnimals.Contains(animal);
    }

    protected void SendOnInteractionStart(AnimalOnGrid animal)
    {
        if (animalsHaveShower)
        {
            animal.GetAnimal().ChangeState(new HavingShowerState());
        }
        if (OnInteractionStart != null)
        {
            OnInteractionStart(animal);
        }
    }

    private void SendOnInteractionFinish(AnimalOnGrid animal)
    {
        if (OnInteractionFinish != null)
        {
            OnInteractionFinish(animal);
        }
    }

    private void SetSavedLink(AnimalOnGrid animal)
    {
        SavableAnimal savable = animal.GetComponent<SavableAnimal>();
        if (savable != null)
        {
            savable.InteractiveFurnitureData = new InteractiveFurnitureData { FurniturePosition = FurnitureGridObject.Position };
        }
    }

    private void RememberFurniturePosition()
    {
        if (FurnitureGridObject != null && !FurnitureGridObject.IsNotPlacedOnGrid())
        {
            _lastFurniturePosition = FurnitureGridObject.Position;
            _lastFurniturePositionKnown = true;
        }
    }
}
