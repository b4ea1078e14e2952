// Stand-in for the MotionBlur image effect of Unity's Standard Assets: a MonoBehaviour with
// blurAmount, which the game's scripts enable and set; nothing is rendered.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public float blurAmount = 0.8f;
}
