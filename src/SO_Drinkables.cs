/*
 * Saves a drinkable's current liquid, dirty liquid and container state together with its
 * small-object data, and restores them through the liquid container. The data is created as
 * DrinkableData on first access, which keeps the casts in the save and load methods valid.
 */
using System;

[Serializable]
public class DrinkableData : SmallObjectData
{
    public LiquidType CurrentLiquidType;
    public LiquidType DirtyLiquidType;
    public LiquidContainer.ContainerState ContainerState;

    public DrinkableData()
    {}

    public override string ToString()
    {
        return base.ToString() +
        string.Format("[DrinkableData: liquidType={0}, dirtyLiquidType={1}, containerState={2}]",
            CurrentLiquidType, DirtyLiquidType, ContainerState);
    }
}

#region Savable

public class SavableDrinkable : SavableSO
{
    public override SmallObjectData Data
    {
        get
        {
            if (data == null)
            {
                // Created here instead of in the base getter, which would make a plain
                // SmallObjectData and turn every cast below into null.
                data = new DrinkableData();
            }

            return base.Data;
        }
        set { base.Data = value; }
    }

    public override void SaveSmallObjectState()
    {
        // The base call runs first and records the type, the transform and the data of objects on
        // the holders. The liquid fields are added after it.
        base.SaveSmallObjectState();
        (Data as DrinkableData).CurrentLiquidType = GetComponent<DrinkableSmallObject>().LiquidContainer.CurrentLiquid;
        (Data as DrinkableData).DirtyLiquidType = GetComponent<DrinkableSmallObject>().LiquidContainer.DirtyLiquidType;
        (Data as DrinkableData).ContainerState = GetComponent<DrinkableSmallObject>().LiquidContainer._ContainerState;
    }

    public override void LoadSmallObjectState()
    {
        base.LoadSmallObjectState();
        // The three values are applied in one SetState call, after the base has restored the
        // transform and any held objects.
        GetComponent<DrinkableSmallObject>().LiquidContainer.SetState((Data as DrinkableData).CurrentLiquidType,
            (Data as DrinkableData).DirtyLiquidType, (Data as DrinkableData).ContainerState);
    }
}

#endregion
