/*
 * Plays the helicopter's arrival and idle animations, with its sound, after a 1 second delay;
 * Helicopter_Away starts the exit animation and destroys the object 40 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Helicopter : MonoBehaviour {

	public AudioSource audioS;
	IEnumerator Start () {
		yield return new WaitForSeconds(1f);
		audioS.volume = Loder.info.soundVolume;
		if(Loder.info.sound){
			audioS.Play();
				}
		animation.CrossFade("heli_in");
		animation.CrossFadeQueued("heli_idle", 1f);
	}
	
	public void Helicopter_Away()
	{
		StartCoroutine(Erase ());
		animation.CrossFade("heli_out", 1f);
	}
	public IEnumerator Erase(){
		for(int i = 0; i < 20; i ++){
			yield return new WaitForSeconds(2f);
		}
		Destroy (gameObject);
	
	}
}
