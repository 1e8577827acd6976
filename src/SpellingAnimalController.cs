/*
 * Relays its own LateUpdate to the head controller once that controller reports itself
 * initialized, and initializes it with the main camera or resets it on request.
 */
using UnityEngine;

public class SpellingAnimalController : MonoBehaviour
{
	[SerializeField]
	private HeadController headController;

	public HeadController HeadController
	{
		get { return headController; }
	}

	private void LateUpdate()
	{
		if(headController.Initialized)
		{
			headController.LateUpdate();
		}
	}

	public void SetCharacterToFollowNotifier(CharacterToFollowLogic characterToFollowNotifier)
	{
		headController.Init(true,Camera.main);
	}

	public void ResetCharacterToFollowNotifier()
	{
		headController.Reset();
	}
}
