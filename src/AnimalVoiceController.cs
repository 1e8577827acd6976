/*
 * Plays an animal's spoken lines as sequences of sound clips through the SoundPlayer on the same
 * GameObject, steered by a small state machine held in voiceState. Each question, furniture or
 * feedback request clears and refills Seq, then calls PlaySequence. PlaySequence subscribes to
 * OnSoundComplete and steps clip by clip until OnSequenceFinished runs. OnSequenceFinished raises
 * the talking events and, from the state, either replays the stored question or settles in
 * Stopped. Wrong and compliment feedback run as coroutines sharing one handle, so a touch, a
 * cut-out question or new feedback can cancel them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AnimalVoiceController : MonoBehaviour 
{
    #region NestedTypes

    /// <summary>
    /// Stopped is the idle state. PendingToRepeat and PendingToPlayNext make OnSequenceFinished
    /// replay the question. WaitingToPlay marks a delayed Invoke in flight. ReadingFurniture and
    /// PlayingWrongFeedback mark a furniture name or wrong-answer feedback being read.
    /// </summary>
    public enum VoiceState
    {
        Playing,
        Stopped,
        PendingToRepeat,
        PendingToPlayNext,
        WaitingToPlay,
        ReadingFurniture,
        PlayingWrongFeedback
    }

    #endregion

    #region Fields

    /// <summary>
    /// Taken from the same GameObject in Awake, so every play, stop and completion event goes
    /// through that component.
    /// </summary>
    private ZenvoRix.SoundPlayer m_soundPlayer;

    #endregion

    #region Properties

	/// <summary>
	/// Mirrors m_isAnimalTaklkingNow, which PlaySequence sets true and OnSequenceFinished sets
	/// false.
	/// </summary>
	public bool IsAnimalTalkingNow
	{
		get
		{
			return m_isAnimalTaklkingNow;
		}
		private set
		{
			
		}
	}

    /// <summary>
    /// Clips of the sequence being played, in order, with currentIndex pointing at the one playing;
    /// every request clears and refills it, so only one sequence exists at a time.
    /// </summary>
    private List<ZenvoRix.SoundInfo> Seq = new List<ZenvoRix.SoundInfo>();


    #endregion

    #region Private variables

    [SerializeField]
    private QuestVoiceInfo m_questionVoiceInfo;

    /// <summary>
    /// Card, letter, level and end flag are stored by TryPlayQuestionVoice, so a delayed or
    /// repeated PlayQuestionVoice and the FURNITURE and LETTER parts of a template use the latest
    /// question.
    /// </summary>
    private CardId m_cardID;
    private char m_letter;
    private int m_questionLevel;

	private bool m_currentLetterIsEnd;
    /// <summary>
    /// Id returned by SoundPlayer.Play for the clip now playing; completions carrying any other id
    /// are ignored, and ForceStopSequence stops this one.
    /// </summary>
    private int currentSoundId;
    private int currentIndex;
    private VoiceState voiceState = VoiceState.Stopped;
	/// <summary>
	/// OnStartTalking fires only when a sequence starts after the previous one finished, because
	/// OnSequenceFinished resets this flag; a sequence started over an unfinished one does not
	/// raise it again.
	/// </summary>
	private bool firstSpeak = true;


	private bool m_isAnimalTaklkingNow = false;

	/// <summary>
	/// OnEndTalking is raised at every sequence end, before the next state is chosen;
	/// OnEndPlayingWrongVoice is raised only when that end happens in PlayingWrongFeedback.
	/// </summary>
	public Action OnStartTalking;
	public Action OnEndTalking;
	public Action OnEndPlayingWrongVoice;

    #endregion

    #region Mono

    private void Awake()
    {
        m_soundPlayer = GetComponent<ZenvoRix.SoundPlayer>();
    }

	/// <summary>
	/// Handle of the running wrong or compliment feedback coroutine, null when none runs; while it
	/// is set, a touch in Stopped does not replay the question.
	/// </summary>
	Coroutine _wrongVoiceCoroutine = null;

    #endregion

    #region Play Voice

    /// <summary>
    /// Stores the question parameters, then acts by state. With cutOutPreviousQuestion, any active
    /// voice is stopped and the question replays after one second, or at once if already Stopped.
    /// Otherwise a playing question becomes PendingToPlayNext so OnSequenceFinished replays it;
    /// Stopped waits one second and ReadingFurniture two. In WaitingToPlay only the stored values
    /// change, so the pending Invoke plays the new question.
    /// </summary>
    public void TryPlayQuestionVoice(int quest_level, CardId card_id = CardId.None, char letter = ' ', bool is_end = false, bool cutOutPreviousQuestion = false)
    {
        // Because of the letter QUEST voice for question 4 and level 3
        m_letter = char.ToLower(letter);
        m_questionLevel = quest_level;
        m_cardID = card_id;

		m_currentLetterIsEnd = is_end;

        if (cutOutPreviousQuestion)
        {
            if (voiceState != VoiceState.Stopped)
            {
				TryStopWrongVoiceCoroutine();
                ForceStopSequence();
                WaitAndPlay(1.0f);
            }
            else
            {
                PlayQuestionVoice();
            }
        }
        else if (voiceState == VoiceState.Playing || voiceState == VoiceState.PendingToRepeat)
        {
            ChangeVoiceState(VoiceState.PendingToPlayNext);
        }
        else if (voiceState == VoiceState.Stopped)
        {
            WaitAndPlay(1.0f);
        }
        else if (voiceState == VoiceState.ReadingFurniture)
        {
            WaitAndPlay(2.0f);
        }
    }

    /// <summary>
    /// Cancelling first keeps a single TriggerPlayQuestionVoice pending, so repeated requests push
    /// the play time back instead of stacking; the string must match the method name.
    /// </summary>
    private void WaitAndPlay(float timeToWait = 1.0f)
    {
        ChangeVoiceState(VoiceState.WaitingToPlay);
        CancelInvoke("TriggerPlayQuestionVoice");
        Invoke("TriggerPlayQuestionVoice", timeToWait);
    }

    /// <summary>
    /// Unless the state is Stopped or WaitingToPlay, the sequence is ended first through
    /// OnSequenceFinished, which raises OnEndTalking and picks the next state. The handler is then
    /// detached and currentSoundId stopped. A pending delayed play is not cancelled here.
    /// </summary>
    public void ForceStopSequence()
    {
        if ((voiceState != VoiceState.Stopped) && (voiceState != VoiceState.WaitingToPlay))
        {
            OnSequenceFinished();
        }
        m_soundPlayer.OnSoundComplete -= OnSoundCompleteHandler;
        m_soundPlayer.Stop(currentSoundId, 0.2f);
    }

    /// <summary>
    /// A touch during wrong feedback cuts it and replays the question at once. When idle with no
    /// feedback coroutine alive, the question replays. Any other state ignores the touch.
    /// </summary>
    public void OnTouchHandler()
    {
        if (voiceState == VoiceState.PlayingWrongFeedback)
        {
            TryStopWrongVoiceCoroutine();
            ForceStopSequence();
            PlayQuestionVoice();

        }
        else if (voiceState == VoiceState.Stopped && _wrongVoiceCoroutine == null)
        {
            PlayQuestionVoice();
        }
    }

    /// <summary>
    /// Runs when the last clip completes or a sequence is cut short. It resets the talking flags
    /// and ends wrong-feedback bookkeeping. Pending states replay the question; playing states
    /// settle in Stopped; Stopped and WaitingToPlay stay unchanged.
    /// </summary>
    private void OnSequenceFinished()
    {
		firstSpeak = true;
		m_isAnimalTaklkingNow = false;

		if (OnEndTalking != null) {
			OnEndTalking ();
		}

		if (voiceState == VoiceState.PlayingWrongFeedback) {
			if (OnEndPlayingWrongVoice != null) {
				OnEndPlayingWrongVoice ();
			}
			TryStopWrongVoiceCoroutine ();
		}

        // Detaching before any replay below matters: PlaySequence subscribes again, so the handler
        // stays attached once.
        m_soundPlayer.OnSoundComplete -= OnSoundCompleteHandler;

        if (voiceState == VoiceState.PendingToRepeat || voiceState == VoiceState.PendingToPlayNext)
        {
            PlayQuestionVoice();
        }
        else if (voiceState == VoiceState.Playing || voiceState == VoiceState.ReadingFurniture 
            || voiceState == VoiceState.PlayingWrongFeedback)
        {
            ChangeVoiceState(VoiceState.Stopped);
        }
    }

    private void ChangeVoiceState(VoiceState newVoiceState)
    {
        voiceState = newVoiceState;
    }

    private void TriggerPlayQuestionVoice()
    {
        PlayQuestionVoice();
    }

    private void PlayQuestionVoice()
    {
        ChangeVoiceState(VoiceState.Playing);
        PlayVoiceByLevel(m_questionLevel);
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so a list of 3 yields index 0, 1 or 2, and
    /// an empty list makes the indexer throw. Level 4 picks the end or start list from
    /// m_currentLetterIsEnd. Other levels only log, leaving voiceState at Playing with no clip
    /// started.
    /// </summary>
    private void PlayVoiceByLevel(int level)
    {
        int rand = 0;
        switch (level)
        {
            case 0:
                rand = UnityEngine.Random.Range(0, m_questionVoiceInfo.questionsLevel0.Count);
                PlayWithSoundInfo(m_questionVoiceInfo.questionsLevel0[rand]);
                break;
            case 1:
                rand = UnityEngine.Random.Range(0, m_questionVoiceInfo.questionsLevel1.Count);
                PlayWithSoundInfo(m_questionVoiceInfo.questionsLevel1[rand]);
                break;
            case 2:
                rand = UnityEngine.Random.Range(0, m_questionVoiceInfo.questionsLevel2.Count);
                PlayWithSoundInfo(m_questionVoiceInfo.questionsLevel2[rand]);
                break;
            case 3:
                rand = UnityEngine.Random.Range(0, m_questionVoiceInfo.questionsLevel3.Count);
                PlayWithSoundInfo(m_questionVoiceInfo.questionsLevel3[rand]);
                break;
            case 4:
                if (m_currentLetterIsEnd)
                {
                    rand = UnityEngine.Random.Range(0, m_questionVoiceInfo.questionsLevel4_end.Count);
                    PlayWithSoundInfo(m_questionVoiceInfo.questionsLevel4_end[rand]);
                }
                else
                {
                    rand = UnityEngine.Random.Range(0, m_questionVoiceInfo.questionsLevel4_start.Count);
                    PlayWithSoundInfo(m_questionVoiceInfo.questionsLevel4_start[rand]);
                }
                break;
            default:
                AR.Logger.LogWarning("Level information is out of range");
                break;
        }
    }

    /// <summary>
    /// Only furniture cards other than IroningBoard qualify. For them, a playing or pending
    /// question is cut and Seq is rebuilt from every furnitureVoice entry matching the card, then
    /// played in ReadingFurniture. With no match, Seq is empty, the sequence ends at once and the
    /// state falls to Stopped. Other cards return false untouched, which lets the feedback
    /// coroutines skip their extra wait.
    /// </summary>
    public bool TryReadOneFurniture(CardId cardID)
    {
		if (CardsManager.GetInstance().GetCardType(cardID) == CardType.Furniture 
            && cardID != CardId.IroningBoard)
        {
            if (voiceState == VoiceState.PendingToPlayNext || voiceState == VoiceState.PendingToRepeat 
                || voiceState == VoiceState.Playing)
            {
                ForceStopSequence();
            }

            ChangeVoiceState(VoiceState.ReadingFurniture);

            CleanSequence();

            for (int i = 0; i < m_questionVoiceInfo.furnitureVoice.Count; i++)
            {
                // Check whether this voice refers to the current card.
                if (cardID.Equals(m_questionVoiceInfo.furnitureVoice[i].cardInfo))
                {
                    // Add the voice to play into the sequence
                    ZenvoRix.SoundInfo furnitureToPlay = m_questionVoiceInfo.furnitureVoice[i].furniture;
                    Seq.Add(furnitureToPlay);
                }
            }

            PlaySequence();
            return true;
        }
        return false;
    }


    /// <summary>
    /// Builds Seq from a question template. VOICE parts add their own clip. FURNITURE and
    /// FURNITURE_QUEST add the name or question clip of each furnitureVoice entry matching
    /// m_cardID. LETTER and LETTER_QUEST add each clip whose name ends with m_letter. forcedCard
    /// and forcedChar override the stored values first, with a space meaning no override; a part
    /// with no match adds nothing.
    /// </summary>
    public void PlayWithSoundInfo(QuestionVoiceSequence sound_sequence, CardId forcedCard = CardId.None, char forcedChar = ' ')
    {
        CleanSequence();

        if (forcedCard != CardId.None)
        {
            m_cardID = forcedCard;
        }

        if (forcedChar != ' ')
        {
            m_letter = forcedChar;
        }

        for (int i = 0; i < sound_sequence.voice.Count; i++)
        {
            VoiceType type = sound_sequence.voice[i].voiceType;
            switch (type)
            {
                case VoiceType.VOICE:
                    Seq.Add(sound_sequence.voice[i].singleVoices);
                    break;
                case VoiceType.FURNITURE:
                    for (int j = 0; j < m_questionVoiceInfo.furnitureVoice.Count; j++)
                    {
                        if (m_cardID.Equals(m_questionVoiceInfo.furnitureVoice[j].cardInfo))
                        {
                            ZenvoRix.SoundInfo furnitureToPlay = m_questionVoiceInfo.furnitureVoice[j].furniture;
                            Seq.Add(furnitureToPlay);
                        }
                    }
                    break;
                case VoiceType.FURNITURE_QUEST:
                    for (int j = 0; j < m_questionVoiceInfo.furnitureVoice.Count; j++)
                    {
                        if (m_cardID.Equals(m_questionVoiceInfo.furnitureVoice[j].cardInfo))
                        {
                            ZenvoRix.SoundInfo furnitureToPlay = m_questionVoiceInfo.furnitureVoice[j].furnitureQuest;
                            Seq.Add(furnitureToPlay);
                        }
                    }
                    break;
                case VoiceType.LETTER:
                    for (int j = 0; j < m_questionVoiceInfo.letterVoice.Count; j++)
                    {
                        int length = m_questionVoiceInfo.letterVoice[j].name.Length;
                        // Only the last character of the clip name is compared. m_letter is
                        // lowercased in TryPlayQuestionVoice but not when forced, so for letter
                        // 'b' a name ending in 'b' matches and one ending in 'B' does not.
                        if (m_letter == m_questionVoiceInfo.letterVoice[j].name[length - 1])
                        {
                            ZenvoRix.SoundInfo letterToPlay = m_questionVoiceInfo.letterVoice[j];
                            Seq.Add(letterToPlay);
                        }
                    }
                    break;
                case VoiceType.LETTER_QUEST:
                    for (int j = 0; j < m_questionVoiceInfo.letterQuestVoice.Count; j++)
                    {
                        int length = m_questionVoiceInfo.letterQuestVoice[j].name.Length;
                        if (m_letter == m_questionVoiceInfo.letterQuestVoice[j].name[length - 1])
                        {
                            ZenvoRix.SoundInfo letterToPlay = m_questionVoiceInfo.letterQuestVoice[j];
                            Seq.Add(letterToPlay);
                        }
                    }
                    break;
                default:
                    AR.Logger.LogWarning("Need set voice type");
                    break;
            }
        }
        PlaySequence();
    }

    /// <summary>
    /// Level 4 maps to the end list and 5 to the start list; any other level returns -1.
    /// </summary>
    public int GetEntriesPerLevel(int level)
    {
        switch (level)
        {
            case 0:
                return m_questionVoiceInfo.questionsLevel0.Count;
            case 1:
                return m_questionVoiceInfo.questionsLevel1.Count;
            case 2:
                return m_questionVoiceInfo.questionsLevel2.Count;
            case 3:
                return m_questionVoiceInfo.questionsLevel3.Count;
            case 4:
                return m_questionVoiceInfo.questionsLevel4_end.Count;
            case 5:
                return m_questionVoiceInfo.questionsLevel4_start.Count;
        }

        return -1;
    }

    /// <summary>
    /// Restarts at index 0, attaches the stepping handler and marks the animal as talking before
    /// the first clip plays.
    /// </summary>
    private void PlaySequence()
    {
        currentIndex = 0;
        m_soundPlayer.OnSoundComplete += OnSoundCompleteHandler;

		m_isAnimalTaklkingNow = true;

		if (firstSpeak) {
			firstSpeak = false;
			if (OnStartTalking != null) {
				OnStartTalking ();
			}
		}

        PlayInfoFromSeq();
    }

    /// <summary>
    /// With 3 clips, indices 0, 1 and 2 play in turn; after the third completes the index is 3 and
    /// the sequence finishes. An empty Seq finishes immediately.
    /// </summary>
    private void PlayInfoFromSeq()
    {
        if (currentIndex < Seq.Count)
        {
            currentSoundId = m_soundPlayer.Play(Seq[currentIndex].name.ToString());
        }
        else
        {
            OnSequenceFinished();
        }
    }

    private void OnSoundCompleteHandler(int sound_id)
    {
        // The player is shared, so completions of sounds this controller did not start last are
        // ignored.
        if (sound_id == currentSoundId)
        {
            currentIndex++;
            PlayInfoFromSeq();
        }
    }

    private void CleanSequence()
    {
        Seq.Clear();
    }

	public void PlayWrongVoice(CardId cardId){
		TryStopWrongVoiceCoroutine ();
		_wrongVoiceCoroutine = StartCoroutine(PlayWrongVoiceCoroutine(cardId));
	}

	private void TryStopWrongVoiceCoroutine(){
		if (_wrongVoiceCoroutine != null) {
			StopCoroutine(_wrongVoiceCoroutine);
			_wrongVoiceCoroutine = null;
		}
	}

	/// <summary>
	/// Stops the voice, waits 0.2 s, then reads the card's furniture name, waiting 1.8 s more if
	/// one was read. It then plays a random wrongVoice clip in PlayingWrongFeedback. The handle
	/// stays set until OnSequenceFinished sees that state and clears it, blocking touch replay for
	/// the whole feedback.
	/// </summary>
	private IEnumerator PlayWrongVoiceCoroutine(CardId cardId){
		ForceStopSequence ();
		yield return new WaitForSeconds(0.2f);
		// Try to read furniture if the answer is wrong
		if(TryReadOneFurniture(cardId))
			yield return new WaitForSeconds(1.8f);
		// Read a wrong message
		ChangeVoiceState(VoiceState.PlayingWrongFeedback);
		ReadFeedbackWithSoundInfo (m_questionVoiceInfo.wrongVoice [UnityEngine.Random.Range (0, m_questionVoiceInfo.wrongVoice.Count)]);

	}

	public void PlayComplimentVoice(CardId cardId){
		TryStopWrongVoiceCoroutine ();
		// Kept like the wrong voice's, so that a new question or feedback can stop it.
		_wrongVoiceCoroutine = StartCoroutine (PlayComplimentVoiceCoroutine (cardId));
	}

	/// <summary>
	/// Same steps as the wrong feedback, with a 1 s furniture wait and a random complimentVoice
	/// played in Playing. The handle is cleared once the compliment starts, so touches are not
	/// blocked while it plays.
	/// </summary>
	private IEnumerator PlayComplimentVoiceCoroutine(CardId card_id)
	{
		ForceStopSequence();
		yield return new WaitForSeconds (0.2f);

		// Try to read furniture if the answer is fine
		if ( TryReadOneFurniture(card_id) )
			yield return new WaitForSeconds (1.0f);
		
		ChangeVoiceState(VoiceState.Playing);
		ReadFeedbackWithSoundInfo(m_questionVoiceInfo.complimentVoice[UnityEngine.Random.Range(0, m_questionVoiceInfo.complimentVoice.Count)]);
		_wrongVoiceCoroutine = null;
	}

	/// <summary>
	/// These one-clip voices stop the current sequence and play a random clip of their list in
	/// Playing; they do not touch _wrongVoiceCoroutine.
	/// </summary>
	public void PlayThanksVoice()
	{ 
        ForceStopSequence();
        ChangeVoiceState(VoiceState.Playing);
        ReadFeedbackWithSoundInfo(m_questionVoiceInfo.thanksVoice[UnityEngine.Random.Range(0, m_questionVoiceInfo.thanksVoice.Count)]);
	}

    public void PlayHighFiveVoice()
    {
        ForceStopSequence();
        ChangeVoiceState(VoiceState.Playing);
        ReadFeedbackWithSoundInfo(m_questionVoiceInfo.highFiveVoice[UnityEngine.Random.Range(0, m_questionVoiceInfo.highFiveVoice.Count)]);
    }

	public void PlayMoveInVoice()
	{ 
        ForceStopSequence();
        ChangeVoiceState(VoiceState.Playing);
        ReadFeedbackWithSoundInfo(m_questionVoiceInfo.moveInVoice[UnityEngine.Random.Range(0, m_questionVoiceInfo.moveInVoice.Count)]);
	}

	public void PlayMoveFurnitureVoice()
	{ 
        ForceStopSequence();
        ChangeVoiceState(VoiceState.Playing);
        ReadFeedbackWithSoundInfo(m_questionVoiceInfo.moveFurnitureVoice[UnityEngine.Random.Range(0, m_questionVoiceInfo.moveFurnitureVoice.Count)]);
	}

    /// <summary>
    /// The caller sets the state before this, so OnSequenceFinished resolves the end of this single
    /// clip from it.
    /// </summary>
    private void ReadFeedbackWithSoundInfo(ZenvoRix.SoundInfo sound_info)
    {
        CleanSequence();
        Seq.Add(sound_info);
        PlaySequence();
    }

	/// <summary>
	/// Plays a chosen template by level and index, and only when Stopped; any other state ignores
	/// the call. For level 4, isLevel3End true picks the end list. Levels outside 0–4 leave an
	/// empty list, so any index throws.
	/// </summary>
	public void PlayWithSoundInfo(int level, int index, CardId forcedCard = CardId.None, char forcedChar = ' ', bool isLevel3End = true)
    {
		if (voiceState == VoiceState.Stopped)
		{
	        List<QuestionVoiceSequence> sound_sequence = new List<QuestionVoiceSequence>();
	        switch(level)
	        {
	            case 0:
	                sound_sequence = m_questionVoiceInfo.questionsLevel0;
	                break;
	            case 1:
	                sound_sequence = m_questionVoiceInfo.questionsLevel1;
	                break;
	            case 2:
	                sound_sequence = m_questionVoiceInfo.questionsLevel2;
	                break;
	            case 3:
	                sound_sequence = m_questionVoiceInfo.questionsLevel3;                
	                break;
	            case 4:
	                sound_sequence = isLevel3End ? m_questionVoiceInfo.questionsLevel4_end : m_questionVoiceInfo.questionsLevel4_start;
	                break;
	        }

			PlayWithSoundInfo(sound_sequence[index], forcedCard, forcedChar);
		}
    }

    #endregion
}
