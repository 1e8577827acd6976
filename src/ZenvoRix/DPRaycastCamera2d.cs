/*
 * Adds to DPRaycastCamera a serialized inspector flag that other code reads through the
 * Is2dLayered property.
 */
using EasyEditor;
using UnityEngine;

namespace ZenvoRix
{
	public class DPRaycastCamera2d : DPRaycastCamera
	{
		[Comment("If set to true, raycast hits will be sorted per layers and order in layers.")]
		[SerializeField]
		private bool is2dLayered;

		public bool Is2dLayered
		{
			get
			{
				return is2dLayered;
			}
			private set
			{
				is2dLayered = value;
			}
		}
	}
}
