using UnityEngine;

public class SmallObjectData
{
    public SmallObjectType SmallObjectType;
    public Vector3 LocalPosition;
    public Vector3 LocalRotation;

    /// <summary>
    /// -1 is the default and means no parent small object.
    /// </summary>
    [SerializeField]
    private int _transformParentId = -1;

    /// <summary>
    /// The transform parent id is the reference to the small object holding this one
    /// </summary>
    /// <value>The transform parent identifier.</value>
    public int TransformParentId
    {
        get { return _transformParentId; }
        set { _transformParentId = value; }
    }

    /// <summary>
    /// -1 is the default and means not placed on any holder. SavableSO relies on this value.
    /// </summary>
    [SerializeField]
    private int _holderId = -1;

    /// <summary>
    /// The holder identifier is used to know on which small object holder will this small object be placed
    /// </summary>
    /// <value>The holder identifier.</value>
    public int HolderId
    {
        get { return _holderId; }
        set { _holderId = value; }
    }

    /// <summary>
    /// Holds the data of nested small objects, which can themselves nest further.
    /// </summary>
    public System.Collections.Generic.List<SmallObjectData> SmallObjectDataList = new System.Collections.Generic.List<SmallObjectData>();

    public override string ToString()
    {
        return string.Format("[SmallObjectData: TransformParentId={0}, SmallObjectType={1}, LocalPosition={2}, LocalRotation={3}, HolderId={4}]", TransformParentId, SmallObjectType, LocalPosition, LocalRotation, HolderId);
    }
}

public class SmallObjectDataConverter : MonoBehaviour
{
    private const string resourcePath = "SmallObjects/";

    /// <summary>
    /// Refreshes the object's data from the scene and returns that same instance rather than a
    /// copy.
    /// </summary>
    public static SmallObjectData ToData(SmallObject smallObject)
    {
        smallObject.GetComponent<SavableSO>().SaveSmallObjectState();
        SmallObjectData newData = smallObject.GetComponent<SavableSO>().Data;
        return newData;
    }

    public static SmallObject ToInstance(SmallObjectData smallObjectData)
    {
        // The prefab is looked up by enum name, so renaming a SmallObjectType value breaks loading
        // of saved files that use it.
        string prefabPath = resourcePath + smallObjectData.SmallObjectType.ToString();
        GameObject smallObjectPrefab = ResourcesManager.Instance.Load<GameObject>(prefabPath);
        SmallObject smallObject = SmallObjectInstantiator.Instantiate(smallObjectPrefab);
        // The data is attached but not applied. The caller still has to call LoadSmallObjectState.
        smallObject.GetComponent<SavableSO>().Data = smallObjectData;
        return smallObject;
    }
}
