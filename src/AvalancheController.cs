/*
 * Runs a one-shot avalanche. Start loads the two sound clips after briefly playing and stopping
 * the flank1_5 animation. AvalanceGO picks a delay and clip speed from the rider's maxSpeed, then
 * plays the named clip with a start sound followed by a looping sound. While these play it scrolls
 * the mesh texture, and it destroys the whole object when the animation ends.
 */
using UnityEngine;
using System.Collections;

public class AvalancheController : MonoBehaviour {

	public SkinnedMeshRenderer mesh;
	public AudioSource audioA;
	AudioClip av_base;
	AudioClip av_begin;

	IEnumerator Start () {
	
		animation["flank1_5"].speed = .06f;
		yield return new WaitForSeconds(.1f);
		animation.Stop();
		av_begin = Resources.Load("Sounds/lavina_begin") as AudioClip;
		av_base = Resources.Load("Sounds/lavina_loop") as AudioClip;
	}
	
	public IEnumerator AvalanceGO(string point)
	{
		MoveController moveController =  Loder.rider.GetComponent<MoveController>();
		float[] time = new float[2];
		mesh.enabled = true;
		float spd = moveController.maxSpeed;
		// Faster riders get shorter waits: a maxSpeed of 25 lands in the second branch, giving
		// clip speed 0.08 and a random delay of 3.5 to 14 seconds.
		if(spd < 22)
		{
			animation[point].speed = .05f;
			time[0] = 5.5f;
			time[1] = 20f;
		}
		else  if(spd < 32)
		{
			animation[point].speed = .08f;
			time[0] = 3.5f;
			time[1] = 14f;
		}
		else
		{
			time[0] = 2.5f;
			time[1] = 10f;
			animation[point].speed = 1f;
		}	
		
		yield return new WaitForSeconds(Random.Range(time[0],time[1]));
		
		animation.Play(point);
		audioA.clip = av_begin;
		audioA.loop = false;
		audioA.Play();
		while (audioA.isPlaying)
		{
			yield return new WaitForSeconds(.01f);
			mesh.material.mainTextureOffset = new Vector2(Time.time * 0.3f, 0); 
		}
		audioA.clip = av_base;
		audioA.loop = true;
		audioA.Play();
		// Only the animation state ends this loop, so the looping sound runs until the object is
		// destroyed.
		while (animation.isPlaying)
		{					
			yield return new WaitForSeconds(.01f);	
			mesh.material.mainTextureOffset = new Vector2(Time.time * 0.3f, 0); 
		}				
		Debug.Log("Avalance is over.");	
		Destroy(gameObject);
	}
}
