/*
 * Base for actions run by an InventoryAction; only the first delegate set is kept.
 */
using AR;
using ZenvoRix;
using UnityEngine;

public class SubInventoryAction : TAction {

	protected InventoryAction _delegate;

	public void SetDelegate(InventoryAction _delegate)
	{
		if (this._delegate == null) {
			this._delegate = _delegate;
		}
	}

}
