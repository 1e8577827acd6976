/*
 * Captures a texture from an image target once the view stays stable, showing progress on a panel.
 * ExtractTexture shows the panel, prepares the VideoMapper and starts the coroutine.
 * StopExtractTexture hides the panel and stops the coroutine. After enough stable time, the
 * coroutine takes a snapshot, and the handler raises OnTextureExtracted.
 */
using System;
using System.Collections;
using UnityEngine;
using Vuforia;

public class TextureExtractor : MonoBehaviour
{
	public event Action<Texture2D> OnTextureExtracted;

	public VideoMapper videoMapper;
	[SerializeField]
	private ExtractTexturePanelUI extractTexturePanelUI;

	private const float minStableTime = 0.7f;

	public void ExtractTexture(ImageTargetBehaviour imageTargetBehaviour, bool cameraFrontOn, CardId cardId)
	{
		extractTexturePanelUI.Show(cardId, cameraFrontOn);
		videoMapper.Initialize(imageTargetBehaviour);
		StartCoroutine(ExtractTextureCoroutine());
	}

	public void StopExtractTexture()
	{
		extractTexturePanelUI.Hide();
		StopAllCoroutines();
	}

	private IEnumerator ExtractTextureCoroutine()
	{
		yield return new WaitForEndOfFrame();

		var stableTime = 0f;
		while (stableTime < minStableTime)
		{
			if (!videoMapper.IsStable())
			{
				stableTime = 0f;
				extractTexturePanelUI.SetProgress(0f);
			}
			else
			{
				// At 60 fps each stable frame adds about 0.0167 s, so progress reaches 1 after
				// about 42 frames. A single unstable frame drops it back to 0.
				stableTime += Time.deltaTime;
				var percentage = stableTime / minStableTime;
				percentage = Mathf.Clamp01(percentage);
				extractTexturePanelUI.SetProgress(percentage);
			}

			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();

		// Subscribes before TakeSnapshot so a snapshot delivered during the call is still caught.
		videoMapper.OnSnapshotTaken += HandleExtractedTextureSnapshot;
		videoMapper.TakeSnapshot();
	}

	private void HandleExtractedTextureSnapshot(Texture2D snapshotTexture)
	{
		// Unsubscribing first means later snapshots do not raise OnTextureExtracted again.
		videoMapper.OnSnapshotTaken -= HandleExtractedTextureSnapshot;
		extractTexturePanelUI.Hide();

		if (OnTextureExtracted != null)
			OnTextureExtracted(snapshotTexture);
	}
}
