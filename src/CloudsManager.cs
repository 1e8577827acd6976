/*
 * Scrolls every child SVG cloud to the right at speed units per second, but only when no
 * HouseController exists or the house is zoomed out. A cloud that passes endPoint's x wraps back
 * by the distance between the two points.
 */
using UnityEngine;
using SVGImporter;

public class CloudsManager : MonoBehaviour
{
    [SerializeField] private Transform startPoint;
    [SerializeField] private Transform endPoint;

    [SerializeField] private float speed = 0.3f;

    private SVGRenderer[] clouds = null;
    private Transform cloudsTrans = null;
    private float startPointX;
    private float endPointX;

    private void Start()
    {
        clouds = GetComponentsInChildren<SVGRenderer>();
        startPointX = startPoint.position.x;
        endPointX = endPoint.position.x;
    }


    private void MoveCloudsForward()
    {
        if (HouseController.Instance != null && HouseController.Instance.CurrentHouseState != HouseState.ZoomOut)
        {
            return;
        }

        for (int i = 0; i < clouds.Length; ++i)
        {
            cloudsTrans = clouds[i].transform;
            cloudsTrans.position += Vector3.right * (speed * Time.deltaTime);
            if (cloudsTrans.position.x > endPointX)
            {
                // Shifting by the span keeps the overshoot. With start -10 and end 10, a cloud at
                // 10.1 moves to -9.9.
                cloudsTrans.Translate((startPointX - endPointX) * Vector3.right);
            }
        }
    }

    private void Update()
    {
        MoveCloudsForward();
    }
}
