/// <summary>
/// A part of a small object that is switched off while the object is deactivated.
/// </summary>
public interface IActivable
{
    void ActivateActivable();
    void DeactivateActivable();
}
