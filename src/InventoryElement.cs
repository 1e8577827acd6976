using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card of the paintable mode's inventory. Pressing its button selects it (SelectAction moves
/// on to show its model); it carries the card id and the painted texture shown on the model.
/// </summary>
public class InventoryElement : MonoBehaviour
{
    [SerializeField]
    private CardId cardId = CardId.None;

    [SerializeField]
    private Texture2D paint;

    /// <summary>
    /// The select action to report to; the scene's one when not set.
    /// </summary>
    [SerializeField]
    private SelectAction selectAction;

    public Texture2D Paint
    {
        get { return paint; }
    }

    public CardId GetCardId()
    {
        return cardId;
    }

    private void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(Select);
        }
    }

    public void Select()
    {
        if (selectAction == null)
        {
            selectAction = FindObjectOfType<SelectAction>();
        }

        if (selectAction != null)
        {
            selectAction.HandleInventoryElementSelected(this);
        }
    }
}
