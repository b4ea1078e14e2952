/*
 * Starts the avalanche coroutine on the root AvalancheController the first time a Player enters,
 * naming this object's clip.
 */
using UnityEngine;

public class Avalanche_point : MonoBehaviour {

	bool used;

	void OnTriggerEnter (Collider other) 
	{
		if(!used && other.gameObject.CompareTag("Player"))
		{
			used = true;
			AvalancheController aC = transform.root.GetComponent<AvalancheController>();
			aC.StartCoroutine(aC.AvalanceGO(transform.name));			
		}
	}
}
