using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saves and restores one grid object: its tile, its scanned (AR) texture and the small objects
/// that its holders carry. SavableFurniture and SavableAnimal add what their kind keeps.
/// </summary>
public class SavableGridObject : MonoBehaviour, IInitializable
{
    protected GridObjectData data;
    private SmallObjectHolder[] _soHolders;
    private GridObject _gridObject;

    public GridObjectData Data
    {
        get
        {
            if (data == null)
            {
                data = new GridObjectData();
            }
            return data;
        }
        set { data = value; }
    }

    protected GridObject GridObject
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

    private SmallObjectHolder[] SOHolders
    {
        get
        {
            if (_soHolders == null)
            {
                _soHolders = GetComponentsInChildren<SmallObjectHolder>();
            }
            return _soHolders;
        }
    }

    #region IInitializable implementation

    public void Initialize()
    {
        _gridObject = GetComponent<GridObject>();
        _soHolders = GetComponentsInChildren<SmallObjectHolder>();
    }

    #endregion

    /// <summary>
    /// Refreshes Data from the scene. The held small objects are rebuilt on every save, so objects
    /// taken away since the last save disappear from it.
    /// </summary>
    public virtual void SaveGridObjectState()
    {
        Data.GridObjectType = GridObject.GridObjectType;
        Data.Position = GridObject.Position;

        if (GridObject.GetARTexture() != null)
        {
            SaveARTexture();
        }
        else
        {
            Data.ARTextureId = null;
        }

        Data.SmallObjectDataList = GetSmallObjectDataList();
    }

    /// <summary>
    /// Applies Data to the object before it joins its room: the tile it is placed on, the scanned
    /// texture, then the held small objects.
    /// </summary>
    public virtual void LoadGridObjectState()
    {
        if (data == null)
        {
            AR.Logger.LogWarning("No data was set to this SavableGridObject. You should first assign data before to load the state.");
        }

        GridObject.Position = Data.Position;

        if (!string.IsNullOrEmpty(Data.ARTextureId))
        {
            Texture2D arTexture = SaverManager.Instance.LoadARTexture(Blackboard.Instance.currentHouseID, Data.ARTextureId);
            if (arTexture != null)
            {
                GridObject.SetARTexture(arTexture);
            }
        }

        InstantiateHoldedSmallObjects();
    }

    /// <summary>
    /// Stores the object's scanned texture in the house's folder. A texture read from that folder
    /// is named "ar" plus its id, so it keeps its id instead of being written again.
    /// </summary>
    public void SaveARTexture()
    {
        Texture2D arTexture = GridObject.GetARTexture();
        if (arTexture == null)
        {
            return;
        }

        if (arTexture.name != null && arTexture.name.StartsWith("ar"))
        {
            Data.ARTextureId = arTexture.name.Substring(2);
        }
        else
        {
            Data.ARTextureId = SaverManager.Instance.SaveARTexture(Blackboard.Instance.currentHouseID, arTexture);
        }
    }

    /// <summary>
    /// Removes the stored scanned texture (the object is deleted) and forgets its id.
    /// </summary>
    public void DeleteARTexture()
    {
        if (!string.IsNullOrEmpty(Data.ARTextureId))
        {
            SaverManager.Instance.DeleteARTexture(Blackboard.Instance.currentHouseID, Data.ARTextureId);
            Data.ARTextureId = null;
        }
    }

    private List<SmallObjectData> GetSmallObjectDataList()
    {
        List<SmallObjectData> datas = new List<SmallObjectData>();

        for (int i = 0; i < SOHolders.Length; i++)
        {
            List<SmallObject> smallObjects = SOHolders[i].GetSmallObjects();
            for (int j = 0; j < smallObjects.Count; j++)
            {
                SavableSO savableSO = smallObjects[j].GetComponent<SavableSO>();
                if (savableSO != null && savableSO.ShouldBeSavedInsideGridObject())
                {
                    datas.Add(SmallObjectDataConverter.ToData(smallObjects[j]));
                }
            }
        }

        return datas;
    }

    private void InstantiateHoldedSmallObjects()
    {
        if (Data.SmallObjectDataList == null)
        {
            return;
        }

        for (int i = 0; i < Data.SmallObjectDataList.Count; i++)
        {
            // A failing small object is logged and skipped, so the others still load.
            try
            {
                SmallObject so = SmallObjectDataConverter.ToInstance(Data.SmallObjectDataList[i]);
                PlaceSmallObject(so);
            }
            catch (Exception e)
            {
                AR.Logger.LogError("Failed instantiating small object held by " + name + "\n" + e.Message + "\n" + e.StackTrace);
            }
        }
    }

    /// <summary>
    /// The first holder with the saved holder id takes the object; with none, the object is
    /// destroyed rather than left floating outside the house.
    /// </summary>
    private void PlaceSmallObject(SmallObject so)
    {
        SavableSO soSaver = so.GetComponent<SavableSO>();
        for (int i = 0; i < SOHolders.Length; i++)
        {
            if (SOHolders[i].HolderId == soSaver.Data.HolderId)
            {
                SOHolders[i].LoadSmallObject(soSaver);
                return;
            }
        }

        AR.Logger.LogWarning("No holder " + soSaver.Data.HolderId + " on " + name + " for " + so.SmallObjectType);
        Destroy(so.gameObject);
    }
}
