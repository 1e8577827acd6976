/*
 * Runs a quest round. StartTruck picks the question count and shows it on the truck, and
 * StartQuestions plays a timed intro. Each question is then drawn at random for the difficulty
 * system's current level, skipping recently used ones, and its banner and bubble are filled in
 * before the animal voices it. AnswerAQuestion checks a card against the question's accepted
 * cards; a match counts down the truck number and either schedules the next question or ends the
 * round. currentState and askingQuestionForFirstTime decide in CanReceiveAnswers when answers are
 * taken. Init must run before StartQuestions.
 */
using System.Collections;
using System.Collections.Generic;
using DP;
using AR;
using UnityEngine;

public class QuestionController : MonoBehaviour
{
    // Static constants

    private const int           QUESTIONS_SUM_MAX        = 6;
    private const int           QUESTIONS_SUM_MIN        = 4;
    /// <summary>
    /// Recent-question history limit: AddedIntoPassedQuestion trims only once the list holds more
    /// than 13, so the 14 most recent questions are excluded from redraws.
    /// </summary>
    private const int           QUESTION_REPEAT_MAX      = 13;

    // Inspector variables
    [SerializeField]
    private TruckController m_truck;
    [SerializeField]
    private QuestModeAnimalController m_animalController;
    [SerializeField]
    private QuestAction m_questAction;
    [SerializeField]
    private QuestionsInfo m_questionInfo;

    private int                 m_questionsSum;
    /// <summary>
    /// Questions still to answer; FinishAQuestion lowers it by one per correct answer, and 0 means
    /// the round is done.
    /// </summary>
    private int                 m_leftQuestionSum;

    /// <summary>
    /// Set when the last question is answered; CanReceiveAnswers then rejects every card.
    /// </summary>
    private bool m_isTaskFnished;
    private bool m_animalHappy;

    /// <summary>
    /// Written only for level 4 questions, true when the question string starts with '_'; other
    /// levels pass the last written value on to PlayAnimalVoice.
    /// </summary>
    private bool m_isCurrentLetterEndType;

    [HideInInspector]
    public char m_currentLetterForQuestion;
    [HideInInspector]
    public List<CardId> m_currentQuestionAnswerCards;

    /// <summary>
    /// AboutToAsk blocks answers in CanReceiveAnswers; InitAQuestion sets Asking once the new
    /// question is out, and the delayed-question and five-wrong paths set it back to AboutToAsk.
    /// </summary>
    private QuestionControllerState currentState = QuestionControllerState.AboutToAsk;
    /// <summary>
    /// True from InitAQuestion until the animal's OnEndTalking event fires; while true only a
    /// correct card is accepted.
    /// </summary>
    private bool askingQuestionForFirstTime = true;

    private DifficultySystem m_difficultySystem;
    /// <summary>
    /// Recently asked questions, oldest first; Contains compares Question references, so two
    /// entries with equal contents still count as different questions.
    /// </summary>
    private List<Question>      m_passedQuestion;

    public bool IsLastQuestion()
    {
        return m_leftQuestionSum == 0;
    }

    public TruckController Truck { get { return m_truck; } private set { } }
    public QuestModeAnimalController AnimalController { get { return m_animalController; } private set { } }

    /// <summary>
    /// Creates the history list and difficulty system that the question flow reads, so it must run
    /// before StartQuestions.
    /// </summary>
    public void Init()
    {
        m_passedQuestion = new List<Question>();

        m_difficultySystem = new DifficultySystem();
        m_difficultySystem.Init();

        m_animalController.Init();
    }

    public void StartTruck()
    {
        // Random.Range with ints excludes the upper bound, so this gives 4 or 5 questions.
        m_questionsSum         = Random.Range(QUESTIONS_SUM_MIN, QUESTIONS_SUM_MAX);
        m_questAction.CanNotShowModel();
        m_leftQuestionSum      = m_questionsSum;
        // Zero delay, so the starting count appears at once.
        m_truck.ChangeNum(m_leftQuestionSum, 0);
    }

    public void StartQuestions()
    {
        m_isTaskFnished = false;
        m_animalController.StartAnimalController();
        // Removing before adding keeps a single subscription if StartQuestions runs more than
        // once.
        m_animalController.AnimalVoiceController.OnEndTalking -= OnAnimalEndTalkingHandler;
        m_animalController.AnimalVoiceController.OnEndTalking += OnAnimalEndTalkingHandler;
        StartCoroutine(StartQuestionsFlow());
    }

    void OnDestroy()
    {
        // Detaches both handlers so the voice controller no longer calls back into this destroyed
        // component.
        m_animalController.AnimalVoiceController.OnEndTalking -= OnAnimalEndTalkingHandler;
        m_animalController.AnimalVoiceController.OnEndPlayingWrongVoice -= OnEndPlayingWrongVoiceHandler;
    }

    /// <summary>
    /// False while AboutToAsk or after the round ends; otherwise true, except that during the first
    /// telling only a correct card passes. Example: Asking, first telling, wrong card gives false;
    /// the same card after OnEndTalking gives true. SkipButtonController passes CardId.None here.
    /// </summary>
    public bool CanReceiveAnswers(CardId cardId)
    {
        bool isCorrectAnswer = m_currentQuestionAnswerCards.Contains(cardId);
        bool result = currentState != QuestionControllerState.AboutToAsk && !m_isTaskFnished &&
        (
            !askingQuestionForFirstTime || 
            (askingQuestionForFirstTime && isCorrectAnswer)
        );

        return result;
    }

    enum QuestionControllerState
    {
        ShowingWrongFeedback,
        Asking,
        AboutToAsk
    }


    /// <summary>
    /// Timeline from the call: truck enters at 0.2 s, the animal pops out and speaks at 2.2 s, the
    /// first question comes at 8.2 s, touch voice and quest UI at 10.2 s, and showing the model is
    /// allowed at 12.2 s.
    /// </summary>
    IEnumerator StartQuestionsFlow()
    {
        yield return new WaitForSeconds(0.2f);
        m_truck.TruckEnterScene();

        yield return new WaitForSeconds(2f);
        m_animalController.PopOut();
        m_animalController.AnimalVoiceController.PlayMoveInVoice();

        yield return new WaitForSeconds(6f);
        // No earlier question exists to cut off, hence false.
        InitAQuestion(m_difficultySystem.GetLevel(), false);

        yield return new WaitForSeconds(2f);
        m_animalController.playVoiceOnTouch = true;

        InGameUI.GetCurrentUI<QuestModeUI>().ShowQuestText();
        InGameUI.GetCurrentUI<QuestModeUI>().ShowBackButton();
        InGameUI.GetCurrentUI<QuestModeUI>().SetFlipCameraButtonVisible(true);
        InGameUI.GetCurrentUI<QuestModeUI>().ShowFlipButtonAnimation();

        yield return new WaitForSeconds(2f);
        m_questAction.CanShowModel();
    }

    IEnumerator TriggerInitAQuestion(float timeToWait)
    {
        // Blocks answers for the whole wait, before the next question is drawn.
        currentState = QuestionControllerState.AboutToAsk;
        yield return new WaitForSeconds(timeToWait);
        InitAQuestion(m_difficultySystem.GetLevel(), true);
    }

    public bool AskingQuestionForFirstTime { get { return askingQuestionForFirstTime; } private set { } }

    private void InitAQuestion(int level, bool cutOutPreviousQuestion)
    {
        // Must come first: it fills the answer cards and letter fields that PlayAnimalVoice reads
        // below.
        GetTheDataOfAQuestion(level);

        InGameUI.GetCurrentUI<QuestModeUI>().ShowQuestText();
        InGameUI.GetCurrentUI<QuestModeUI>().DarkenSkipButton();
        m_questAction.SetWrongCounterToStart();

        m_animalController.bubbleController.PlayBubblePopAnimation();


        // cards[0] is read, so every question needs at least one card.
        m_animalController.PlayAnimalVoice(level, m_currentQuestionAnswerCards[0], 
                                             m_currentLetterForQuestion, m_isCurrentLetterEndType, cutOutPreviousQuestion);

        // Set last, so answers are taken only once the question is set up; the first-telling
        // restriction starts again for each new question.
        currentState = QuestionControllerState.Asking;
        askingQuestionForFirstTime = true;
    }


    private void OnAnimalEndTalkingHandler()
    {
        // Lifts the first-telling restriction in CanReceiveAnswers.
        askingQuestionForFirstTime = false;
    }
    private void GetTheDataOfAQuestion(int level)
    {
        Question question;

        do
        {
            // Redraws until the question is outside the recent history; a level whose list holds
            // no question outside the history never leaves this loop.
            question = GetQuesitonByLevel(level);
        } while (m_passedQuestion.Contains(question));

        AddedIntoPassedQuestion(question);

        m_currentQuestionAnswerCards = question.cards;

        SetBubbleAndBanner(level, question);
    }

    /// <summary>
    /// Picks a uniformly random question from the level's list; a level outside 0 to 4 logs a
    /// warning and uses level 0. An empty list throws, since Random.Range(0, 0) returns 0.
    /// </summary>
    private Question GetQuesitonByLevel(int level)
    {
        switch (level)
        {
            case 0: return m_questionInfo.questionsLevel0[Random.Range(0, m_questionInfo.questionsLevel0.Count)];
            case 1: return m_questionInfo.questionsLevel1[Random.Range(0, m_questionInfo.questionsLevel1.Count)];
            case 2: return m_questionInfo.questionsLevel2[Random.Range(0, m_questionInfo.questionsLevel2.Count)];
            case 3: return m_questionInfo.questionsLevel3[Random.Range(0, m_questionInfo.questionsLevel3.Count)];
            case 4: return m_questionInfo.questionsLevel4[Random.Range(0, m_questionInfo.questionsLevel4.Count)];

            default: AR.Logger.LogWarning("Level is out of range"); return m_questionInfo.questionsLevel0[Random.Range(0, m_questionInfo.questionsLevel0.Count)];
        }
    }

    /// <summary>
    /// Fills the banner and bubble by level: 0 shows the card's image, 1 and 2 its spaced
    /// lower-case name, 3 that name with one letter hidden, and 4 a starts-with or ends-with letter
    /// prompt plus the question's bubbleStr.
    /// </summary>
    private void SetBubbleAndBanner(int level, Question question)
    {
        switch (level)
        {
            case 0:
                SetAnimalBubbleImage(question.cards[0]);
                SetTopString("Find a <color=#EE8E00ff>" + ChangeStringLowerAndAddSpace(question.cards[0]).ToLower() + "</color>?");
                break;

            case 1:
            case 2:
                SetAnimalBubbleText(ChangeStringLowerAndAddSpace(question.cards[0]));
                SetTopString("Search for a <color=#EE8E00ff>" + ChangeStringLowerAndAddSpace(question.cards[0]).ToLower() + "</color>");
                break;

            case 3:
                var questionStr = ChangeStringLowerAndAddSpace(question.cards[0]);
                // The same hidden-letter string goes to banner and bubble, so both hide the same
                // letter.
                var questionLetterHid = GetAHidLetterString(question.cards[0], questionStr);
                SetTopString("Look for a <color=#EE8E00ff>" + questionLetterHid.ToLower() + "</color>?");

                SetAnimalBubbleText(questionLetterHid);
                break;

            case 4:
                // A leading '_' marks an ends-with question whose letter follows it, e.g. "_t";
                // otherwise the first character is a starts-with letter. An ends-with string
                // therefore needs at least two characters.
                if (question.questionStr[0].Equals('_'))
                {
                    m_currentLetterForQuestion = question.questionStr[1];
                    m_isCurrentLetterEndType = true;
                    SetTopString("Something that ends with <color=#EE8E00ff>" + question.questionStr[1].ToString().ToLower() + "</color>!");
                }
                else
                {
                    m_currentLetterForQuestion = question.questionStr[0];
                    m_isCurrentLetterEndType = false;
                    SetTopString("Something that starts with <color=#EE8E00ff>" + question.questionStr[0].ToString().ToLower() + "</color>!");
                }
                SetAnimalBubbleText(question.bubbleStr.ToLower());
                break;

            default:
                AR.Logger.LogWarning("level is out of range");
                break;
        }
    }

    /// <summary>
    /// Replaces one randomly chosen character with '_'; for example, "sofa" with index 2 becomes
    /// "so_a". Spaces, and 'l' in GrandfatherClock, are rerolled by recursion, so the string needs
    /// at least one other character.
    /// </summary>
    private string GetAHidLetterString(CardId cardId, string cardStr)
    {
        var index = Random.Range(0, cardStr.Length);

        var c = cardStr[index];
        if(c.Equals(' ') || (cardId == CardId.GrandfatherClock && cardStr[index].Equals('l'))) {
            return GetAHidLetterString(cardId, cardStr);
        }

        cardStr = cardStr.Remove(index, 1);
        cardStr = cardStr.Insert(index, "_");

        return cardStr;
    }

    /// <summary>
    /// Sliding window: at 14 entries the oldest is dropped before the add, so the count stays at
    /// 14.
    /// </summary>
    private void AddedIntoPassedQuestion(Question question)
    {
        if(m_passedQuestion.Count > QUESTION_REPEAT_MAX)
        {
            m_passedQuestion.RemoveAt(0);
        }

        m_passedQuestion.Add(question);
    }

    /// <summary>
    /// Splits the enum name at capitals, for example "GrandfatherClock" becomes "grandfather
    /// clock". The character's code is compared; 91 is '[' rather than a letter, but enum names
    /// cannot contain it.
    /// </summary>
    private string ChangeStringLowerAndAddSpace(CardId cardId)
    {
        var returnStr = cardId.ToString();
        var result = returnStr;
        // Starts at 1 so a leading capital gets no space before it.
        for(var i = 1; i < returnStr.Length; i++)
        {
            var currentChar = returnStr[i];
            if (currentChar >= 65)
            {
                if (returnStr[i] <= 91)
                {
                    result = result.Insert(i, " ");
                }
            }
        }

        return result.ToLower();
    }

    private void SetAnimalBubbleText(string str)
    {
        m_animalController.bubbleController.SetBubbleText(str.ToLower());
    }

    private void SetAnimalBubbleImage(CardId cardId)
    {
        // Hides the previous image before showing this card's.
        m_animalController.bubbleController.HideBubbleImage();
        m_animalController.bubbleController.ShowBubbleImage(cardId);
    }

    private void SetTruckNum(int num, float delay_time)
    {
    }

    private void SetTopString(string str)
    {
        InGameUI.GetCurrentUI<QuestModeUI>().SetQuestText(str);
    }

    /// <summary>
    /// Returns whether the target's card answers the current question. The flag for
    /// GiveRightFeedback is read before FinishAQuestion decrements, so it is false for the last
    /// answer: with 1 left, 1 &gt; 1 is false.
    /// </summary>
    public bool AnswerAQuestion(ArTarget target)
    {

        var cardId = target.GetCardId();

        if (m_currentQuestionAnswerCards.Contains(cardId))
        {
            m_animalController.GiveRightFeedback((m_leftQuestionSum > 1), cardId);
            StartCoroutine(FinishAQuestion());
            return true;
        }
        else
        {
            m_animalController.GiveWrongFeedback(cardId);
            return false;
        }
    }
    public void OnAnswerRight(int wrongCounter)
    {
        // Only answers reached with fewer than two wrong tries count toward the difficulty system.
        if (wrongCounter < 2)
        {
            m_difficultySystem.AnswerRight();
        }
    }

    public void OnThreeAnswersWrong()
    {
        m_difficultySystem.OnTrheeAnswersWrong();
        InGameUI.GetCurrentUI<QuestModeUI>().LightenSkipButton();
    }

    /// <summary>
    /// Blocks further answers and waits for the wrong-answer voice to end before skipping.
    /// </summary>
    public void OnFiveAnswersWrong()
    {
        currentState = QuestionControllerState.AboutToAsk;
        m_animalController.OnFiveAnswersWrong();
        // Subscribed per call; the handler removes itself, so it fires once.
        m_animalController.AnimalVoiceController.OnEndPlayingWrongVoice += OnEndPlayingWrongVoiceHandler;
    }


    void OnEndPlayingWrongVoiceHandler()
    {
        m_animalController.AnimalVoiceController.OnEndPlayingWrongVoice -= OnEndPlayingWrongVoiceHandler;
        currentState = QuestionControllerState.AboutToAsk;
        // Invoke looks Skip up by name, so renaming Skip silently stops this call.
        Invoke("Skip", 0.5f);
    }

    /// <summary>
    /// Counts down and updates the truck 2.8 s later. It then either ends the round or, after 0.3
    /// s, starts the 3 s wait, so the next question appears about 3.3 s after the answer.
    /// </summary>
    IEnumerator FinishAQuestion()
    {
        m_leftQuestionSum -= 1;

        m_truck.ChangeNum(m_leftQuestionSum, 2.8f);

        // Last answer: no further question is scheduled and the model can no longer be shown.
        if (m_leftQuestionSum == 0)
        {
            m_isTaskFnished = true;
            m_questAction.CanNotShowModel();
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
            StartCoroutine(TriggerInitAQuestion(3f));
            m_animalController.bubbleController.PlayBubbleHideAnimation();
            InGameUI.GetCurrentUI<QuestModeUI>().HideQuestText();
        }
    }

    public void QuestionsFinish()
    {
        m_animalController.AnimalVoiceController.OnEndTalking -= OnAnimalEndTalkingHandler;
        InGameUI.GetCurrentUI<QuestModeUI>().SetFlipCameraButtonVisible(false);
    }

    public bool IsTaskFinished()
    {
        return m_isTaskFnished;
    }


    public void Skip()
    {
        // Recorded before the level is read, so the next question uses the level as it stands
        // after the skip.
        m_difficultySystem.SkipQuestion();
        InitAQuestion(m_difficultySystem.GetLevel(), true);
    }

    public void AnimalFinishHighFive()
    {
        m_animalController.FinishHighFive();
        m_animalController.AnimalVoiceController.OnEndTalking -= OnAnimalEndTalkingHandler;
    }
}
