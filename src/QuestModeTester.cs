/*
 * When showOnGUIButtons is set, draws on-screen test buttons that start and stop scanning and the
 * camera on the first QuestAction found in the scene at Start.
 */
using UnityEngine;
using Vuforia;

public class QuestModeTester : ARTester
{
	[SerializeField]
	private bool showOnGUIButtons;

	private QuestAction questAction;

	private void Start()
	{
		questAction = FindObjectOfType<QuestAction>();
	}

	private void OnGUI()
	{
		if (!showOnGUIButtons)
		{
			return;
		}

		var style = new GUIStyle(GUI.skin.button);
		style.fontSize = 50;
		style.normal.textColor = Color.white;

		// The else-if chain handles at most one button press per OnGUI call.
		if (GUI.Button(new Rect(600, 450, 400, 250), "Start Scan", style))
		{
			questAction.StartScan();
		}
		else if (GUI.Button(new Rect(1000, 450, 400, 250), "Stop Scan", style))
		{
			questAction.StopScan();
		}
		else if (GUI.Button(new Rect(600, 950, 400, 250), "Start Camera", style))
		{
			questAction.StartCamera();
		}
		else if (GUI.Button(new Rect(1000, 950, 400, 250), "Stop Camera", style))
		{
			questAction.StopCamera();
		}
	}
}
