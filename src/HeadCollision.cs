/*
 * Reports hits on the rider's head to the root MoveController.
 */
using UnityEngine;

public class HeadCollision : MonoBehaviour {

	MoveController moveController;
	
	void Start () {
		moveController = transform.root.GetComponent<MoveController>();
	}
	
	void OnTriggerEnter (Collider other) {
		
		// Player, Finish and NoHeadCollision tags are ignored; any other collider is reported with
		// its tag and name.
		if(other.transform.tag != "Player" && other.transform.tag != "Finish" && other.transform.tag != "NoHeadCollision")
		{
			moveController.HeadDetectCollision("tag: " + other.transform.tag + "  name: " + other.transform.name);
			
			if(other.tag == "Tree")
			{
				print("Tree collider  " + other.transform.name);
				// For trees, snow particles spawn 2 units above the head and are removed after 4
				// seconds.
				Vector3 vect = transform.position + Vector3.up*2;
				GameObject part = Instantiate(Resources.Load("Particles/Snow_collide_down"),
					vect,Quaternion.identity) as GameObject;
				Destroy(part,4f);
			}
		}
	}	
}
