/*
 * Counts a tutorial pickup once per object and shows a burst tinted by pickup type.
 */
using UnityEngine;

public class TutBonusController : MonoBehaviour {

	bool used;
	
	void OnTriggerEnter (Collider other) 
	{
		if(used || other.gameObject.CompareTag("NotTrigger")) return;
		// Any collider not tagged NotTrigger counts, and the counter feeds the tutorial pass
		// checks when the location ends.
		CursorController.cursorController.best.tutCounter++;
		used = true;
		
		if(transform.name == "Golden_dollar_LOD0")
		{
			SetBlast(new Color(0.45f,0.82f,0.35f,1));
		}		
		else if(transform.name.IndexOf("Cup_0") == 0)
		{
			SetBlast(new Color(0.98f,1,0.38f,1));
		}
		else if(transform.name == "Bonus_Tutorial_JUMP_1")
		{
			SetBlast(new Color(0.27f,0.54f,1,1));
		}
		enabled = false;
	}
	
	void SetBlast(Color col)
	{
		GameObject bonus = Instantiate(Resources.Load("Particles/Bonus_blast"),
			transform.position,transform.rotation) as GameObject;
		bonus.GetComponent<ParticleSystem>().startColor = col;
		Destroy(bonus,2f);
		// Only the golden dollar is removed, through its parent; cup and jump pickups stay in the
		// scene with this component disabled.
		if(transform.name == "Golden_dollar_LOD0") Destroy(transform.parent.gameObject);
	}
}
