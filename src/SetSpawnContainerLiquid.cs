using UnityEngine;

/// <summary>
/// Sets the liquid and dirty for spawned containers.
/// </summary>
public class SetSpawnContainerLiquid : MonoBehaviour, ISOSpawnerListener {
		[SerializeField] private LiquidType liquidType;
		[SerializeField] private bool dirty;
		[SerializeField] private LiquidContainer.ContainerState liquidState = LiquidContainer.ContainerState.Fill;
		private void Awake() {
			GetComponent<ISOSpawner> ().SetListener (this);
		}

		/// <summary>
		/// Sets the info on the spawned object the corresponding info.
		/// </summary>
		/// <param name="so">So.</param>
		public void DoOnObjectSpawned(SmallObject so)
		{
			// LiquidType.None spawns a clean, empty container and ignores dirty and liquidState.
			if (liquidType == LiquidType.None) {
				((DrinkableSmallObject)so).LiquidContainer.SetState (LiquidType.Clean, LiquidType.Clean, LiquidContainer.ContainerState.Empty);
				return;
			}
			
			
			// The second argument is the residue; dirty spawns reuse the liquid type as the
			// residue.
			if (!dirty) {
				((DrinkableSmallObject)so).LiquidContainer.SetState (liquidType, LiquidType.Clean, liquidState);
			}
			else {
				((DrinkableSmallObject)so).LiquidContainer.SetState (liquidType, liquidType, liquidState);
			}
		}
	}
