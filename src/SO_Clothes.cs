/*
 * Stores a clothe's texture in one of two ways: as a built-in texture index, or as a custom AR
 * texture kept as a JPG under the current house. On load, a non-null ARTextureId takes priority,
 * and otherwise the index is used. SavableClothe copies these values to and from the Clothe
 * component on the same object, and file access goes through SaverManager using the house id from
 * Blackboard.
 */
using System;
using UnityEngine;

[Serializable]
public class ClotheData : SmallObjectData
{
    [SerializeField]
    private int _textureID;

    public string ARTextureId;

    public ClotheData()
    {}

    public int TextureID
    {
        get { return _textureID; }
        set
        {
            _textureID = value;
            // Clearing the AR id makes the index the value used on the next load. The JPG file
            // itself is not deleted here.
            ARTextureId = null;
        }
    }

    public Texture2D GetTexture()
    {
        Texture2D texture = null;
        if (ARTextureId != null)
        {
            texture = SaverManager.Instance.LoadARTexture(Blackboard.Instance.currentHouseID, ARTextureId);
        }

        return texture;
    }

    public void SetTexture(Texture2D texture)
    {
        // Textures loaded by DataStorage.LoadTexture or named by SaveARTexture carry "ar" plus
        // their id, so that id is reused and no second file is written. For example, the name
        // "arxyz" gives the id "xyz".
        if (texture.name.StartsWith("ar"))
        {
            ARTextureId = texture.name.Substring(2);
        }
        else
        {
            // Writes a new JPG under a fresh GUID and renames the texture, so a later save of the
            // same texture takes the branch above.
            ARTextureId = SaverManager.Instance.SaveARTexture(Blackboard.Instance.currentHouseID, texture);
        }
    }

    public void DeleteARTexture()
    {
        if (ARTextureId != null)
        {
            // Removes the file for the current house first, then clears the id so that GetTexture
            // returns null.
            SaverManager.Instance.DeleteARTexture(Blackboard.Instance.currentHouseID, ARTextureId);
            ARTextureId = null;
        }
    }

    public override string ToString()
    {
        return string.Format("{0}[ClotheData: TextureOffset={1}]", base.ToString(), ARTextureId);
    }
}

#region Savable

public class SavableClothe : SavableSO
{
    public override SmallObjectData Data
    {
        get
        {
            if (data == null)
            {
                // Creates ClotheData here, before the base getter runs. If the base getter created
                // the data, it would be a plain SmallObjectData, and the casts to ClotheData would
                // return null.
                data = new ClotheData();
            }

            return base.Data;
        }
        set { base.Data = value; }
    }

    public override void SaveSmallObjectState()
    {
        base.SaveSmallObjectState();
        if (GetComponent<Clothe>().ArTexture != null)
        {
            (Data as ClotheData).SetTexture((Texture2D)GetComponent<Clothe>().ArTexture);
        }
        else
        {
            (Data as ClotheData).TextureID = GetComponent<Clothe>().ClotheTextureId;
        }
    }

    public override void LoadSmallObjectState()
    {
        base.LoadSmallObjectState();
        if ((Data as ClotheData).ARTextureId != null)
        {
            GetComponent<Clothe>().ArTexture = (Data as ClotheData).GetTexture();
        }
        else
        {
            GetComponent<Clothe>().ClotheTextureId = (Data as ClotheData).TextureID;
        }
    }

    public void DeleteARTexture()
    {
        // Saving first brings ARTextureId up to date with the clothe's current texture (storing
        // that texture if its name has no "ar" prefix), so the delete below removes the matching
        // file.
        SaveSmallObjectState();
        (Data as ClotheData).DeleteARTexture();
    }
}

#endregion
