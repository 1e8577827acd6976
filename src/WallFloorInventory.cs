/*
 * Maps room wall and floor ids to textures in both directions, using arrays set in the inspector.
 * Lookups are linear and stop at the first matching entry.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using ZenvoRix;

public class WallFloorInventory : ScriptableObject
{

		#region Public Structures

	/// <summary>
	/// Undetermined is -1, and the rooms take 0 to 3 in order.
	/// </summary>
	public enum WallId {Undetermined = -1, LivingRoomWall, KitchenWall, BathRoomWall, BedRoomWall};

	public enum FloorId {Undetermined = -1, LivingRoomFloor, KitchenFloor, BathRoomFloor, BedRoomFloor};

	[Serializable]
	public class Wall
	{
			public WallId wallId;
			public Texture2D texture;

	}


	[Serializable]
	public class Floor
	{
			public FloorId floorId;
			public Texture2D texture;

	}

		#endregion


		#region Public methods

	/// <summary>
	/// Enum.Parse throws on a name that is not a WallId; a valid id with no entry returns null.
	/// </summary>
	public Wall GetWallTexture(string wallIdString)
	{
		WallId wallId = (WallId)Enum.Parse(typeof(WallId), wallIdString);
		Wall wall = null;
		for (int n = 0; n < wallTextures.Length; n++)
		{
				if(wallTextures[n].wallId == wallId)
				{
						wall = wallTextures[n];
						break;
				}	
		}
		return wall;
	}

	/// <summary>
	/// Same as GetWallTexture: an unknown name throws and a missing entry returns null.
	/// </summary>
	public Floor GetFloorTexture(string floorIdString)
	{
		FloorId floorId = (FloorId)Enum.Parse(typeof(FloorId), floorIdString);
		Floor floor = null;
		for (int n = 0; n < floorTextures.Length; n++)
			{
					if(floorTextures[n].floorId == floorId)
					{
							floor = floorTextures[n];
							break;
					}	
		}
		return floor;
	}

	/// <summary>
	/// Matches by texture reference and returns Undetermined when no entry uses the texture.
	/// </summary>
	public FloorId GetFloorId(Texture2D texture)
	{
		FloorId floorId = FloorId.Undetermined;

		for(int n = 0; n < floorTextures.Length; n++)
		{
				if(floorTextures[n].texture == texture)
				{
						floorId = floorTextures[n].floorId;
						break;
				}
		}

		return floorId;
	}

	/// <summary>
	/// Same as GetFloorId, for walls.
	/// </summary>
	public WallId GetWallId(Texture2D texture)
	{
		WallId wallId = WallId.Undetermined;

		for(int n = 0; n < wallTextures.Length; n++)
		{
				if(wallTextures[n].texture == texture)
				{
						wallId = wallTextures[n].wallId;
						break;
				}
		}

		return wallId;
	}

		#endregion

		[SerializeField] private Wall[] wallTextures;
		[SerializeField] private Floor[] floorTextures;
}
