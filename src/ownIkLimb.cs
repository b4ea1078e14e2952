using UnityEngine;

/// <summary>
/// IK of one leg (ikLeft, ikRight) of the rider or the NPC. transition is how much the IK holds the
/// leg, from 0 (the animation alone) to 1 (full IK); falls, tricks and the helicopter seat set it.
/// </summary>
public class ownIkLimb : MonoBehaviour {

	public float transition = 1.0f;
}
