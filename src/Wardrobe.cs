/*
 * Shows at most one clothe. GenerateAClothe destroys any current one and instantiates clothePrefab
 * at clotheInitialPoint, parented there with unit scale. It then holds the new clothe and copies
 * the look of a given clothe, preferring its AR texture over its texture id. Dragging the shown
 * clothe releases it with its outside model, and destroying it releases the hold. Spawning copies
 * initialClothe. Loading replaces the loaded object with a fresh copy.
 */
using UnityEngine;

public class Wardrobe : SmallObjectHolder, ISOSpawner
{
    [SerializeField]
    private Clothe clothePrefab;
    [SerializeField]
    private Transform clotheInitialPoint;

    [SerializeField]
    private Clothe initialClothe;
    private Clothe currentClothe;

    public SmallObject SpawnSO(bool animated = false)
    {
        currentClothe = GenerateAClothe(initialClothe);
        return currentClothe;
    }

    public void SetListener(ISOSpawnerListener listener)
    {
    }

    protected override void LoadSmallObjectInternal(SmallObject so)
    {
        GenerateAClothe((Clothe)so);
        // The loaded object only supplies the look, and the generated copy takes its place.
        Destroy(so.gameObject);
    }

    public bool IsFree()
    {
        // The wardrobe is free while no small object is held.
        return GetSmallObjects().Count == 0;
    }

    public Clothe GenerateAClothe(Clothe clothe)
    {
        if (currentClothe != null)
        {
            // The old clothe is unsubscribed and released before it is destroyed.
            UnregisteredCurrentClothe();
            Destroy(currentClothe.gameObject);
            currentClothe = null;
        }

        Clothe newClothe = (Clothe)SmallObjectInstantiator.Instantiate(clothePrefab.gameObject);
        newClothe.transform.position = clotheInitialPoint.position;
        newClothe.transform.rotation = clotheInitialPoint.rotation;
        currentClothe = newClothe;
        currentClothe.ShowModelInWardrobe();
        currentClothe.ActivateClickTransferer();

        currentClothe.transform.parent = clotheInitialPoint;
        currentClothe.transform.localScale = Vector3.one;

        RegisterClothe(currentClothe);
        currentClothe.DisablePhysic();

        // An AR texture takes priority, and the texture id is copied only when no AR texture is
        // set.
        if (clothe.ArTexture != null)
        {
            currentClothe.ArTexture = clothe.ArTexture;
        }
        else
        {
            currentClothe.ClotheTextureId = clothe.ClotheTextureId;
        }

        return currentClothe;
    }

    private void RegisterClothe(Clothe cloth)
    {
        cloth.OnDragStart += HandleOnClotheDragStart;

        cloth.OnDestroyEvent += HandleOnDestroyEvent;

        HoldSO(currentClothe, -1);
    }

    private void HandleOnClotheDragStart(SmallObject clothe)
    {
        currentClothe.OnDragStart -= HandleOnClotheDragStart;
        currentClothe.DeactivateClickTransferer();
        currentClothe.ShowModelOutsideWardrobe();
        // Unparented so it no longer follows the wardrobe.
        currentClothe.transform.parent = null;
        UnregisteredCurrentClothe();
        // It is no longer the displayed clothe, so hanging another one must not destroy it.
        currentClothe = null;
    }

    private void HandleOnDestroyEvent(SmallObject so)
    {
        UnregisteredCurrentClothe();
    }

    private void UnregisteredCurrentClothe()
    {
        currentClothe.OnDragStart -= HandleOnClotheDragStart;
        currentClothe.OnDestroyEvent -= HandleOnDestroyEvent;

        UnholdSO(currentClothe);
    }
}
