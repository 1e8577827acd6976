using System.Collections.Generic;

/// <summary>
/// Furniture that animals can be put in (bed, bath, sofa, shower, toilet, rocking chair).
/// </summary>
public interface IInteractiveFurniture
{
    bool CanReceiveAnimal(IAnimalObject animal);
    void AddAnimal(IAnimalObject animal);
    void RemoveAnimal(IAnimalObject animal);
    List<IAnimalObject> GetAnimals();
    bool NoAnimalBeingDragged();
    /// <summary>
    /// Called after the furniture moved to a new tile, so its animals' saved link follows it.
    /// </summary>
    void UpdateAnimalsPositionData();
}
