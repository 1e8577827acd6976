/*
 * Binds a UI panel to a set of painting drawers. Picking a drawer loads its current paint, draw
 * type, color and toggles into the controls, and every later button or toggle writes straight into
 * that drawer's PaintProperties. Each button group marks its selection by keeping one button
 * disabled and re-enabling the previous one. Update lists every locked touch id with its drawer's
 * type each frame. Start selects painter 0 before any other handler runs, because they all read
 * selectedPainter.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenvoRix;

namespace ZenvoRix
{
    public class Menu : MonoBehaviour
    {
        [SerializeField]
        private PaintingDrawer[] painters;
        [SerializeField]
        private PaintProperties[] paints;
        [SerializeField]
        private Color[] colors;

        [SerializeField]
        private Painting targetpainting;

        [SerializeField]
        private Button[] colorButtons;
        [SerializeField]
        private Button[] drawTypeButtons;
        [SerializeField]
        private Button[] paintButtons;
        [SerializeField]
        private Button[] painterButtons;

        [SerializeField]
        private Text painterToggleButton;
        [SerializeField]
        private Toggle drawLineToggle;
        [SerializeField]
        private Toggle alphaBlendToggle;
        [SerializeField]
        private Toggle drawEmptyToggle;
        [SerializeField]
        private Text lockedInfo;

        /// <summary>
        /// The drawer that every handler below edits; it stays null until OnPainterSelect runs.
        /// </summary>
        private PaintingDrawer selectedPainter;

        private Button currentSelectedColorBtn;
        private Button currentSelectedDrawTypeBtn;
        private Button currentSelectedPaintBtn;
        private Button currentSelectedPainterBtn;

        public void Start()
        {
            OnPainterSelect(0);
        }

        public void Update()
        {
            // Rebuilt from scratch every frame, one line per lock, such as "0
            // (ZenvoRix.PaintingDrawerOnTouch)".
            string info = string.Empty;
            foreach (var lockedId in PaintingDrawerManager.LockedIds)
            {
                info += lockedId.Key.ToString() + " (" + lockedId.Value.GetType().ToString() + ")\n";
            }
            lockedInfo.text = info;
        }

        public void OnPainterSelect(int painter)
        {
            selectedPainter = painters[painter];

            painterButtons[painter].interactable = false;

            if (currentSelectedPainterBtn != null)
            {
                currentSelectedPainterBtn.interactable = true;
            }
            currentSelectedPainterBtn = painterButtons[painter];

            // Finds the drawer's paint among paints by reference and selects it; if none matches,
            // the paint buttons and the controls set by OnPainterSelectPaint keep their previous
            // state.
            for (int i = 0; i < paints.Length; i++)
            {
                if (selectedPainter.PaintProperties == paints[i])
                {
                    OnPainterSelectPaint(i);
                    break;
                }
            }
            // Shows whether the target painting currently lists this drawer.
            if (targetpainting.PaintingDrawers.Contains(selectedPainter))
            {
                painterToggleButton.text = "ON";
            }
            else
            {
                painterToggleButton.text = "OFF";
            }
        }

        public void OnPainterSelectPaint(int paint)
        {
            // Assigning through the property initializes the paint if it is not yet initialized.
            selectedPainter.PaintProperties = paints[paint];

            paintButtons[paint].interactable = false;

            if (currentSelectedPaintBtn != null)
            {
                currentSelectedPaintBtn.interactable = true;
            }
            currentSelectedPaintBtn = paintButtons[paint];

            // Casts the enum to an index, so drawTypeButtons must be ordered like the DrawingType
            // values.
            OnSelectDrawType((int)selectedPainter.PaintProperties.DrawingType);

            if (selectedPainter.PaintProperties.UseCustomColor)
            {
                for (int i = 0; i < colors.Length; i++)
                {
                    if (selectedPainter.PaintProperties.CustomColor == colors[i])
                    {
                        OnSelectCustomColor(i);
                    }
                }
            }
            else
            {
                // Index 5 reaches OnSelectCustomColor's else branch only when colors has five or
                // fewer entries, and it marks colorButtons[5] as the selection.
                OnSelectCustomColor(5);
            }

            drawLineToggle.isOn = selectedPainter.PaintProperties.DrawLine;

            alphaBlendToggle.isOn = selectedPainter.PaintProperties.AlphaBlend;

            drawEmptyToggle.isOn = selectedPainter.PaintProperties.DrawOnEmpty;
        }

        public void OnSelectDrawType(int type)
        {
            selectedPainter.PaintProperties.DrawingType = (DrawingType)type;
            if (currentSelectedDrawTypeBtn != null)
            {
                currentSelectedDrawTypeBtn.interactable = true;
            }

            drawTypeButtons[type].interactable = false;

            currentSelectedDrawTypeBtn = drawTypeButtons[type];

        }
        public void OnSelectCustomColor(int type)
        {
            // Any index at or past the colors length turns the custom color off; with four colors,
            // for example, indices 4 and up do so.
            if (type < colors.Length)
            {
                selectedPainter.PaintProperties.SetCustomColor(true, colors[type]);
            }
            else
            {
                selectedPainter.PaintProperties.SetCustomColor(false);
            }
            if (currentSelectedColorBtn != null)
            {
                currentSelectedColorBtn.interactable = true;
            }

            colorButtons[type].interactable = false;

            currentSelectedColorBtn = colorButtons[type];
        }
        /// <summary>
        /// Membership in the target's list decides whether this drawer's rays count on that
        /// painting, because hits are kept only where the painting lists the drawer.
        /// </summary>
        public void OnToggleButtonClick()
        {
            if (targetpainting.PaintingDrawers.Contains(selectedPainter))
            {
                targetpainting.PaintingDrawers.Remove(selectedPainter);
                painterToggleButton.text = "OFF";
            }
            else
            {
                targetpainting.PaintingDrawers.Add(selectedPainter);
                painterToggleButton.text = "ON";
            }
        }

        /// <summary>
        /// These three toggle handlers write to whichever paint the selected drawer holds, so any
        /// other drawer sharing the same PaintProperties sees the change too.
        /// </summary>
        public void OnDrawLineToggle(bool enable)
        {
            selectedPainter.PaintProperties.DrawLine = enable;
        }

        public void OnAlphaBlendToggle(bool enable)
        {
            selectedPainter.PaintProperties.AlphaBlend = enable;
        }

        public void OnDrawEmptyToggle(bool enable)
        {
            selectedPainter.PaintProperties.DrawOnEmpty = enable;
        }
    }
}
