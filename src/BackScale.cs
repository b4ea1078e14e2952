using UnityEngine;

public class BackScale : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Width follows the aspect: 16:9 gives 0.291 × 1.78 ≈ 0.52.
		transform.localScale = new Vector3(0.291f * Camera.main.aspect,1,0.39f);
		// Scaled once; later aspect changes are not applied.
		enabled = false;
	}
}
