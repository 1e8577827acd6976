/*
 * Shows navigation arrows for a four-room layout, where each corner room gets the two arrows
 * pointing toward its neighbouring rooms and every other arrow stays hidden.
 */
using UnityEngine;
public class SwitchRoomUI : MonoBehaviour
{
    [SerializeField]
    ArrowUIElement leftArrow;
    [SerializeField]
    ArrowUIElement rightArrow;
    [SerializeField]
    ArrowUIElement topArrow;
    [SerializeField]
    ArrowUIElement bottomArrow;

    public void ShowArrows(RoomPosition roomPosition)
    {
        // Hides all four arrows first, so arrows from the previous room never linger, and a
        // position outside the four cases leaves every arrow hidden.
        HideArrows();
        switch (roomPosition)
        {
            case RoomPosition.BottomLeftRoom:
                topArrow.Show();
                rightArrow.Show();
                break;
            case RoomPosition.BottomRightRoom:
                topArrow.Show();
                leftArrow.Show();
                break;
            case RoomPosition.TopLeftRoom:
                bottomArrow.Show();
                rightArrow.Show();
                break;
            case RoomPosition.TopRightRoom:
                bottomArrow.Show();
                leftArrow.Show();
                break;
        }
    }

    public void HideArrows()
    {
        leftArrow.Hide();
        rightArrow.Hide();
        topArrow.Hide();
        bottomArrow.Hide();
    }
}
