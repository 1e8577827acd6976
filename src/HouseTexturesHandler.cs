/*
 * Maps room card ids to the wall and floor textures assigned in the inspector, grouped under Walls
 * and Floor.
 */
using UnityEngine;
using EasyEditor;

public class HouseTexturesHandler : MonoBehaviour 
{
	[Inspector(group = "Walls")]
	[SerializeField]
	private Texture2D livingRoomWall;

	[SerializeField]
	private Texture2D kitchenWall;

	[SerializeField]
	private Texture2D bathRoomWall;

	[SerializeField]
	private Texture2D bedroomWall;

	[Inspector(group = "Floor")]
	[SerializeField]
	private Texture2D livingRoomFloor;

	[SerializeField]
	private Texture2D kitchenFloor;

	[SerializeField]
	private Texture2D bathRoomFloor;

	[SerializeField]
	private Texture2D bedroomFloor;

	public Texture2D GetFloorTexture(CardId cardId)
	{
		// Only the four floor cards match; any other id, including a wall card, returns null.
		switch(cardId)
		{
			case CardId.LivingRoomFloor: return livingRoomFloor;
			case CardId.KitchenFloor: return kitchenFloor;
			case CardId.BathRoomFloor: return bathRoomFloor;
			case CardId.BedRoomFloor: return bedroomFloor;
		}

		return null;
	}

	public Texture2D GetWallTexture(CardId cardId)
	{
		// Likewise only the four wall cards match; floor ids and any other ids return null.
		switch(cardId)
		{
			case CardId.LivingRoomWall: return livingRoomWall;
			case CardId.KitchenWall: return kitchenWall;
			case CardId.BathRoomWall: return bathRoomWall;
			case CardId.BedRoomWall: return bedroomWall;
		}

		return null;
	}
}
