/*
 * Listens to its child shelf and marks each received object's Towel as on the rack, while a detach
 * does nothing.
 */
using UnityEngine;

public class TowelRack : MonoBehaviour, IShelveListener, IInitializable
{
    public void Initialize()
    {
        GetComponentInChildren<Shelve>().SetListener(this);
    }

    public void DoOnShelveReceive(SmallObject so, int anchorId)
    {
        so.GetComponent<Towel>().SetOnTowelRack();
    }

    public void DoOnShelveDetach(SmallObject so, int anchorId) 
    {
    }
}
