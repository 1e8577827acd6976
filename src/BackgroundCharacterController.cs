/*
 * Drives the backdrop under one letter slot of a word. Init hooks the BreakWordAction restore
 * event and picks the starting state, and every later visual change goes through ChangeState,
 * which swaps the SVG asset on the attached SVGRenderer. A slot in NotUnderlined shows the
 * character's own background and ignores drag and highlight calls. Other slots switch between
 * gray, yellow while a character is dragged over them, and a timed green flash. A matched
 * character turns off the collider and then either hides the renderer or puts the underline back
 * to gray.
 */
using System.Collections;
using System.Collections.Generic;
using SVGImporter;
using UnityEngine;

public class BackgroundCharacterController : MonoBehaviour 
{
	public enum UnderlineState
	{
		NotUnderlined=0
		,Gray=1
		,Yellow=2
		,Green=3
		,None=4
	}
    
	[SerializeField] private char character;
	/// <summary>
	/// With the default None, the first ChangeState from Init always differs from the current
	/// state, so UpdateSVG runs and the first graphic is drawn.
	/// </summary>
	[SerializeField] private UnderlineState underlineState = UnderlineState.None;
	
	private BreakWordAction breakWordAction;
	private int draggingCharactersCounter;
	private List<CharacterDragController> subscribedCharacters;
	/// <summary>
	/// Handle of the flash started by TryStartHighlight, kept so that later calls can stop it.
	/// </summary>
	private Coroutine highlightCoroutine;

	public void Init(BreakWordAction breakWordAction,char character, Transform charactersParent, bool hidden)
	{
		this.breakWordAction = breakWordAction;
		breakWordAction.OnWordRestored += OnWordRestoredHandler;
		this.character = character;
		if ( hidden ) {
			ChangeState( UnderlineState.Gray );
		} else {
			ChangeState( UnderlineState.NotUnderlined );
		}
	}

	public void OnCharacterMatchEvent()
	{
		GetComponent<BoxCollider2D>().enabled = false;
		if (underlineState == UnderlineState.NotUnderlined)
		{
			GetComponent<SVGRenderer>().enabled = false;
		}
		else 
		{
			TryStopHighlightCoroutine();
			ChangeState( UnderlineState.Gray );
		}
	}

	private void TryStopHighlightCoroutine()
	{
		if (highlightCoroutine != null)
		{
			StopCoroutine(highlightCoroutine);
		}
	}

	/// <summary>
	/// Hides the backdrop on any restore, whatever the argument. The null check lets this handler
	/// run on an object that has no renderer.
	/// </summary>
	private void OnWordRestoredHandler(bool confirmButtonWasHit)
	{
		SVGRenderer svgRenderer = GetComponent<SVGRenderer>();
		if (svgRenderer != null)
		{
			svgRenderer.enabled = false;
		}
	}

	public void UnsubscribeEvents()
	{
		breakWordAction.OnWordRestored -= OnWordRestoredHandler;
	}

	private void AddToSubscribedCharactersList(CharacterDragController characterDragController)
	{
		if (subscribedCharacters == null)
		{
			subscribedCharacters = new List<CharacterDragController>();
		}
		subscribedCharacters.Add(characterDragController);
	}

	public void TryStartHighlight()
	{
		if (underlineState != UnderlineState.NotUnderlined)
		{
			// A flash still running is stopped first, so its reference is not lost.
			TryStopHighlightCoroutine();
			highlightCoroutine = StartCoroutine(HighlightCoroutine());
		}
	}
	public void TryStopHighlight()
	{
		if (underlineState != UnderlineState.NotUnderlined)
		{
			TryStopHighlightCoroutine();
			ChangeState(UnderlineState.Gray);
		}
	}

	/// <summary>
	/// Two pulses, each 0.4 s green then 0.25 s gray, about 1.3 s in total, ending on gray.
	/// </summary>
	private IEnumerator HighlightCoroutine()
	{
		ChangeState(UnderlineState.Green);
		yield return new WaitForSeconds(0.4f);
		ChangeState(UnderlineState.Gray);
		yield return new WaitForSeconds(0.25f);

		ChangeState(UnderlineState.Green);
		yield return new WaitForSeconds(0.4f);
		ChangeState(UnderlineState.Gray);
		yield return new WaitForSeconds(0.25f);
	}

	public void OnStartDraggingCharacterOnIt()
	{
		if (underlineState != UnderlineState.NotUnderlined)
			ChangeState(UnderlineState.Yellow);
	}

	public void OnStopDraggingCharacterOnIt()
	{
		if (underlineState != UnderlineState.NotUnderlined)
			ChangeState(UnderlineState.Gray);
	}

	/// <summary>
	/// Skips UpdateSVG when the state is unchanged, so repeated drag or stop calls do not reassign
	/// the same asset.
	/// </summary>
	private void ChangeState(UnderlineState nextState)
	{
		if (underlineState != nextState)
		{
			underlineState = nextState;
			UpdateSVG();
		}
	}

	private void UpdateSVG()
	{
		// None has no asset, so the renderer keeps whatever graphic it already had.
		if (underlineState == UnderlineState.None)
		{
			return;
		}
		SVGAsset svgAsset = null;
		switch (underlineState)
		{
			case UnderlineState.NotUnderlined:
				svgAsset = Word.GetSVGAssetForCharacterBackground(character);
				break;
			case UnderlineState.Gray:
				svgAsset = Word.GetGrayUnderlineSVG();
				break;
			case UnderlineState.Yellow:
				svgAsset = Word.GetYellowUnderlineSVG();
				break;
			case UnderlineState.Green:
				svgAsset = Word.GetGreenUnderlineSVG();
				break;
		}
		gameObject.GetComponent<SVGRenderer>().vectorGraphics = svgAsset;
	}
}
