using UnityEngine;

/// <summary>
/// The 3D furniture pictures shown in the quest animal's speech bubble: one child per card, each
/// marked with a QuestModeAnimalFurniture. SetFurnitureActive shows or hides the picture of one
/// card.
/// </summary>
public class Quest3DFurnitureController : MonoBehaviour
{
    public void SetFurnitureActive(CardId cardId, bool active)
    {
        bool found = false;
        foreach (Transform child in transform)
        {
            QuestModeAnimalFurniture furniture = child.GetComponent<QuestModeAnimalFurniture>();
            if (furniture != null && furniture.CardId == cardId)
            {
                child.gameObject.SetActive(active);
                found = true;
            }
        }

        if (!found && active)
        {
            AR.Logger.LogWarning("No bubble furniture picture for the card " + cardId);
        }
    }
}
