/// <summary>
/// The kind of an object placed on a room's grid: an animal (juniors carry "Jr" in their name,
/// which is how AnimalOnGrid tells them apart) or a piece of furniture. Saved houses store it, and
/// GridObjectDataConverter loads the prefab named after it.
/// </summary>
public enum GridObjectType
{
    // Animals
    MeiMei,
    Richy,
    Tao,
    ZenleTix,
    Ziggy,

    // Junior animals
    MeiMeiJr,
    RichyJr,
    TaoJr,
    ZenleTixJr,
    ZiggyJr,

    // Furniture
    Bathtub,
    Bed,
    Bookshelf,
    Chair,
    CoffeeMachine,
    Counter,
    Crib,
    Dishwasher,
    Drawer,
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
    TowelRack,
    Wardrobe,
    WashingMachine
}
