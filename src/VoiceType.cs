/// <summary>
/// Kind of one entry of a question voice sequence: a fixed clip, the card's furniture name (plain
/// or in question form) or the question's letter (plain or in question form).
/// </summary>
public enum VoiceType
{
    VOICE,
    FURNITURE,
    FURNITURE_QUEST,
    LETTER,
    LETTER_QUEST
}
