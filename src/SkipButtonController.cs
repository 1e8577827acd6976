/*
 * Lets the skip button fire only when QuestionController would accept CardId.None as an answer.
 */
using DP;
using UnityEngine;

public class SkipButtonController : UIElement {

    [SerializeField]
    private QuestionController questionController;
    public override void Trigger()
    {
        if(questionController.CanReceiveAnswers(CardId.None)) {
            base.Trigger();
        }
    }
}
