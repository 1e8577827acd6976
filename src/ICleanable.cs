/// <summary>
/// An object that can be cleaned (a dirty cup in the dishwasher or under the tap). Returns whether
/// it was cleaned.
/// </summary>
public interface ICleanable
{
    bool Clean(bool emptyContainer = false);
}
