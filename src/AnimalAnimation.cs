/// <summary>
/// Layer 0 states shared by the animal's head and body animators. Each member's name is the
/// animator state name that AnimalAnimationsManager cross-fades to, so a rename needs the matching
/// state renamed too.
/// </summary>
public enum AnimalAnimation
{
    Idle,
    Dragged,
    Hi,
    Eat,
    Drink,
    Dance,
    Mirror,
    WatchTV,
    HavingShower
}
