/*
 * Moves an eye's pupil graphic toward a touch point and back to the centre, and swaps the pupil's
 * vector graphic between a smile asset and an idle asset. UpdatePosition offsets the pupil from
 * the eye's position by a fixed radius in the direction of the touch; DragRelease puts it back at
 * the centre.
 */
using UnityEngine;
using DG.Tweening;

public class EyeController : MonoBehaviour
{
    private const float A = 0.1f;
    private const float B = 0.146f;
    [SerializeField]
    public SVGImporter.SVGRenderer eyeBlack;
    Vector2 eyeBlack2DVector = Vector2.zero;

    [HideInInspector]
    public Sequence sequence;

    Vector3 transformPosition;

    Vector3 CirclePosition = Vector3.zero;

    [SerializeField] private SVGImporter.SVGAsset eyeSmile;
    [SerializeField] private SVGImporter.SVGAsset eyeIdle;

    public void UpdatePosition(Vector3 touch)
    {
        transformPosition = transform.position;

        Vector3 diff = touch - transformPosition;
        eyeBlack.transform.position = transformPosition + GetWorldCirclePosition(diff);

    }

    private Vector3 GetPosition(Vector3 position)
    {
        float x = position.x;
        float y = position.y;

        float u = 0;
        float v = 0;

        if (x * y != 0)
        {
            u = A * B * x / Mathf.Sqrt((B * B) * x * x + (A * A) * y * y);
            v = A * B * y / Mathf.Sqrt((B * B) * x * x + (A * A) * y * y);
        }

        return new Vector3(u, v, -0.02f);
    }

    private Vector3 GetWorldCirclePosition(Vector3 position)
    {
        eyeBlack2DVector.x = position.x;
        eyeBlack2DVector.y = position.y;

        // The offset always has length A (0.1), however far away the touch is; a touch exactly on
        // the eye's centre normalizes to zero and leaves the pupil centred.
        eyeBlack2DVector = eyeBlack2DVector.normalized * A;

        CirclePosition.x = eyeBlack2DVector.x;
        CirclePosition.y = eyeBlack2DVector.y;
        // The z offset of -0.2 matches DragRelease, so the pupil keeps the same depth offset
        // whether it is tracking or released.
        CirclePosition.z = -0.2f;

        return CirclePosition;
    }

    public void DragRelease()
    {
        transformPosition = transform.position;
        eyeBlack.transform.position = new Vector3(transformPosition.x, transformPosition.y, transformPosition.z - 0.2f);
        
    }

    public void SetEyeSmile()
    {
        eyeBlack.vectorGraphics = eyeSmile;
    }

    public void SetEyeIdle()
    {
        eyeBlack.vectorGraphics = eyeIdle;
    }
}
