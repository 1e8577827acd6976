using UnityEngine;
using DG.Tweening;
using ZenvoRix;

/// <summary>
/// Empty behaviour with no fields or logic.
/// </summary>
public class GlassEmpt : MonoBehaviour
{


			#region Private methods

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{

	}

			#endregion

}
