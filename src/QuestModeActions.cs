/// <summary>
/// The actions of the quest mode scene; None lets the scene start with the quest action.
/// </summary>
public enum QuestModeActions
{
    None,
    QuestAction,
    QuestHouseAction
}
