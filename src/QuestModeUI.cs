/*
 * Drives the quest mode overlay: the quest banner text with its show, hide and change animations,
 * the back and flip-camera buttons, a pulsing skip button, and access to the texture extraction
 * panel. Banner visibility is tracked locally, so repeated show or hide calls do not replay
 * animations. The flip-camera button is kept hidden when the device reports a single camera.
 */
using DG.Tweening;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

public class QuestModeUI : ARGameUI, IScanUI
{
	[SerializeField]
	protected UIButton backButton;

	[SerializeField]
	protected UIButton flipCameraButton;

	[SerializeField]
	private Text questText;

	[SerializeField]
	private Animation topCenter;

	[SerializeField]
	private Animation filpCamButtonAnimation;

	[SerializeField]
	private Animation backButtonAnimation;

	[SerializeField]
	private Button skipButton;

	[SerializeField]
	private SVGAsset normalSkipButton;

	[SerializeField]
	private SVGAsset lightenSkipButton;

	[SerializeField]
	private DOTweenAnimation skipButtonAnimation;
		
	[SerializeField]
	protected ExtractTexturePanelUI m_extractTexturePanel;

	private bool onlyOneCamera;

	private bool showingQuestText;

	protected override void InitializeUIElements()
	{
		m_extractTexturePanel.Initialize();
		base.InitializeUIElements();
		onlyOneCamera = false;
		// onlyOneCamera becomes true only when exactly one webcam device is reported; a null array
		// or zero devices leave it false.
		WebCamDevice[] irr = WebCamTexture.devices;
		if (irr != null && irr.Length == 1)
		{
			onlyOneCamera = true;
		}
	}

	public void ShowQuestText()
	{
		// Guarded by showingQuestText, so a call while the banner is already shown does not replay
		// the show animation; HideQuestText mirrors this.
		if (!showingQuestText)
		{
			showingQuestText = true;
			questText.enabled = true;
			topCenter.Play("anim_QM@bannerShow");
		}
	}

	public void HideQuestText()
	{
		if (showingQuestText)
		{
			showingQuestText = false;
			questText.enabled = false;
			topCenter.Play("anim_QM@bannerHide");
		}
	}

	public void BannerChangeQuestion()
	{
		topCenter.Play("anim_QM@changeQuestion");
	}

	public void SetQuestText(string text)
	{
		questText.text = text;
	}

	public void LightenSkipButton()
	{
		// Swaps in the lightened graphic, then builds four scale pulses. Each of the first three
		// goes to 1.1, 1.2 and 1.21, back to 1, then holds for 0.1 seconds, taking 0.1 + 0.2 + 0.2
		// + 1 + 0.1 = 1.6 seconds. The last pulse ends with a 0.8 second return and takes 1.3
		// seconds, giving 6.1 seconds in all.
		skipButton.GetComponent<SVGImage> ().vectorGraphics = lightenSkipButton;
		var seq = DOTween.Sequence ();
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.1f, 0.1f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.2f, 0.2f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.21f, 0.2f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1, 1));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1, 0.1f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.1f, 0.1f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.2f, 0.2f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.21f, 0.2f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1, 1));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1, 0.1f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.1f, 0.1f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.2f, 0.2f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.21f, 0.2f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1, 1));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1, 0.1f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.1f, 0.1f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.2f, 0.2f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1.21f, 0.2f));
		seq.Append(skipButton.GetComponent<RectTransform>().DOScale(1, 0.8f));
	}

	void OnDestroy()
	{
		// Kills tweens that target the skip button's RectTransform without completing them, so
		// they stop when this UI is destroyed.
		skipButton.GetComponent<RectTransform>().DOKill (false);
	}
		
	public void DarkenSkipButton()
	{
		skipButton.GetComponent<SVGImage> ().vectorGraphics = normalSkipButton;
	}
		
	public void ShowFlipButtonAnimation()
	{
		filpCamButtonAnimation.Play("anim_QM@buttonShow");
		// The button is made interactable together with the show animation and disabled with the
		// hide animation, so a hidden button cannot be pressed.
		flipCameraButton.transform.GetComponent<Button>().interactable = true;
	}

	public void HideFlipButtonAnimation()
	{
		filpCamButtonAnimation.Play("anim_QM@buttonHide");
		flipCameraButton.transform.GetComponent<Button>().interactable = false;
	}

	public void ShowBackButton()
	{
		backButtonAnimation.Play("anim_QM@buttonShow");
		// The Button toggled here is the one on the animation's object, not the one on the
		// backButton field.
		backButtonAnimation.transform.GetComponent<Button>().interactable = true;
	}

	public void HideBackButton()
	{
		backButtonAnimation.Play("anim_QM@buttonHide");
		backButtonAnimation.transform.GetComponent<Button>().interactable = false;
	}

	public void SetFlipCameraButtonVisible(bool visible = true)
	{
		// With a single camera the button is hidden, whatever the value of visible.
		if (onlyOneCamera)
		{
			flipCameraButton.Hide();
		}
		else
		{
			if (visible)
			{
				flipCameraButton.Show();
			}
			else
			{
				flipCameraButton.Hide();
			}
		}
	}

	public void SetBackButtonVisible(bool visible = true)
	{
		if (visible)
		{
			backButton.Show();
		}
		else
		{
			backButton.Hide();
		}
	}

	public ExtractTexturePanelUI GetExtractTexturePanel()
	{
		return m_extractTexturePanel;
	}
}
