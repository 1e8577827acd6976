/*
 * Converts a small object, and everything placed on its holders, into SmallObjectData and back.
 * Saving records the type, local position and rotation, then converts each held object that has a
 * holder id; that conversion calls the held object's own save, so nesting recurses to any depth.
 * Loading applies the transform, then instantiates each nested entry and passes it to the child
 * holder with the matching id. Initialize must run before either save or load, because both read
 * the holder array it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SavableSO : MonoBehaviour, IInitializable
{
    /// <summary>
    /// Subclass getters assign their own data type to this field before calling the base getter, so
    /// the base getter only creates a plain SmallObjectData when no subclass has.
    /// </summary>
    protected SmallObjectData data;
    private SmallObjectHolder[] soHolders;

    public virtual SmallObjectData Data
    {
        get
        {
            if (data == null)
            {
                data = new SmallObjectData();
            }
            return data;
        }
        set { data = value; }
    }

    #region IInitializable implementation

    public void Initialize()
    {
        soHolders = GetComponentsInChildren<SmallObjectHolder>();
    }

    #endregion

    public bool ShouldBeSavedInsideGridObject()
    {
        // A default value of -1 means this SO is not on this grid object
        return !(Data.HolderId == -1);
    }

    public virtual void SaveSmallObjectState()
    {
        Data.SmallObjectType = GetComponent<SmallObject>().SmallObjectType;
        Data.LocalPosition = transform.localPosition;
        // Rotation is stored as Euler angles and rebuilt with Quaternion.Euler when loading.
        Data.LocalRotation = transform.localRotation.eulerAngles;
        // The list is replaced on every save, so objects removed since the last save no longer
        // appear in it.
        Data.SmallObjectDataList = GetSmallObjectDataList();
    }

    public virtual void LoadSmallObjectState()
    {
        if (data == null)
        {
            // This only warns; the Data getter then creates default data, and the object is placed
            // at a local position of zero.
            AR.Logger.LogWarning("No data was set to this SavableSO. You should first assign data before to load the state.");
        }

        transform.localPosition = Data.LocalPosition;
        transform.localRotation = Quaternion.Euler(Data.LocalRotation);
        InstantiateHoldedSmallObject();
    }
// ------------------------------------------------------------------------------------------------
// Holded small objects Serialization
// ------------------------------------------------------------------------------------------------

    private List<SmallObjectData> GetSmallObjectDataList()
    {
        List<SmallObjectData> datasList = new List<SmallObjectData>();

        for (int i = 0; i < soHolders.Length; i++)
        {
            List<SmallObject> smallObjects = soHolders[i].GetSmallObjects();

            for (int j = 0; j < smallObjects.Count; j++)
            {
                // Held objects whose HolderId is -1 are left out of this object's data.
                if (smallObjects[j].GetComponent<SavableSO>().ShouldBeSavedInsideGridObject())
                {
                    datasList.Add(SmallObjectDataConverter.ToData(smallObjects[j]));
                }
            }
        }
        return datasList;
    }


    private void InstantiateHoldedSmallObject()
    {
        for (int i = 0; i < Data.SmallObjectDataList.Count; i++)
        {
            // Each entry has its own try block, so one prefab that fails to load or place does not
            // stop the others.
            try
            {
                SmallObject so = SmallObjectDataConverter.ToInstance(Data.SmallObjectDataList[i]);
                PlaceSmallObject(so);
            }
            catch (Exception e)
            {
                AR.Logger.LogError("Failed instantiating holded small object." + "\n" + e.Message + "\n" + e.StackTrace);
            }
        }
    }

    private void PlaceSmallObject(SmallObject so)
    {
        SavableSO soSaver = so.GetComponent<SavableSO>();
        for (int i = 0; i < soHolders.Length; i++)
        {
            // The first holder with a matching id receives the object. If no holder matches, the
            // object is instantiated but never handed to a holder.
            if (soHolders[i].HolderId == soSaver.Data.HolderId)
            {
                soHolders[i].LoadSmallObject(soSaver);
                break;
            }
        }
    }
}
