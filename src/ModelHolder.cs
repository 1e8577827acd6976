using UnityEngine;

/// <summary>
/// Holder of a card's 3D model in the paintable mode: the holder is moved onto the show rotator
/// while the model inside keeps its own offset, which ShowAction resets.
/// </summary>
public class ModelHolder : MonoBehaviour
{
    [SerializeField]
    private GameObject model;

    /// <summary>
    /// The model set in the prefab, or the holder's first child.
    /// </summary>
    public GameObject Model
    {
        get
        {
            if (model == null && transform.childCount > 0)
            {
                model = transform.GetChild(0).gameObject;
            }
            return model;
        }
    }
}
