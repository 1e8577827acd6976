using UnityEngine;
using DG.Tweening;

/// <summary>
/// This UI exists in the Designer minigame, which allows players to create a house using furniture.
/// </summary>
public class DesignerUI : InHouseUI, IScanUI
{
	/// <summary>
	/// The extract texture panel.
	/// </summary>
	[SerializeField]
	private ExtractTexturePanelUI m_extractTexturePanel;

	private bool onlyOneCamera;

	public DesignerUI() :  base()
	{ 
	}
	
	/// <summary>
	/// Initializes the UI elements.
	/// </summary>
	protected override void InitializeUIElements()
	{
		// The extract panel is initialized before the base elements so it is ready before any scan
		// can show it.
		m_extractTexturePanel.Initialize();

		base.InitializeUIElements();

		// Reset on every initialization so the flip button follows the camera count found now.
		onlyOneCamera = false;
		WebCamDevice[] devices = WebCamTexture.devices;
		// A null or empty camera list leaves onlyOneCamera false.
		if (devices != null && devices.Length == 1) {
			// Only one camera!
			onlyOneCamera = true;
		}
	}
	
	#region ScanUI
	public ExtractTexturePanelUI GetExtractTexturePanel()
	{
		return m_extractTexturePanel;
	}
	
	#endregion

	/// <summary>
	/// With exactly one camera the flip button always stays hidden, whatever visible asks for.
	/// </summary>
	public void SetFlipCameraButtonVisible( bool visible = true ){
		if (onlyOneCamera) {
			FlipCameraButton.Hide ();	
		}
		else {
			// We have more than 1 camera!
			if( visible ) {
				FlipCameraButton.Show();	
			}
			else {
				FlipCameraButton.Hide();	
			}
		}
	}

}
