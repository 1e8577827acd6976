/*
 * Shows a card's image in one of two ExtractTexturePanel instances, picked by the image's shape,
 * and passes progress to whichever panel is current. Initialize must run first: it subscribes both
 * panels' OnReadyToUnload, so a sprite a panel replaces is unloaded through ResourcesManager. Show
 * hides the previous panel before showing the new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtractTexturePanelUI : MonoBehaviour, IInitializable
{
	private const string cardImagesPath = "CardImages/";

	[SerializeField]
	private ExtractTexturePanel horizontalBackCamera;
	[SerializeField]
	private ExtractTexturePanel verticalBackCamera;

	private ExtractTexturePanel currentExtractTexturePanel;

	public void Initialize()
	{
		horizontalBackCamera.OnReadyToUnload += HandleOnReadyToUnload;
		verticalBackCamera.OnReadyToUnload += HandleOnReadyToUnload;

		horizontalBackCamera.Initialize();
		verticalBackCamera.Initialize();
	}

	public void Show(CardId cardId, bool cameraFrontOn )
	{

		// CardId.None shows the vertical panel with no sprite, which leaves that panel's particles
		// off.
		if (cardId == CardId.None)
		{
			Hide();
			currentExtractTexturePanel = verticalBackCamera;
			// setting this nul only shows the frame.
			currentExtractTexturePanel.Show(null, cameraFrontOn);

			return;
		}

		// We always use the card name to retrieve the image
		var cardName = CardsManager.GetInstance().GetCardName(cardId, false);
		Sprite sprite = ResourcesManager.Instance.Load<Sprite>(cardImagesPath + cardName, false);

		// If the image fails to load, nothing changes, and the previously shown panel stays
		// visible.
		if (sprite == null)
			return;

		Hide();

		// A wider-than-tall sprite, e.g. 400x300, uses the horizontal panel. A square or taller
		// sprite uses the vertical one.
		if (sprite.bounds.size.x > sprite.bounds.size.y)
		{
			currentExtractTexturePanel = horizontalBackCamera;
		}
		else
		{
			currentExtractTexturePanel = verticalBackCamera;
		}

		currentExtractTexturePanel.Show(sprite, cameraFrontOn);
	}

	public void Hide()
	{
		if (currentExtractTexturePanel != null)
		{
			currentExtractTexturePanel.SetProgress(0.0f);
			currentExtractTexturePanel.Hide();
		}
	}

	public void SetProgress(float ratio)
	{
		// Call this only after Show has set a current panel.
		currentExtractTexturePanel.SetProgress(ratio);
	}

	private void HandleOnReadyToUnload(Sprite sprite)
	{
		if (sprite != null)
		{
			ResourcesManager.Instance.UnloadAsset(sprite, false);
		}
	}
}
