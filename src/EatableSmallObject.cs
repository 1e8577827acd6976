/*
 * A SmallObject that exposes a color set in the inspector.
 */
using UnityEngine;

public class EatableSmallObject : SmallObject
{

		#region Public Properties

	public Color Color
	{
			get {return this.color;}
	}

		#endregion

		[SerializeField] private Color color;
}
