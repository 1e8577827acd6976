using System.Collections;
using UnityEngine;

/// <summary>
/// The house round between two truck rounds of the quest mode. The house is shown, the truck
/// drives up to it and the furniture it carries pops into the house one piece at a time, each
/// with the drawing of its card; the next piece comes once the previous one has been placed on a
/// tile. Furniture not unloaded before a piece waits too long stays in the truck for the next
/// house round. Then the truck leaves and the round ends.
/// </summary>
public class QuestHouseAction : TAction
{
    [SerializeField]
    private HouseController _houseController;

    [SerializeField]
    private TruckController _truck;

    /// <summary>
    /// Seconds the truck takes to reach the house.
    /// </summary>
    [SerializeField]
    private float _truckArrivalDuration = 2.5f;

    /// <summary>
    /// Seconds a popped piece may wait to be placed before the unloading stops.
    /// </summary>
    [SerializeField]
    private float _placeTimeout = 10f;

    /// <summary>
    /// Seconds the truck takes to leave.
    /// </summary>
    [SerializeField]
    private float _truckLeaveDuration = 2.5f;

    private Coroutine _roundRoutine;
    private bool _piecePlaced;

    protected override void InitImplementation()
    {
        // The house is set up with the scene: QuestModeSceneController.DoOnSceneLoaded reads its
        // music helper.
        _houseController.Init();
    }

    protected override void StartActionImplementation()
    {
        QuestModeSceneController.Instance.SetHouseSceneEnabled(true);
        _houseController.Show();
        _roundRoutine = StartCoroutine(HouseRound());
    }

    protected override void ActionEndImplementation()
    {
        StopRound();
    }

    protected override void InterruptActionImplementation()
    {
        StopRound();
    }

    private IEnumerator HouseRound()
    {
        _truck.TruckEnterHouseScene();
        yield return new WaitForSeconds(_truckArrivalDuration);

        Truck truck = QuestModeSceneController.Instance.Truck;
        bool keepUnloading = true;
        while (keepUnloading && !truck.IsTruckEmpty())
        {
            FurnitureInTruck furniture = truck.TryGetNextFurnitureInTruck();
            GridObject gridObject = CardsManager.GetInstance().InstantitateGridObject(furniture.CardId);
            if (gridObject == null)
            {
                continue;
            }

            if (furniture.Texture != null)
            {
                gridObject.SetARTexture(furniture.Texture);
            }

            _piecePlaced = false;
            gridObject.OnSetOnTile += HandleOnSetOnTile;
            _houseController.PopOutGridObject(gridObject);

            float waited = 0f;
            while (!_piecePlaced && waited < _placeTimeout && gridObject)
            {
                waited += Time.deltaTime;
                yield return null;
            }

            if (gridObject)
            {
                gridObject.OnSetOnTile -= HandleOnSetOnTile;
            }
            keepUnloading = _piecePlaced;
        }

        _truck.TruckExitHouseScene();
        yield return new WaitForSeconds(_truckLeaveDuration);

        _roundRoutine = null;
        ActionEnd();
    }

    private void HandleOnSetOnTile(GridObject gridObject)
    {
        _piecePlaced = true;
    }

    private void StopRound()
    {
        if (_roundRoutine != null)
        {
            StopCoroutine(_roundRoutine);
            _roundRoutine = null;
        }
    }
}
