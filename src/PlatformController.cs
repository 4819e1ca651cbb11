using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A platform that travels between its waypoints and carries the bodies standing on it, pushing
/// aside those in its way. resetAtEndOfFrame sends it back to its start.
/// </summary>
public class PlatformController : RaycastController
{
	public LayerMask passengerMask;

	/// <summary>
	/// Offsets from the start position. The first is usually zero, so the platform begins its
	/// route where it was placed.
	/// </summary>
	public Vector3[] localWaypoints;
	Vector3[] globalWaypoints;

	public float speed = 2f;
	/// <summary>
	/// Seconds the platform waits at each waypoint.
	/// </summary>
	public float waitTime = 0.5f;

	/// <summary>
	/// Set by Player after a challenge death; LateUpdate puts the platform back at its start once
	/// the frame's moves are done.
	/// </summary>
	[HideInInspector]
	public bool resetAtEndOfFrame;

	Vector3 startPosition;
	int fromWaypointIndex;
	float percentBetweenWaypoints;
	float nextMoveTime;

	public override void Start()
	{
		base.Start();
		startPosition = transform.position;
		SetWaypoints();
	}

	void SetWaypoints()
	{
		globalWaypoints = new Vector3[localWaypoints.Length];
		for (int i = 0; i < localWaypoints.Length; i++)
		{
			globalWaypoints[i] = localWaypoints[i] + startPosition;
		}
		fromWaypointIndex = 0;
		percentBetweenWaypoints = 0f;
		nextMoveTime = Time.time;
	}

	/// <summary>
	/// Bodies the platform would enter are moved first, then the platform, then those riding on
	/// top, so no one ends up inside it.
	/// </summary>
	void Update()
	{
		UpdateRaycastOrigins();
		Vector3 moveAmount = CalculatePlatformMovement();
		// Per-second horizontal speed, handed to riders so a jump keeps the platform's momentum.
		float platformSpeed = (Time.deltaTime > 0f) ? moveAmount.x / Time.deltaTime : 0f;

		List<Controller2D> riders = FindRiders(moveAmount);
		PushBlockers(moveAmount, riders);
		if (moveAmount.y > 0f)
		{
			// Rising: riders go up first, or the platform would rise into them.
			MoveRiders(riders, moveAmount, platformSpeed);
			transform.Translate(moveAmount);
		}
		else
		{
			transform.Translate(moveAmount);
			MoveRiders(riders, moveAmount, platformSpeed);
		}
	}

	void LateUpdate()
	{
		if (resetAtEndOfFrame)
		{
			resetAtEndOfFrame = false;
			transform.position = startPosition;
			SetWaypoints();
		}
	}

	/// <summary>
	/// Moves toward the next waypoint at speed units a second and returns this frame's step. On
	/// arrival the route advances and the platform rests for waitTime.
	/// </summary>
	Vector3 CalculatePlatformMovement()
	{
		if (globalWaypoints.Length < 2 || Time.time < nextMoveTime)
		{
			return Vector3.zero;
		}

		int toWaypointIndex = (fromWaypointIndex + 1) % globalWaypoints.Length;
		float distance = Vector3.Distance(globalWaypoints[fromWaypointIndex], globalWaypoints[toWaypointIndex]);
		percentBetweenWaypoints = (distance > 0f) ? Mathf.Clamp01(percentBetweenWaypoints + Time.deltaTime * speed / distance) : 1f;
		Vector3 newPos = Vector3.Lerp(globalWaypoints[fromWaypointIndex], globalWaypoints[toWaypointIndex], percentBetweenWaypoints);

		if (percentBetweenWaypoints >= 1f)
		{
			percentBetweenWaypoints = 0f;
			fromWaypointIndex = toWaypointIndex;
			// A one-way route is reversed at its end, so the platform runs it back.
			if (fromWaypointIndex == globalWaypoints.Length - 1)
			{
				fromWaypointIndex = 0;
				System.Array.Reverse(globalWaypoints);
			}
			nextMoveTime = Time.time + waitTime;
		}

		return newPos - transform.position;
	}

	/// <summary>
	/// Riders are bodies whose feet are within a skin of the platform's top edge, plus any the
	/// top edge will reach while rising this frame.
	/// </summary>
	List<Controller2D> FindRiders(Vector3 moveAmount)
	{
		List<Controller2D> riders = new List<Controller2D>();
		float rayLength = skinWidth * 2f + Mathf.Max(moveAmount.y, 0f);
		for (int i = 0; i < verticalRayCount; i++)
		{
			Vector2 origin = raycastOrigins.topLeft + Vector2.right * (verticalRaySpacing * i);
			RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.up, rayLength, passengerMask);
			if (hit)
			{
				Controller2D rider = hit.transform.GetComponent<Controller2D>();
				if (rider != null && !riders.Contains(rider))
				{
					riders.Add(rider);
				}
			}
		}
		return riders;
	}

	/// <summary>
	/// Bodies ahead of the leading side are pushed out of the way by the part of the move that
	/// would overlap them.
	/// </summary>
	void PushBlockers(Vector3 moveAmount, List<Controller2D> riders)
	{
		if (moveAmount.x == 0f)
		{
			return;
		}
		float directionX = Mathf.Sign(moveAmount.x);
		float rayLength = Mathf.Abs(moveAmount.x) + skinWidth;
		List<Controller2D> pushed = new List<Controller2D>();
		for (int i = 0; i < horizontalRayCount; i++)
		{
			Vector2 origin = ((directionX == -1f) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight) + Vector2.up * (horizontalRaySpacing * i);
			RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.right * directionX, rayLength, passengerMask);
			if (hit)
			{
				Controller2D body = hit.transform.GetComponent<Controller2D>();
				if (body != null && !riders.Contains(body) && !pushed.Contains(body))
				{
					pushed.Add(body);
					float pushX = moveAmount.x - (hit.distance - skinWidth) * directionX;
					body.Move(new Vector2(pushX, 0f), false);
				}
			}
		}
	}

	void MoveRiders(List<Controller2D> riders, Vector3 moveAmount, float platformSpeed)
	{
		for (int i = 0; i < riders.Count; i++)
		{
			// A resting platform still refreshes the speed, so a jump from it adds nothing.
			if (moveAmount != Vector3.zero)
			{
				riders[i].Move(moveAmount, true);
			}
			riders[i].SetPlatformStats(platformSpeed);
		}
	}
}
