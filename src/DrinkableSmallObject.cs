/*
 * A SmallObject whose cleaning is passed to the LiquidContainer in its children.
 */
using UnityEngine;

public class DrinkableSmallObject : SmallObject, ICleanable
{
	public Transform pointOnMouth;
	private LiquidContainer liquidContainer;



	#region Custom Properties

	public LiquidContainer LiquidContainer
	{
			get {return this.liquidContainer;}
	}

		#endregion

		#region Public Methods

	public override void Initialize()
	{
			base.Initialize();

			this.liquidContainer = GetComponentInChildren<LiquidContainer>();

	}

		#endregion

	/// <summary>
	/// Returns false when there is no container; otherwise it returns the container's result.
	/// </summary>
	public bool Clean(bool emptyContainer = false)
	{
		bool cleaned = false;
		if(liquidContainer != null)
		{
			cleaned = LiquidContainer.CleanContainer(emptyContainer);
		}
		return cleaned;
	}
}
