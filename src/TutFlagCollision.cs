/*
 * Counts a tutorial flag once and plays a button sound at the stored volume.
 */
using UnityEngine;

public class TutFlagCollision : MonoBehaviour {

	bool used;
	
	void OnTriggerEnter (Collider other) 
	{
		if(used || other.gameObject.CompareTag("NotTrigger")) return;
		CursorController.cursorController.best.tutCounter++;
		used = true;
		Camera.main.audio.PlayOneShot(Resources.Load("Sounds/GUI/button2") as AudioClip, Loder.info.soundVolume);
		
		// In stages 2 and 3 a blue burst appears and the flag disappears at once. In any other
		// stage the flag is only removed after 3 seconds.
		if(Loder.info.tutorial == 2)
		{
			SetBlast();
		}
		else if(Loder.info.tutorial == 3)
		{
			SetBlast();
		}
		else
		{
			Destroy(gameObject,3f);
		}
	}
	
	void SetBlast()
	{
		GameObject bonus = Instantiate(Resources.Load("Particles/Bonus_blast"),
			transform.position,transform.rotation) as GameObject;
		bonus.GetComponent<ParticleSystem>().startColor = new Color(0.27f,0.54f,1,1);
		Destroy(bonus,2f);
		Destroy(gameObject);		
	}
}
