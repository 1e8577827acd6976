/// <summary>
/// Adds the texture index chosen by the object's RandomMaterialAttacher to the base small-object
/// state. The data is created as SmallObjectWithTextureIdData on first access, so the casts in save
/// and load hold.
/// </summary>
public class SavableSOWithTextureId : SavableSO
{
    public override SmallObjectData Data
    {
        get
        {
            if (data == null)
            {
                data = new SmallObjectWithTextureIdData();
            }

            return base.Data;
        }
        set { base.Data = value; }
    }

    public override void SaveSmallObjectState()
    {
        base.SaveSmallObjectState();
        (Data as SmallObjectWithTextureIdData).TextureId = GetComponent<RandomMaterialAttacher>().TextureId;
    }

    public override void LoadSmallObjectState()
    {
        base.LoadSmallObjectState();
        // The texture is applied after the base load has restored the transform and the held
        // objects.
        GetComponent<RandomMaterialAttacher>().SetTexture((Data as SmallObjectWithTextureIdData).TextureId);
    }
}
