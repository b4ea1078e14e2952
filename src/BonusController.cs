/*
 * Handles a pickup the first time any non-NotTrigger collider enters. A Golden_dollar sends a
 * deposit bonus, while a Cup_0 or Bonus_Tutorial_JUMP_1 prefix adds a passed cup. Each shows a
 * coloured burst and removes the pickup.
 */
using UnityEngine;

public class BonusController : MonoBehaviour {

	bool used;
	
	void OnTriggerEnter (Collider other) 
	{
		if(used || other.gameObject.CompareTag("NotTrigger")) return;
		
		used = true;
		
		if(transform.name == "Golden_dollar")
		{
			SetBlast(new Color(0.45f,0.82f,0.35f,1));
			// The integer overload of Random.Range excludes its upper bound, so the bonus is 10 to
			// 49.
			CursorController.cursorController.StartCoroutine(
				CursorController.cursorController.BonusToDeposit(Random.Range(10,50),transform.position));
		}
		
		else if(transform.name.IndexOf("Cup_0") == 0)
		{
			SetBlast(new Color(0.98f,1,0.38f,1));
			CursorController.cursorController.best.cupsPassed++;
		}
		else if(transform.name.IndexOf("Bonus_Tutorial_JUMP_1") == 0)
		{
			SetBlast(new Color(0.98f,1,0.38f,1));
			CursorController.cursorController.best.cupsPassed++;
		}
		// An object matching none of the names stays in the scene, and used blocks further
		// pickups.
		enabled = false;
	}
	
	/// <summary>
	/// Spawns the burst particles tinted col, removes them after 2 seconds, and destroys this
	/// object immediately.
	/// </summary>
	void SetBlast(Color col)
	{
		GameObject bonus = Instantiate(Resources.Load("Particles/Bonus_blast"),
			transform.position,transform.rotation) as GameObject;
		bonus.GetComponent<ParticleSystem>().startColor = col;
		Destroy(bonus,2f);
		Destroy(gameObject);
	}
}
