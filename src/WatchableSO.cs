using UnityEngine;

/// <summary>
/// Marks a small object that animals look at (AnimalLookLogic), at LookPosition: the point set in
/// the prefab, or the object itself when none is set.
/// </summary>
public class WatchableSO : MonoBehaviour
{
    [SerializeField]
    private Transform lookPosition;

    public Transform LookPosition
    {
        get { return lookPosition != null ? lookPosition : transform; }
    }
}
