/// <summary>
/// Told when a spawner has created a small object.
/// </summary>
public interface ISOSpawnerListener
{
    void DoOnObjectSpawned(SmallObject so);
}
