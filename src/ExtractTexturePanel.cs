using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SVGImporter;

public class ExtractTexturePanel : MonoBehaviour, IInitializable
{
	[SerializeField]
	private SVGImage frame;

	[SerializeField]
	private UIProgressBar progressBar;

	[SerializeField]
	private Image targetImage;

	/// <summary>
	/// The alpha effect duration.
	/// </summary>
	[SerializeField]
	private float alphaEffectDuration = 0.3f;

	/// <summary>
	/// The particles parent.
	/// </summary>
	[SerializeField]
	private GameObject particlesParent;

	/// <summary>
	/// The target alpha for the current effect.
	/// </summary>
	private float currentAlphaTarget;

	/// <summary>
	/// The time for current alpha effect.
	/// </summary>
	private float currentAlpha;

	/// <summary>
	/// Event raised when the target image sprite can be unloaded safely.
	/// </summary>
	public Action<Sprite> OnReadyToUnload;

	private ExtractTexturePanelUI extractTexturePanelUI;


	public void Initialize()
	{
		// A zero duration makes both images invisible at once, so the panel starts faded out.
		targetImage.CrossFadeAlpha(0.0f, 0.0f, true);
		frame.CrossFadeAlpha(0.0f, 0.0f, true);

		progressBar.Init();
	}

	public void Show(Sprite sprite, bool cameraFrontOn)
	{
		progressBar.Reset();

		// The front camera is mirrored, so the image is flipped on x to match what the player
		// sees.
		targetImage.transform.localScale = new Vector3 ((!cameraFrontOn) ? 1f : -1f, 1f, 1f);

		// A null sprite keeps the previous picture and only shows the frame, without particles.
		if (sprite != null)
			
		{
			particlesParent.SetActive(true);

			// Reshowing the same picture by name must not unload the sprite still in use.
			if (targetImage.sprite != null	
				&& sprite.name != targetImage.sprite.name)
			{
				// Only request unload when there is a new picture to be shown
				RequestUnloadPreviousSprite();
			}

			targetImage.sprite = sprite;
		}
		else
		{
			particlesParent.SetActive(false);
		}

		// Activated before fading in, because the fade needs an active object.
		gameObject.SetActive(true);

		DoAlphaEffect(1.0f);

		// Cancels a pending deactivation from an earlier Hide, which would otherwise switch the
		// panel off mid fade-in.
		CancelInvoke("Deactivate");
	}

	public void Hide()
	{
		if (gameObject.activeSelf)
		{
			DoAlphaEffect(0.0f);
			// Deactivation waits for the fade-out to finish; an inactive panel is not faded again.
			Invoke("Deactivate", alphaEffectDuration);
		}
	}
	private void Deactivate()
	{
		gameObject.SetActive(false);
	}

	private void RequestUnloadPreviousSprite()
	{
		if (targetImage.sprite != null && OnReadyToUnload != null)
		{
			OnReadyToUnload(targetImage.sprite);
		}
	}

	public void SetProgress(float ratio)
	{
		progressBar.SetProgress(ratio);
	}

	/// <summary>
	/// The parameter shadows the field of the same name, so the field is never set here.
	/// </summary>
	private void DoAlphaEffect(float currentAlphaTarget)
	{
		targetImage.CrossFadeAlpha(currentAlphaTarget, alphaEffectDuration, true);
		frame.CrossFadeAlpha(currentAlphaTarget, alphaEffectDuration, true);

		progressBar.DoAlphaAnimation(currentAlphaTarget, alphaEffectDuration);
	}
}
