/*
 * Switches this renderer to the Mobile/Diffuse shader, but only in level flank3.
 */
using UnityEngine;

public class HouseSelMaterial : MonoBehaviour {

	void Start () {
		if(Application.loadedLevelName == "flank3")
		{
			renderer.material.shader = Shader.Find("Mobile/Diffuse");
		}
	}
}
