/// <summary>
/// Creates a small object (a shelf anchor refilling itself, a wardrobe giving a clothe).
/// </summary>
public interface ISOSpawner
{
    SmallObject SpawnSO(bool animated = false);
    void SetListener(ISOSpawnerListener listener);
}
