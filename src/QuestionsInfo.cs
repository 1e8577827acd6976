/*
 * Asset data for the quest: five question lists read by level number, each Question giving its
 * accepted cards, a prompt string and bubble text.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestionsInfo : ScriptableObject 
{
    public List<Question> questionsLevel0;
    public List<Question> questionsLevel1;
    public List<Question> questionsLevel2;
    public List<Question> questionsLevel3;
    public List<Question> questionsLevel4;
}


[System.Serializable]
public class Question
{
    public string questionStr;
    public List<CardId> cards;
    public string bubbleStr;
}
