using UnityEngine;

/// <summary>
/// Parent of the paintable mode's card models, one ModelHolder child per card, named after the
/// card id. ShowAction borrows a holder and gives it back here.
/// </summary>
public class ModelOwner : MonoBehaviour
{
    /// <summary>
    /// The holder of the card's model, or null (logged) when there is none.
    /// </summary>
    public Transform Get3DModelByCardID(CardId cardId)
    {
        Transform holder = transform.Find(cardId.ToString());
        if (holder == null)
        {
            AR.Logger.LogError("No 3D model for the card " + cardId + " under " + name);
        }
        return holder;
    }
}
