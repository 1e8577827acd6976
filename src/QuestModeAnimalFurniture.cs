/*
 * Stores an inspector-assigned CardId and returns it through the CardId property.
 */
using UnityEngine;

public class QuestModeAnimalFurniture : MonoBehaviour
{
	[SerializeField]
	private CardId cardId;

	public CardId CardId
	{
		get
		{
			return cardId;
		}

		set { }
	}
}
