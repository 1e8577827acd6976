using UnityEngine;
using DG.Tweening;

/// <summary>
/// Arrow UIElement for the InHouse UI.
/// </summary>
public class ArrowUIElement : UIElement
{
	/// <summary>
	/// Empty constructor; all behaviour comes from UIElement.
	/// </summary>
	public ArrowUIElement()
	{
	}
}
