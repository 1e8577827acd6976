using System;
using UnityEngine;

/// <summary>
/// Saves an animal: besides the grid object's state, the clothe it wears and the interactive
/// furniture it sits in (found again by the furniture's tile when the room loads).
/// </summary>
public class SavableAnimal : SavableGridObject
{
    /// <summary>
    /// Null while the animal stands on its own tile.
    /// </summary>
    public InteractiveFurnitureData InteractiveFurnitureData
    {
        get { return Data.InteractiveFurnitureData; }
        set { Data.InteractiveFurnitureData = value; }
    }

    public override void SaveGridObjectState()
    {
        base.SaveGridObjectState();

        Animal animal = GetComponent<Animal>();
        if (animal != null)
        {
            Data.ClotheTextureId = animal.CurrentClotheTextureID;
        }

        AnimalOnGrid animalOnGrid = GetComponent<AnimalOnGrid>();
        Component furniture = animalOnGrid != null ? animalOnGrid.FurnitureInUse as Component : null;
        GridObject furnitureObject = furniture != null ? furniture.GetComponent<GridObject>() : null;
        InteractiveFurnitureData = furnitureObject != null
            ? new InteractiveFurnitureData { FurniturePosition = furnitureObject.Position }
            : null;
    }

    /// <summary>
    /// A scanned clothe comes back through the grid object's AR texture; an inventory clothe by its
    /// id (0 is no clothe).
    /// </summary>
    public override void LoadGridObjectState()
    {
        base.LoadGridObjectState();

        try
        {
            Animal animal = GetComponent<Animal>();
            if (animal != null && string.IsNullOrEmpty(Data.ARTextureId) && Data.ClotheTextureId > 0)
            {
                animal.SetClothe(Data.ClotheTextureId);
            }
        }
        catch (Exception e)
        {
            AR.Logger.LogWarning("Failed restoring the clothe of " + name + ": " + e.Message);
        }
    }
}
