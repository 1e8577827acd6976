/*
 * Keeps a first-in, first-out queue of furniture, each a card id with a texture. Add appends,
 * TryGetNextFurnitureInTruck removes and returns the oldest or null when empty, and IsTruckEmpty
 * reports whether nothing is queued.
 */
using System.Collections.Generic;
using AR;
using UnityEngine;

 
public class FurnitureInTruck
{
    public readonly CardId CardId;
    public readonly Texture2D Texture;
    public FurnitureInTruck(CardId cardId, Texture2D texture)
    {
        CardId = cardId;
        Texture = texture;
    }
}

public class Truck
{
    readonly List<FurnitureInTruck> _furniture = new List<FurnitureInTruck>();
    
    public void Add(CardId cardId, Texture2D texture)
    {
        _furniture.Add(new FurnitureInTruck(cardId, texture));
    }

    public FurnitureInTruck TryGetNextFurnitureInTruck()
    {
        FurnitureInTruck furnitureInTruck = null;
        if (_furniture.Count != 0)
        {
            furnitureInTruck = _furniture[0];
            _furniture.RemoveAt(0);
        }
        return furnitureInTruck;
    }

    public bool IsTruckEmpty()
    {
        return (_furniture.Count != 0) ? false : true;
    }
}
