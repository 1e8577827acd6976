/*
 * Switches its object between the "Ignore Raycast" layer and the layer recorded at Initialize,
 * through a LayerController that can be locked.
 */
using ZenvoRix;
using UnityEngine;

public class RaycastReceiverLayerController : MonoBehaviour, IInitializable
{
	private LayerController _layerController;

	private int layer { get; set; }

	public void Initialize()
	{
		_layerController = GetComponent<LayerController>();
		// The restore layer is read once here, so Initialize must precede any other call.
		layer = GetComponent<DPRaycastReceiver>().gameObject.layer;
	}

	public void IgnoreRaycast()
	{
		_layerController.SetLayer(LayerMask.NameToLayer("Ignore Raycast"));
	}

	public void ReceiveRaycast()
	{
		_layerController.SetLayer(layer);
	}

	public void LockLayer()
	{
		_layerController.Lock();
	}

	public void UnlockLayer()
	{
		_layerController.Unlock();
	}
}
