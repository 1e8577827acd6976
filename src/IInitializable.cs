/// <summary>
/// A component that its owner sets up explicitly (usually found with GetComponents) instead of
/// relying on Awake order.
/// </summary>
public interface IInitializable
{
    void Initialize();
}
