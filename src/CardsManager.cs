/*
 * Builds a lookup from card id to card type out of a ScriptableObject asset of grouped card lists,
 * and serves it through one scene-wide instance that is registered in Awake. Other code asks it
 * for a card's type or name, or for a grid object. The grid object comes from a prefab loaded from
 * a path made of a folder chosen by type plus the card name.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardsInfoContainer : ScriptableObject
{
	public List<CardsList> cardsLists;
}

[System.Serializable]
public class CardsList
{
	public CardType cardType;
	public List<CardId> cardsList;
}

public class CardsManager : MonoBehaviour
{
	[SerializeField]
	private CardsInfoContainer cardsInfoContainer;

	private static CardsManager _instance;
	/// <summary>
	/// Filled only by LoadCardsInfo. The lookups below index it directly, so an id that is not in
	/// the asset makes GetCardType, IsFloorCard and IsWallCard throw KeyNotFoundException.
	/// </summary>
	private Dictionary<CardId, CardType> cardsInfo;

	public static CardsManager GetInstance()
	{
		return _instance;
	}

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			LoadCardsInfo();
		}
		else
		{
			Debug.LogError("We can only have one cards manager per scene.");
			// Destroy(this) removes only this component, not its GameObject, and the registered
			// instance keeps its table.
			Destroy(this);
		}
	}

	private void OnDestroy()
	{
		// Only the registered instance clears the static reference, so destroying a rejected
		// duplicate leaves the live manager reachable.
		if (this == _instance)
		{
			_instance = null;
		}
	}

	public void LoadCardsInfo()
	{
		// Rebuilt from scratch on every call. Dictionary.Add throws ArgumentException if the same
		// card id appears twice, even in lists of different types.
		cardsInfo = new Dictionary<CardId, CardType>();

		for (int i = 0; i < cardsInfoContainer.cardsLists.Count; i++)
		{
			for (int j = 0; j < cardsInfoContainer.cardsLists[i].cardsList.Count; j++)
			{
				cardsInfo.Add(cardsInfoContainer.cardsLists[i].cardsList[j], cardsInfoContainer.cardsLists[i].cardType);
			}
		}
	}

	public CardType GetCardType(CardId cardId)
	{
		return cardsInfo[cardId];
	}

	public string GetCardName(CardId cardId, bool filterClothes = false)
	{
		string cardName = cardId.ToString();
		if (filterClothes)
		{
			if (cardName.Contains("Clothes"))
			{
				// Cuts the last seven characters whenever "Clothes" occurs anywhere in the name,
				// not only at the end; for example, "HatClothes" becomes "Hat".
				cardName = cardName.Substring(0, (cardName.Length - "Clothes".Length));
			}
		}

		return cardName;
	}

	public bool CardExists(CardId cardId)
	{
		return cardsInfo.ContainsKey(cardId);
	}

	public GridObject InstantitateGridObject(CardId cardId)
	{
		CardType gridObjectType = GetCardType(cardId);
		// For types other than Animal and Furniture the folder is an empty string, so the path is
		// just the card name.
		string gridObjectPath = GetResourcePathByCardType(gridObjectType);
		gridObjectPath += GetCardName(cardId, true);

		Object loadedObjectPrefab = ResourcesManager.Instance.Load(gridObjectPath);
		if (loadedObjectPrefab == null)
		{
			AR.Logger.LogError("Error when instantiating grid object: " + gridObjectPath);
			return null;
		}

		GridObject instanitatedGridObject = GridObjectInstantiator.Instantiate(loadedObjectPrefab as GameObject);
		return instanitatedGridObject;
	}

	private string GetResourcePathByCardType(CardType cardType)
	{
		switch (cardType)
		{
			case CardType.Animal:
				return "GridObjects/Animals/";
			case CardType.Furniture:
				return "GridObjects/Furnitures/";
			default:
				return string.Empty;
		}
	}

	public bool IsFloorCard(CardId cardId)
	{
		return this.cardsInfo[cardId] == CardType.Floor;
	}
	public bool IsWallCard(CardId cardId)
	{
		return this.cardsInfo[cardId] == CardType.Wall;
	}
}
