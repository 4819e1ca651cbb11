/*
 * Derives gravity and jump velocities from jump height and time to apex with constant-acceleration
 * formulas.
 */
using UnityEngine;

public class GravityManager : MonoBehaviour
{
	public float timeToJumpApex = 0.4f;
	public float maxJumpHeight = 4f;
	public float minJumpHeight = 1f;
	public float gravity;
	public float maxJumpVelocity;
	public float minJumpVelocity;

	private void Start()
	{
		// Example: height 4 and apex time 0.4 give gravity -50, a max velocity of 20 and, for min
		// height 1, a min velocity of 10.
		gravity = -(2f * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2f);
		maxJumpVelocity = Mathf.Abs(gravity) * timeToJumpApex;
		minJumpVelocity = Mathf.Sqrt(2f * Mathf.Abs(gravity) * minJumpHeight);
	}

	private void Update()
	{
	}
}
