/*
 * Plays a looping flipbook by moving the "_MainTex" offset and scale over a grid of tiles, read
 * left to right starting at the top row.
 */
using UnityEngine;

public class FrameAnimator : MonoBehaviour
{
    [SerializeField]
    private Renderer renderer;
    [SerializeField]
    private int uvAnimationTileX = 4;
    [SerializeField]
    private int uvAnimationTileY = 5;
    [SerializeField]
    private float framesPerSecond = 10f;

    private void Update()
    {
        int frameIndex = (int)(Time.time * framesPerSecond);
        frameIndex = frameIndex % (uvAnimationTileX * uvAnimationTileY);

        Vector2 size = new Vector2(1f / uvAnimationTileX, 1f / uvAnimationTileY);

        int uIndex = frameIndex % uvAnimationTileX;
        int vIndex = frameIndex / uvAnimationTileX;

        // Example with 4 by 5 tiles at 10 fps and time 2.35: frame 23 wraps to 3, so u is 3, v is
        // 0, size is (0.25, 0.2) and offset is (0.75, 0.8).
        Vector2 offset = new Vector2(uIndex * size.x, 1f - size.y - vIndex * size.y);

        renderer.material.SetTextureOffset("_MainTex", offset);
        renderer.material.SetTextureScale("_MainTex", size);
    }
}
