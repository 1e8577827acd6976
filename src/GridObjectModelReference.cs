using UnityEngine;

/// <summary>
/// Marks, in the grid object template, the object that becomes the model; GridObjectCreator puts
/// the animal or furniture model there and removes this marker.
/// </summary>
public class GridObjectModelReference : MonoBehaviour
{
}
