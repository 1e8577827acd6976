/*
 * Builds a frame of 2D colliders around the camera's view, once, at start: four box colliders just
 * outside each screen edge and two circle colliders near the bottom-right and top-left corners.
 * All six are new GameObjects on the Character layer, parented to this object, placed at the z in
 * zPosition and sized from the camera's visible world extents.
 */
using UnityEngine;

public class CollidersCreator : MonoBehaviour
{
	public float zPosition;

	/// <summary>
	/// Half the visible width and height in world units, measured between screen corners converted
	/// with ScreenToWorldPoint.
	/// </summary>
	private Vector2 screenSize;
	private Transform topCollider;
	private Transform bottomCollider;
	private Transform leftCollider;
	private Transform rightCollider;
	private Transform bottomRightCornerCollider;
	private Transform topLeftCornerCollider;

	private Vector3 cameraPos;

	[SerializeField]
	private Camera camera;

	/// <summary>
	/// Thickness of each edge collider, also used as the z scale of all six colliders.
	/// </summary>
	public float colDepth = 4f;

	// Use this for initialization
	void Start ()
	{
		topCollider = new GameObject().transform;
		bottomCollider = new GameObject().transform;
		rightCollider = new GameObject().transform;
		leftCollider = new GameObject().transform;

		bottomRightCornerCollider = new GameObject().transform;
		topLeftCornerCollider = new GameObject().transform;

		topCollider.name = "TopCollider";
		bottomCollider.name = "BottomCollider";
		rightCollider.name = "RightCollider";
		leftCollider.name = "LeftCollider";
		bottomRightCornerCollider.name = "bottomRightCornerCollider";
		topLeftCornerCollider.name = "topLeftCornerCollider";

		int collidersLayer = LayerMask.NameToLayer ("Character");

		topCollider.gameObject.layer = collidersLayer;
		bottomCollider.gameObject.layer = collidersLayer;
		rightCollider.gameObject.layer = collidersLayer;
		leftCollider.gameObject.layer = collidersLayer;
		bottomRightCornerCollider.gameObject.layer = collidersLayer;
		topLeftCornerCollider.gameObject.layer = collidersLayer;

		topCollider.gameObject.AddComponent<BoxCollider2D>();
		bottomCollider.gameObject.AddComponent<BoxCollider2D>();
		rightCollider.gameObject.AddComponent<BoxCollider2D>();
		leftCollider.gameObject.AddComponent<BoxCollider2D>();
		bottomRightCornerCollider.gameObject.AddComponent<CircleCollider2D>();
		topLeftCornerCollider.gameObject.AddComponent<CircleCollider2D>();

		topCollider.parent = transform;
		bottomCollider.parent = transform;
		rightCollider.parent = transform;
		leftCollider.parent = transform;
		bottomRightCornerCollider.parent = transform;
		topLeftCornerCollider.parent = transform;

		cameraPos = camera.transform.position;

		screenSize.x = Vector2.Distance(camera.ScreenToWorldPoint(new Vector2(0f,0f)),camera.ScreenToWorldPoint(new Vector2(Screen.width,0f))) * 0.5f;
		screenSize.y = Vector2.Distance(camera.ScreenToWorldPoint(new Vector2(0f,0f)),camera.ScreenToWorldPoint(new Vector2(0f,Screen.height))) * 0.5f;

		rightCollider.localScale = new Vector3(colDepth, screenSize.y*2f, colDepth);
		// The edge collider's centre sits half its thickness beyond the screen edge, so its inner
		// face lies on the edge; a half width of 5 and colDepth of 4 put the right collider's
		// centre at camera x + 7, spanning camera x + 5 to camera x + 9.
		rightCollider.position = new Vector3(cameraPos.x + screenSize.x + rightCollider.localScale.x * 0.5f, cameraPos.y, zPosition);

		leftCollider.localScale = new Vector3(colDepth, screenSize.y*2f, colDepth);
		leftCollider.position = new Vector3(cameraPos.x - screenSize.x - leftCollider.localScale.x * 0.5f, cameraPos.y,     zPosition);

		topCollider.localScale = new Vector3(screenSize.x*2f,colDepth, colDepth);
		topCollider.position = new Vector3(cameraPos.x, cameraPos.y + screenSize.y + topCollider.localScale.y * 0.5f, zPosition);

		bottomCollider.localScale = new Vector3(screenSize.x*2f,colDepth, colDepth);
		bottomCollider.position = new Vector3(cameraPos.x, cameraPos.y - screenSize.y - bottomCollider.localScale.y * 0.5f, zPosition);

		// If it does not affect all the game objects in the screen, We make it bigger.
		float screenRatio = screenSize.x/screenSize.y;
		// Wider views get larger corner circles: a 16:9 view gives a ratio of about 1.78, so the
		// scale is 1.25; a 4:3 view gives 1.33, so the scale stays 1.
		float cornerColliderScaleV = screenRatio < 1.4f ? 1f : 1.25f;

		bottomRightCornerCollider.localScale = new Vector3(cornerColliderScaleV,cornerColliderScaleV, colDepth);

		// Moved inward from the corner by its own half size plus half the edge thickness; with a
		// half width of 5, scale 1.25 and colDepth 4, x is camera x + 5 - 0.625 - 2 = camera x +
		// 2.375.
		bottomRightCornerCollider.position =

			new Vector3
				(
					cameraPos.x + screenSize.x - bottomRightCornerCollider.localScale.x * 0.5f - rightCollider.localScale.x * 0.5f,
					cameraPos.y - screenSize.y + bottomRightCornerCollider.localScale.y * 0.5f + bottomCollider.localScale.y * 0.5f,
					zPosition
				);

		topLeftCornerCollider.localScale = new Vector3(cornerColliderScaleV,cornerColliderScaleV, colDepth);
		topLeftCornerCollider.position =

			new Vector3
				(
					cameraPos.x - screenSize.x + topLeftCornerCollider.localScale.x *0.5f + leftCollider.localScale.x * 0.5f,
					cameraPos.y + screenSize.y - topLeftCornerCollider.localScale.y *0.5f - topCollider.localScale.y * 0.5f,
					zPosition
				);
	}
}
