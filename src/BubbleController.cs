/*
 * Drives the speech bubble over the animal. Show, hide and shake tweens are restarted by id.
 * Content is either text or a furniture image toggled on the furniture controller. Position
 * switches between junior and adult anchors, and visibility is set by scale.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BubbleController : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField]
    private RectTransform m_animalBubble;
    [SerializeField]
    private Text m_animalBubbleText;
    [SerializeField]
    private DOTweenAnimation m_scaleBubbleAniamtion;

    [SerializeField]
    private Quest3DFurnitureController furnitureController;

    [SerializeField]
    private Transform m_juniorPosition;
    [SerializeField]
    private Transform m_adultPosition;

    #endregion

    #region Private variables

    private const string BUBBLE_IMAGE_PATH = "QuestMode/FurnitureSVGImage/SVG_SQM_";

    private CardId lastBubbleImageCardId = CardId.None;

    #endregion

    #region Animation methods

    public void PlayBubblePopAnimation()
    {
        m_scaleBubbleAniamtion.DORestartById("show");
    }

    public void PlayBubbleHideAnimation()
    {
        m_scaleBubbleAniamtion.DORestartById("hide");
    }

    public void PlayBubbleShakeAnimation()
    {
        m_scaleBubbleAniamtion.DORestartById("shake");
    }

    #endregion

    #region Private functions

    /// <summary>
    /// Restores the text scale that ShowBubbleImage zeroes and hides any shown image, so these
    /// calls never leave text and image showing together.
    /// </summary>
    public void SetBubbleText(string text)
    {
        m_animalBubbleText.transform.localScale = Vector3.one;
        m_animalBubbleText.text = text;
        HideBubbleImage();
    }

    public void ShowBubbleImage(CardId cardId)
    {
        m_animalBubbleText.transform.localScale = Vector3.zero;
        furnitureController.SetFurnitureActive(cardId, true);
        lastBubbleImageCardId = cardId;
    }

    /// <summary>
    /// Deactivates only the last card shown; the id is kept afterwards, so another call deactivates
    /// that card again.
    /// </summary>
    public void HideBubbleImage()
    {
        if(lastBubbleImageCardId != CardId.None)
            furnitureController.SetFurnitureActive(lastBubbleImageCardId, false);
    }

    public void SetBubblePosition(bool is_junior)
    {
        m_animalBubble.position = (!is_junior) ? m_adultPosition.position : m_juniorPosition.position;
    }

    public void SetBubbleVisiable(bool enable)
    {
        // Hides by scaling to zero rather than deactivating, so the GameObject stays active.
        m_animalBubble.localScale = enable ? Vector3.one : Vector3.zero;
    }

    #endregion
}
