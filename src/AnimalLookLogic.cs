/*
 * Chooses what an animal's head looks at and passes it to the head controller. Drag start and stop
 * events from the house's dragged-object tracker, and explicit add and remove calls for
 * televisions and watchable objects, each update a list and then re-run UpdateTarget, which picks
 * one target by a fixed priority. Call UnlistentToSmallObjectEvents before dropping an instance,
 * because the constructor subscribes to the tracker.
 */
using UnityEngine;
using System.Collections.Generic;

//AnimalLookLogic will follow the Small Objects that the kid is moving
//When nothing is moving, it will go back to following the Camera.
public class AnimalLookLogic
{
	private HeadController headController;
	private WatchableSO currentWatchableBeingWatched;
	/// <summary>
	/// Transforms of objects being dragged, in drag-start order; adding does not check for
	/// duplicates, and Remove drops only the first match.
	/// </summary>
	private List<Transform> soList = new List<Transform>();

	private List<ToggableTelevision> watchableTelevision = new List<ToggableTelevision>();
	private List<WatchableSO> watchableWatchables = new List<WatchableSO>();

	public AnimalLookLogic(HeadController headController)
	{
		this.headController = headController;
		ListenToSmallObjectEvents();
	}

	public void ToggleEnable(bool enable)
	{
		headController.SetEnabled(enable);
	}

	private void ListenToSmallObjectEvents()
	{
		// This subscription needs HouseController.Instance to exist when the constructor runs.
		HouseController.Instance.HouseDraggedObjectTracker.OnStartDragSO += OnSmallObjectToFollowHandler;
		HouseController.Instance.HouseDraggedObjectTracker.OnStopDragSO += OnSmallObjectNotDragged; 
	}

	public void UnlistentToSmallObjectEvents()
	{
		// A house already gone at the scene's end took its tracker along.
		if (HouseController.Instance == null)
			return;

		HouseController.Instance.HouseDraggedObjectTracker.OnStartDragSO -= OnSmallObjectToFollowHandler;
		HouseController.Instance.HouseDraggedObjectTracker.OnStopDragSO -= OnSmallObjectNotDragged;
	}

	private void OnSmallObjectToFollowHandler(SmallObject smallObject)
	{
		soList.Add(smallObject.transform);
		UpdateTarget();
	}

	private void OnSmallObjectNotDragged(SmallObject smallObject)
	{
		soList.Remove(smallObject.transform);
		UpdateTarget();
	}

	public void AddWatchableTV(ToggableTelevision tv)
	{
		if(!watchableTelevision.Contains(tv))
		{
			watchableTelevision.Add(tv);
		}

		UpdateTarget();
	}

	public void RemoveWatchableTV(ToggableTelevision tv)
	{
		watchableTelevision.Remove(tv);
		UpdateTarget();
	}

	public void StopWatchingTV()
	{
		watchableTelevision.Clear();

		UpdateTarget();

	}

	public void AddWatchableSO(WatchableSO watchableSo)
	{
		if(!watchableWatchables.Contains(watchableSo))
		{
			watchableWatchables.Add(watchableSo);
		}
		
		UpdateTarget();
	}

	public void RemoveWatchableSO(WatchableSO watchableSo)
	{
		watchableWatchables.Remove(watchableSo);
		UpdateTarget();
	}

	/// <summary>
	/// Priority is the first watchable object, then the first television's screen centre, then the
	/// earliest still-dragged object, then the camera. Index 0 means the earliest added entry wins:
	/// TVs added as A then B keep the head on A until A is removed.
	/// </summary>
	private void UpdateTarget()
	{
		if(watchableWatchables.Count > 0)
		{
			headController.FollowTarget(watchableWatchables[0].LookPosition);
		}
		else if(watchableTelevision.Count > 0) 
		{
			headController.FollowTarget(watchableTelevision[0].ScreenCenterPoint);
		}
		else if(soList.Count > 0) 
		{
			headController.FollowTarget(soList[0]);
		}
		else 
		{
			headController.FollowCamera();
		}
	}
}
