using UnityEngine;

/// <summary>
/// One truck round of the quest mode. The camera and the card scan start, the truck drives in and
/// the animal asks its questions (QuestionController). Each card shown goes to the question
/// controller: a right one is praised and its furniture is loaded into the truck (with the card's
/// drawing when it has one); wrong ones are counted, three lighten the skip button and five skip
/// the question. After the last right card the animal asks for a high five; once it has been
/// given, the round ends and the scene goes on to the house round.
/// </summary>
public class QuestAction : TAction
{
    /// <summary>
    /// Seconds after a right card before new cards are shown again: the next question is asked
    /// 0.3 + 3 seconds after the answer.
    /// </summary>
    private const float ShowModelAgainDelay = 3.3f;

    [SerializeField]
    private QuestionController _questionController;

    [SerializeField]
    private ScanHandler _scanHandler;

    /// <summary>
    /// Seconds between the high five and the end of the round, so the truck closes and the animal
    /// thanks the player.
    /// </summary>
    [SerializeField]
    private float _roundEndDelay = 3f;

    private int _wrongCounter;
    private bool _running;
    private QuestModeUI _questModeUI;

    public void StartCamera()
    {
        _scanHandler.StartVuforia();
        _scanHandler.VuforiaManager.StartCamera();
    }

    public void StopCamera()
    {
        _scanHandler.VuforiaManager.StopCamera();
        _scanHandler.VuforiaManager.PauseVuforia();
    }

    public void StartScan()
    {
        _scanHandler.StartScan();
    }

    public void StopScan()
    {
        _scanHandler.StopScan();
    }

    /// <summary>
    /// Lets the scan show the models of the cards again, including one detected while blocked.
    /// </summary>
    public void CanShowModel()
    {
        _scanHandler.StarSendTrackedEnvent();
    }

    /// <summary>
    /// Holds back the models of detected cards (the last one is kept for CanShowModel).
    /// </summary>
    public void CanNotShowModel()
    {
        _scanHandler.bCanShowModel = false;
    }

    /// <summary>
    /// Each new question starts with no wrong card.
    /// </summary>
    public void SetWrongCounterToStart()
    {
        _wrongCounter = 0;
    }

    protected override void InitImplementation()
    {
        if (_scanHandler == null)
        {
            _scanHandler = GetComponent<ScanHandler>();
        }

        _questModeUI = InGameUI.GetCurrentUI<QuestModeUI>();
        _scanHandler.InitializeVuforia();
        _questionController.Init();
        _questionController.AnimalController.OnHighFiveAsked += HandleOnHighFiveAsked;
    }

    protected override void StartActionImplementation()
    {
        _running = true;
        _wrongCounter = 0;

        QuestModeSceneController.Instance.SetHouseSceneEnabled(false);

        _scanHandler.OnARTargetCapturedEvent += HandleOnARTargetCaptured;
        InGameUI.GetCurrentUI().OnUIElementTriggered += HandleOnUIElementTriggered;

        StartCamera();
        StartScan();

        _questionController.StartTruck();
        _questionController.StartQuestions();
    }

    protected override void ActionEndImplementation()
    {
        EndRound();
    }

    protected override void InterruptActionImplementation()
    {
        if (_running)
        {
            _questionController.Truck.OnQuestionsEnd();
        }
        EndRound();
    }

    private void EndRound()
    {
        if (!_running)
        {
            return;
        }
        _running = false;

        CancelInvoke();
        _scanHandler.OnARTargetCapturedEvent -= HandleOnARTargetCaptured;
        if (InGameUI.GetCurrentUI() != null)
        {
            InGameUI.GetCurrentUI().OnUIElementTriggered -= HandleOnUIElementTriggered;
        }

        StopScan();
        _questionController.AnimalController.PopIn();

        if (_questModeUI != null)
        {
            _questModeUI.HideQuestText();
            _questModeUI.SetFlipCameraButtonVisible(false);
        }
    }

    private void HandleOnARTargetCaptured(ArTarget target)
    {
        CardId cardId = target.GetCardId();

        if (!_running || !_questionController.CanReceiveAnswers(cardId))
        {
            return;
        }

        if (_questionController.AnswerAQuestion(target))
        {
            _questionController.OnAnswerRight(_wrongCounter);

            // A drawn card travels with its drawing, as the confirm step of the designer mode does.
            Texture2D texture = null;
            if (target.IsCustomizable)
            {
                texture = target.GetRendererController().GetTextureWithFilter(target.GetARTextureFilterId(), "_AR");
            }
            QuestModeSceneController.Instance.Truck.Add(cardId, texture);

            // AnswerAQuestion has already counted this answer, so IsLastQuestion tells whether this
            // was the last piece of furniture of the round.
            _questionController.Truck.MoveIntoTruck(_questionController.IsLastQuestion());

            CanNotShowModel();
            if (!_questionController.IsTaskFinished())
            {
                Invoke("CanShowModel", ShowModelAgainDelay);
            }
        }
        else
        {
            _wrongCounter++;
            if (_wrongCounter == 3)
            {
                _questionController.OnThreeAnswersWrong();
            }
            else if (_wrongCounter == 5)
            {
                _questionController.OnFiveAnswersWrong();
            }
        }
    }

    private void HandleOnUIElementTriggered(UIElement uiElement)
    {
        switch (uiElement.ElementID)
        {
            case "SkipButton":
                _questionController.Skip();
                break;

            case "FlipCameraButton":
                _scanHandler.FlipCamera();
                break;
        }
    }

    private void HandleOnHighFiveAsked()
    {
        if (!_running || !_questionController.IsTaskFinished())
        {
            return;
        }

        _questionController.AnimalFinishHighFive();
        Invoke("FinishRound", _roundEndDelay);
    }

    private void FinishRound()
    {
        _questionController.QuestionsFinish();
        ActionEnd();
    }

    private void OnDestroy()
    {
        if (_questionController != null && _questionController.AnimalController != null)
        {
            _questionController.AnimalController.OnHighFiveAsked -= HandleOnHighFiveAsked;
        }
        if (_scanHandler != null)
        {
            _scanHandler.OnARTargetCapturedEvent -= HandleOnARTargetCaptured;
        }
    }
}
