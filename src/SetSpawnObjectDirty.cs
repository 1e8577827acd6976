using UnityEngine;

	/// <summary>
	/// Sets the object dirty if needed at spawn.
	/// </summary>
	public class SetSpawnObjectDirty : MonoBehaviour, ISOSpawnerListener {
		[SerializeField] private bool dirty;
		private void Awake() {
			GetComponent<ISOSpawner> ().SetListener (this);
		}

		/// <summary>
		/// Sets the info on the spawned object to the corresponding values.
		/// </summary>
		/// <param name="so">So.</param>
		public void DoOnObjectSpawned(SmallObject so)
		{
			// Only objects with a Plate are affected; others are ignored even when dirty is set.
			if (dirty && so.GetComponent<Plate>() != null) {
				so.GetComponent<Plate>().SetDirty (Color.black);
			}
		}
	}
