/*
 * A raycast receiver that acts as its own sorting-layer proxy when none is assigned before Start,
 * reporting layer value 0 and order 0.
 */
using UnityEngine;

namespace ZenvoRix
{
	public class DPRaycastReceiver2d : DPRaycastReceiver, IDPRaycastReceiver2dLayerProxy
	{
		public IDPRaycastReceiver2dLayerProxy sortingLayerProxy;

		private void Start()
		{
			if (sortingLayerProxy == null)
			{
				sortingLayerProxy = this;
			}
		}

		/// <summary>
		/// Explicit interface members, reachable only through the IDPRaycastReceiver2dLayerProxy
		/// interface.
		/// </summary>
		int IDPRaycastReceiver2dLayerProxy.GetSortingLayerValue()
		{
			return 0;
		}

		int IDPRaycastReceiver2dLayerProxy.GetOrderInLayer()
		{
			return 0;
		}
	}
}
