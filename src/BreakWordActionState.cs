/// <summary>
/// Steps of the spelling action: the word is shown whole, then broken into letters, then restored
/// once every letter is back in its slot.
/// </summary>
public enum BreakWordActionState
{
    WaitingToBreakWord,
    WordIsBroken,
    WordIsRestored
}
