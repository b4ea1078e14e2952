using UnityEngine;

public class CombineChildren : MonoBehaviour { //for all players
	private void Start() {
		// Children combined here must not move, rotate or scale afterwards.
		StaticBatchingUtility.Combine(gameObject);
	}
}
