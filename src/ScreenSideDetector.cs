/*
 * Tracks one touch and reports when it enters or leaves bands along the screen edges, in 0..1
 * screen fractions. StartDetection runs a coroutine through Task that tests the touch every frame.
 * OnReachScreenSide fires once on entering a band. OnLeaveScreenSide fires when the touch moves to
 * the middle, or from StopDetection. Its flag comes from wider "extreme" rects shifted outward.
 */
using System;
using UnityEngine;
using ZenvoRix;

public class ScreenSideDetector
{
	private const float DustbinButtonOffset = 0.07f;
	private const float SideAreasWidth = 0.13f;
	private const float TopHeight = 0.15f;
	private const float BottomHeight = 0.08f;
	private int _touchId;
	private Vector2 _lastPosition = new Vector2(0.5f, 0.5f);
	private Task _detectionTask;
	private bool _onSide;
	private ScreenSide _currentSide;

	private Rect _top;
	private Rect _bottom;
	private Rect _left;
	private Rect _right;

	private Rect _extremeTop;
	private Rect _extremeBottom;
	private Rect _extremeLeft;
	private Rect _extremeRight;

	public event Action<ScreenSide> OnReachScreenSide;
	public event Action<ScreenSide, bool> OnLeaveScreenSide;

	public ScreenSideDetector()
	{
		// The trashbin size is used as screen fractions to cut the bottom band and raise the right
		// band, leaving the bin's corner out of both.
		var trashbinSize = InGameUI.GetCurrentUI<InHouseUI>().GetTrashbinSize();

		_top = new Rect(0, 1 - TopHeight, 1, TopHeight);
		_extremeTop = _top;
		// Shifting by half the band height moves the top rect up to span 0.925..1.075, partly off
		// screen.
		_extremeTop.center = _top.center + Vector2.up * 0.075f;

		// Example: a trashbin 0.1 wide gives a bottom band 1 - 0.1 - 0.07 = 0.83 wide.
		_bottom = new Rect(0, 0, 1 - trashbinSize.x - DustbinButtonOffset, BottomHeight);
		_extremeBottom = _bottom;
		_extremeBottom.center = _bottom.center + Vector2.down * 0.04f;

		_left = new Rect(0, 0, SideAreasWidth, 1);
		_extremeLeft = _left;
		_extremeLeft.center = _left.center + Vector2.left * 0.065f;

		_right = new Rect(1 - SideAreasWidth, trashbinSize.y, SideAreasWidth, 1 - trashbinSize.y);
		_extremeRight = _right;
		_extremeRight.center = _right.center + Vector2.right * 0.065f;
	}

	public void StartDetection(int touchId)
	{
		_touchId = touchId;
		_detectionTask = new Task(DetectionCoroutine(), true);
	}

	private System.Collections.IEnumerator DetectionCoroutine()
	{
		// Waits until the end of the current frame before the first read of the touch.
		yield return new WaitForEndOfFrame();
		while (true)
		{
			var touch = DPInput.GetTouch(_touchId);
			// Leaving the loop here sends no leave event; StopDetection can still send a pending
			// one.
			if (touch == null)
			{
				Debug.LogError("You are trying to detect the position of a touch which is not on the screen anymore.");
				break;
			}
			_lastPosition = new Vector2(touch.touchPosition.x / Screen.width, touch.touchPosition.y / Screen.height);

			// The first match wins, so corners where bands overlap report Top or Right. Sliding
			// straight from one band into another changes _currentSide without firing either
			// event.
			if (_top.Contains(_lastPosition))
				_currentSide = ScreenSide.Top;
			else if (_right.Contains(_lastPosition))
				_currentSide = ScreenSide.Right;
			else if (_bottom.Contains(_lastPosition))
				_currentSide = ScreenSide.Bottom;
			else if (_left.Contains(_lastPosition))
				_currentSide = ScreenSide.Left;
			else 
			{
				if (_onSide)
				{
					// The flag is computed from the last sampled position.
					SendOnLeaveScreenSideEvent(_currentSide, !HasLeftScreen());
					_onSide = false;
					_currentSide = ScreenSide.None;
				}
			}

			// Guarding on _onSide fires the reach event only once for each entry.
			if (_currentSide != ScreenSide.None && !_onSide)
			{
				_onSide = true;
				SendOnReachScreenSideEvent(_currentSide);
			}

			yield return null;
		}
	}

	private void SendOnReachScreenSideEvent(ScreenSide screenSide)
	{
		if (OnReachScreenSide != null)
			OnReachScreenSide(screenSide);
	}

	private void SendOnLeaveScreenSideEvent(ScreenSide screenSide, bool triggeringFingerStillOnScreen = true)
	{
		if (OnLeaveScreenSide != null)
			OnLeaveScreenSide(screenSide, triggeringFingerStillOnScreen);
	}

	private bool HasLeftScreen()
	{
		return _extremeTop.Contains(_lastPosition) || _extremeBottom.Contains(_lastPosition) || _extremeRight.Contains(_lastPosition) || _extremeLeft.Contains(_lastPosition);
	}

	public void StopDetection()
	{
		// Stopping the task first keeps the coroutine from overwriting the state reset below.
		if (_detectionTask != null)
			_detectionTask.Stop();

		if (_onSide)
		{
			SendOnLeaveScreenSideEvent(_currentSide, !HasLeftScreen());
			_currentSide = ScreenSide.None;
			_onSide = false;
		}
	}
}
