using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Serializable lets Unity save these nested classes inside the asset and show their fields in the
/// Inspector; without it their data would not be kept.
/// </summary>
[Serializable]
public class QuestionVoiceSequence
{
    /// <summary>
    /// One question's voice lines, each pairing a voice type with its sound.
    /// </summary>
    public List<SingleVoice> voice;
}   //  End of class QuestionVoiceSequence

[Serializable]
public class SingleVoice
{
    public VoiceType voiceType;
    public ZenvoRix.SoundInfo singleVoices;
}   //  End of class SingleVoice

[Serializable]
public class FurnitureInfo
{
    /// <summary>
    /// Ties one card id to two sounds: one for the furniture and one for its quest prompt.
    /// </summary>
    public CardId cardInfo;
    public ZenvoRix.SoundInfo furniture;
    public ZenvoRix.SoundInfo furnitureQuest;
}

/// <summary>
/// Data-only asset whose lists are filled in the editor; it holds no logic of its own.
/// </summary>
public class QuestVoiceInfo : ScriptableObject
{
	/// <summary>
	/// Each level list holds one entry per question.
	/// </summary>
	public List<QuestionVoiceSequence> questionsLevel0;           //  Start Quest 1 (Bedroom).
    public List<QuestionVoiceSequence> questionsLevel1;           //  Start Quest 2 (Kitchen).
    public List<QuestionVoiceSequence> questionsLevel2;
    public List<QuestionVoiceSequence> questionsLevel3;
    public List<QuestionVoiceSequence> questionsLevel4_start;     //  Questions if moving to Hall1 from Hall0.
    public List<QuestionVoiceSequence> questionsLevel4_end;       //  Questions if moving to Hall1 from Hall2.
    public List<ZenvoRix.SoundInfo> letterVoice;
    public List<ZenvoRix.SoundInfo> letterQuestVoice;
    public List<FurnitureInfo> furnitureVoice;
    public List<ZenvoRix.SoundInfo> thanksVoice;
    public List<ZenvoRix.SoundInfo> furnitureTest;
    public List<ZenvoRix.SoundInfo> furnitureQuestTest;
    public List<ZenvoRix.SoundInfo> complimentVoice;
    public List<ZenvoRix.SoundInfo> highFiveVoice;
    public List<ZenvoRix.SoundInfo> moveFurnitureVoice;
    public List<ZenvoRix.SoundInfo> wrongVoice;
    public List<ZenvoRix.SoundInfo> moveInVoice;       //  V4 Interactivity.

    public void OnEnable()
    {
	}
}
