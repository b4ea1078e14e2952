/*
 * Tints every child's Stars_particles effect with one color chosen by this object's own name,
 * Cup_01 to Cup_05; children without that effect, and objects with any other name, keep their
 * tint.
 */
using UnityEngine;

public class CupsSetColors : MonoBehaviour {

	// Use this for initialization
	void Start () {
		for(int i=0; i<transform.childCount; i++)
		{
		Transform stars = transform.GetChild(i).Find("Stars_particles");
		if(stars != null)
		{
		if(transform.name == "Cup_01") stars.renderer.material.SetColor("_TintColor", new Color(1,0,0,1));
		else if(transform.name == "Cup_02") stars.renderer.material.SetColor("_TintColor", new Color(0,1,0,1));
		else if(transform.name == "Cup_03") stars.renderer.material.SetColor("_TintColor", new Color(0,0,1,1));
		else if(transform.name == "Cup_04") stars.renderer.material.SetColor("_TintColor", new Color(0,1,1,1));
		else if(transform.name == "Cup_05") stars.renderer.material.SetColor("_TintColor", new Color(0.25F,0,0.4F,1));
		}
		}		
	}		
}
