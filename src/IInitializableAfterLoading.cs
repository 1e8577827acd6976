/// <summary>
/// A component that needs a second set-up step once the saved house has been loaded into its room.
/// </summary>
public interface IInitializableAfterLoading
{
    void InitializeAfterLoading();
}
