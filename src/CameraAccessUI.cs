/*
 * Shows a localized notice when camera access is refused. LoadCameraAccessUI instantiates the
 * prefab through ResourcesManager. DisplayPanel chooses the message snippet by platform, refreshes
 * the texts and plays the panel's DOTween animation. UserValid plays it backwards and retries the
 * previous scene through ARLoader.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class CameraAccessUI : MonoBehaviour
{

	public static CameraAccessUI LoadCameraAccessUI()
	{
		var cameraAccessPrefab = ResourcesManager.Instance.Load<GameObject>("CameraAccessDenied", false);
		var cameraAccessUI   = Instantiate(cameraAccessPrefab).GetComponent<CameraAccessUI>();

		return cameraAccessUI;
	}
	
	public void DisplayPanel()
	{
		_panel.SetActive(true);
		_title.UpdateText();
		// iOS gets "messageIos" and every other platform gets "messageAndroid"; the key is set
		// before UpdateText so the refresh uses it.
		_message.snippet = Application.platform != RuntimePlatform.IPhonePlayer ? "messageAndroid" : "messageIos";
		_message.UpdateText();
		_ok.UpdateText();
		_panel.GetComponent<DOTweenAnimation>().DOPlay();
	}

	private void HidePanel()
	{
		// Reverses the tween that DisplayPanel played, so it relies on DisplayPanel having run
		// first.
		_panel.GetComponent<DOTweenAnimation>().tween.PlayBackwards();
	}

	public void UserValid()
	{
		HidePanel();
		ARLoader.TryToLoadScene(ARLoader.PreviousScene);
	}

	/// <summary>
	/// FormerlySerializedAs keeps values saved under the older field names.
	/// </summary>
	[FormerlySerializedAs("panel")] [SerializeField] private GameObject _panel;
	[FormerlySerializedAs("title")] [SerializeField] private LanguageSnippet _title;
	[FormerlySerializedAs("message")] [SerializeField] private LanguageSnippet _message;
	[FormerlySerializedAs("ok")] [SerializeField] private LanguageSnippet _ok;
}
