/// <summary>
/// What a tester instantiator button creates.
/// </summary>
public enum InstantiatorType
{
    GridObject,
    SmallObject
}
