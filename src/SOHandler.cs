/*
 * A trigger that passes dropped small objects to a registered ISOReceiver. It can be deactivated,
 * and Locked freezes the current activation state.
 */
using UnityEngine;

public class SOHandler : MonoBehaviour, IInitializable {
		#region Public Properties

		/// <summary>
		/// The setter discards its value; the receiver is set only through RegisterObjectReceiver.
		/// </summary>
		public ISOReceiver SmallObjectReceiver {
				get { return this.smallObjectReceiver; }
				private set { }
		}

		public bool Locked { get; set; }

		#endregion

		#region Public methods
		public void Initialize () {

        this.Locked = false;

        this.gameObject.layer = LayerMask.NameToLayer("SmallObjectHandler");

        this.myCollider = this.GetComponent<BoxCollider>();
        this.myCollider.isTrigger = true;
		}

	public void RegisterObjectReceiver(ISOReceiver objectReceiver)
	{
			this.smallObjectReceiver = objectReceiver;
	}

	/// <summary>
	/// Returns false while deactivated; otherwise it returns the receiver's answer, so
	/// RegisterObjectReceiver must have been called.
	/// </summary>
	public bool HandleSmallObject(SmallObject smallObject, Vector3 hitPoint)
        {
                if (this.deactivated)
				{
						return false;
        }

				return this.smallObjectReceiver.ReceiveSmallObject(smallObject, hitPoint);
		}

		/// <summary>
		/// While Locked, both Deactivate and Activate do nothing.
		/// </summary>
		public void Deactivate()
		{
				if (!this.Locked)
				{
						this.deactivated = true;
				}
		}

		public void Activate()
		{
				if (!this.Locked)
				{
						this.deactivated = false;
				}
		}

		#endregion

		#region Private Properties

		private ISOReceiver smallObjectReceiver;
		private Collider myCollider;

		private bool deactivated = false;

		#endregion
}
