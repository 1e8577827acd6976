/// <summary>
/// One value per printed card, numbered 1 to 38 without gaps after None (the voice tester steps
/// through them by number). The name is the card's word, the image target's name and, for
/// furniture and animals, the prefab name under GridObjects/Furnitures or GridObjects/Animals
/// ("Clothes" is cut from a name to find its prefab).
/// </summary>
public enum CardId
{
    None = 0,

    // Animals
    MeiMei = 1,
    Richy,
    Tao,
    ZenleTix,
    Ziggy,

    // Furniture
    Bathtub,
    Bed,
    CoffeeMachine,
    Crib,
    Dishwasher,
    Fan,
    Fridge,
    GrandfatherClock,
    Heater,
    IroningBoard,
    Lamp,
    Mirror,
    NightStand,
    Oven,
    RockingChair,
    Shower,
    Sink,
    Sofa,
    StereoSystem,
    Stove,
    Table,
    Television,
    Toilet,
    WardrobeClothes,
    WashingMachine,

    // Floors
    LivingRoomFloor,
    KitchenFloor,
    BathRoomFloor,
    BedRoomFloor,

    // Walls
    LivingRoomWall,
    KitchenWall,
    BathRoomWall,
    BedRoomWall
}
