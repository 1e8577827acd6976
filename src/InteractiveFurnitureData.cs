/// <summary>
/// The saved link of an animal to the interactive furniture it sits in: the furniture is found
/// again by its tile in the same room.
/// </summary>
[System.Serializable]
public class InteractiveFurnitureData
{
    public Grid.Position FurniturePosition;
}
