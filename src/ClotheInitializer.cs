/*
 * Registers itself with the ISOSpawner on the same object and sets every clothe that spawner
 * reports to the texture id in initialClothe.
 */
using UnityEngine;

public class ClotheInitializer : MonoBehaviour,IInitializable,ISOSpawnerListener
{
    public int initialClothe;

    public void Initialize()
    {
        GetComponent<ISOSpawner>().SetListener(this);
    }

    public void DoOnObjectSpawned(SmallObject so)
    {
        ((Clothe)so).ClotheTextureId = initialClothe;
    }
}
