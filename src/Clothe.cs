/*
 * Keeps two renderers of one clothe, one shown while it hangs in the wardrobe and one shown
 * outside it, and makes both show the same "_ClothesTex" texture. Setting ClotheTextureId looks
 * the texture up in clothesInventory by id, while setting ArTexture assigns the given texture and
 * sets "_UseSecondUV" to 1 on both materials. The two Show methods switch which renderer is
 * enabled.
 */
using UnityEngine;

public class Clothe : SmallObject
{
    public UnityEngine.Renderer modelInWardrobe;
    public UnityEngine.Renderer modelOutWardrobe;

    [SerializeField]
    int _clotheTextureId;

    [SerializeField] private ClothesInventory clothesInventory;

    private Texture _arTexture;

    public int ClotheTextureId
    {
        get { return _clotheTextureId; }
        set { SetClotheTextureId(value); }
    }

    public Texture ArTexture
    {
        get { return _arTexture; }
        set { SetARTexture(value); }
    }

    public void ShowModelInWardrobe()
    {
        modelInWardrobe.enabled = true;
        modelOutWardrobe.enabled = false;
    }

    public void ShowModelOutsideWardrobe()
    {
        modelInWardrobe.enabled = false;
        modelOutWardrobe.enabled = true;
    }

    public override void DestroyDeletable()
    {
        // The AR texture held by SavableClothe is deleted before the base deletion runs.
        GetComponent<SavableClothe>().DeleteARTexture();
        base.DestroyDeletable();
    }

    private void SetClotheTextureId(int id)
    {
        _clotheTextureId = id;
        modelInWardrobe.material.SetTexture("_ClothesTex", clothesInventory.GetTexture(_clotheTextureId).texture);
        modelOutWardrobe.material.SetTexture("_ClothesTex", clothesInventory.GetTexture(_clotheTextureId).texture);
    }

    private void SetARTexture(Texture texture)
    {
        _arTexture = texture;
        modelInWardrobe.material.SetTexture("_ClothesTex", texture);
        modelInWardrobe.material.SetFloat("_UseSecondUV", 1);
        modelOutWardrobe.material.SetTexture("_ClothesTex", texture);
        modelOutWardrobe.material.SetFloat("_UseSecondUV", 1);
    }
}
