using UnityEngine;

/// <summary>
/// Creates a small object from its prefab, ready to be placed: the copy keeps the prefab's name and
/// is initialized at once.
/// </summary>
public static class SmallObjectInstantiator
{
    public static SmallObject Instantiate(GameObject prefab)
    {
        GameObject instance = Object.Instantiate(prefab);
        instance.name = prefab.name;

        SmallObject smallObject = instance.GetComponent<SmallObject>();
        smallObject.Initialize();
        return smallObject;
    }
}
