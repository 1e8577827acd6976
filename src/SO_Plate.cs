/// <summary>
/// Saves a plate's colour and dirty flag together with its small-object data. SavablePlate creates
/// PlateData on first access and copies both values to and from the Plate component.
/// </summary>
[System.Serializable]
public class PlateData : SmallObjectData
{
    public PlateColor CurrentColor;
    public bool IsDirty;
}

#region Savable

public class SavablePlate : SavableSO
{
    public override SmallObjectData Data
    {
        get
        {
            if (data == null)
            {
                data = new PlateData();
            }

            return base.Data;
        }
        set { base.Data = value; }
    }

    public override void SaveSmallObjectState()
    {
        base.SaveSmallObjectState();
        (Data as PlateData).CurrentColor = GetComponent<Plate>().CurrentColor;
        (Data as PlateData).IsDirty = GetComponent<Plate>().IsDirty;
    }

    public override void LoadSmallObjectState()
    {
        base.LoadSmallObjectState();
        // Only dirty plates are restored. The saved colour is applied only through SetDirty, so a
        // clean plate keeps the state its prefab gives it.
        if ((Data as PlateData).IsDirty)
        {
            GetComponent<Plate>().SetDirty((Data as PlateData).CurrentColor);
        }
    }
}

#endregion
