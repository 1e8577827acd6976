using UnityEngine;

/// <summary>
/// A towel small object: folded while carried or lying around, hung open once put on a towel rack
/// (the rack calls SetOnTowelRack). Picking it up folds it again.
/// </summary>
public class Towel : MonoBehaviour, IInitializable
{
    [SerializeField]
    private GameObject foldedModel;

    [SerializeField]
    private GameObject hangingModel;

    private SmallObject _smallObject;

    public void Initialize()
    {
        _smallObject = GetComponent<SmallObject>();
        if (_smallObject != null)
        {
            _smallObject.OnDragStart -= OnDragStartHandler;
            _smallObject.OnDragStart += OnDragStartHandler;
        }
        SetHanging(false);
    }

    public void SetOnTowelRack()
    {
        SetHanging(true);
    }

    private void OnDragStartHandler(SmallObject so)
    {
        SetHanging(false);
    }

    private void SetHanging(bool hanging)
    {
        if (foldedModel != null)
        {
            foldedModel.SetActive(!hanging);
        }
        if (hangingModel != null)
        {
            hangingModel.SetActive(hanging);
        }
    }

    private void OnDestroy()
    {
        if (_smallObject != null)
        {
            _smallObject.OnDragStart -= OnDragStartHandler;
        }
    }
}
