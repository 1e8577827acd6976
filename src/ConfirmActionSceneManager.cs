/*
 * Switches the orthographic confirm camera on or off and exposes the transform that holds the
 * confirm model.
 */
using UnityEngine;

public class ConfirmActionSceneManager : MonoBehaviour 
{

	[SerializeField]
	private Transform confirmModelHolder;

	[SerializeField]
	private Camera ortographicCamera;

	[SerializeField]
	private Transform cameraPoint;

	public void SetVisible(bool visible)
	{
		ortographicCamera.enabled = visible;

		// The main camera moves to cameraPoint whether visible is true or false.
		Camera.main.transform.position = cameraPoint.transform.position;
		Camera.main.transform.rotation = cameraPoint.transform.rotation;

	}

	public Transform GetConfirmModelHolder()
	{
		return confirmModelHolder;
	}


}
