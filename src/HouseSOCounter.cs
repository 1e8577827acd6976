/*
 * Keeps a live count of small objects for each SmallObjectType. RecordSmallObject increments the
 * count and subscribes to the object's destroy event. That event decrements the count,
 * unsubscribes the handler and raises OnSODeleted.
 */
using System;
using System.Collections.Generic;

public class HouseSOCounter
{
    private Dictionary<SmallObjectType, int> soNumberDic;

    public Action<SmallObjectType> OnSODeleted;

    /// <summary>
    /// Every enum value starts at zero, so lookups for any type succeed before anything is
    /// recorded.
    /// </summary>
    public HouseSOCounter()
    {
        Array soValues = Enum.GetValues(typeof(SmallObjectType));
        soNumberDic = new Dictionary<SmallObjectType, int>(soValues.Length);

        for (int i = 0; i < soValues.Length; i++)
        {
            soNumberDic.Add((SmallObjectType)soValues.GetValue(i), 0);
        }
    }

    public void RecordSmallObject(SmallObject so)
    {
        so.OnDestroyEvent += HandleOnSODeleted;
        soNumberDic[so.SmallObjectType] += 1;
    }

    public int GetNumberForSOType(SmallObjectType type)
    {
        return soNumberDic[type];
    }

    private void HandleOnSODeleted(SmallObject so)
    {
        so.OnDestroyEvent -= HandleOnSODeleted;
        soNumberDic[so.SmallObjectType] -= 1;

        if(OnSODeleted != null)
        {
            OnSODeleted(so.SmallObjectType);
        }
    }
}
