/*
 * Toggles the Renderer on its own object; Init must run before Show or Hide.
 */
using UnityEngine;

public class ShadowHandler : MonoBehaviour
{
	private Renderer myRenderer;

	public void Init()
	{
		myRenderer = GetComponent<Renderer>();
	}

	public void Show()
	{
		myRenderer.enabled = true;
	}

	public void Hide()
	{
		myRenderer.enabled = false;
	}
}
