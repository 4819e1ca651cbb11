using UnityEngine;

/// <summary>
/// Moves the body with transform.Translate, clipping the move against raycasts instead of using
/// physics.
/// </summary>
public class Controller2D : RaycastController
{
	public Controller2D.CollisionInfo collisions;
	[HideInInspector]
	public Vector2 playerInput;
	private Player player;

	public float maxSlopeAngle = 80f;

	public override void Start()
	{
		base.Start();
		collisions.faceDir = 1;
		player = GetComponent<Player>();
	}

	public void SetPlatformStats(float speed)
	{
		player.onPlatform = true;
		player.platformSpeed = speed;
	}

	public void Move(Vector2 moveAmount, bool standingOnPlatform)
	{
		Move(moveAmount, Vector2.zero, standingOnPlatform);
	}

	/// <summary>
	/// Order matters: descend first (only when moving down), then horizontal, then vertical. The
	/// vertical pass uses the x already adjusted by the earlier passes.
	/// </summary>
	public void Move(Vector2 moveAmount, Vector2 input, bool standingOnPlatform = false)
	{
		UpdateRaycastOrigins();
		collisions.Reset();
		// Kept so a climb that starts mid-descent can undo the descend adjustment.
		collisions.moveAmountOld = moveAmount;
		playerInput = input;
		if (moveAmount.y < 0f) // If going down
		{
			DescendSlope(ref moveAmount);
		}
		if (moveAmount.x != 0f)
		{
			collisions.faceDir = (int)Mathf.Sign(moveAmount.x);
		}
		HorizontalCollisions(ref moveAmount);
		if (moveAmount.y != 0f)
		{
			VerticalCollisions(ref moveAmount);
		}
		transform.Translate(moveAmount);
		if (standingOnPlatform)
		{
			collisions.below = true;
		}
	}

	private void HorizontalCollisions(ref Vector2 moveAmount)
	{
		float num = collisions.faceDir;
		float num2 = Mathf.Abs(moveAmount.x) + skinWidth;
		// Tiny or zero moves still probe 0.03 ahead, so wall contact keeps being detected.
		if (Mathf.Abs(moveAmount.x) < skinWidth)
		{
			num2 = 0.03f;
		}
		for (int i = 0; i < horizontalRayCount; i++)
		{
			Vector2 origin = (num != -1f) ? raycastOrigins.bottomRight : raycastOrigins.bottomLeft;
			origin += Vector2.up * (horizontalRaySpacing * (float)i);
			RaycastHit2D raycastHit2D = Physics2D.Raycast(origin, Vector2.right * num, num2, collisionMask);
			Debug.DrawRay(origin, Vector2.right * num, Color.red);
			if (raycastHit2D)
			{
				// Every ray that hits overwrites this, so the last hitting ray wins.
				if (raycastHit2D.transform.tag == "Blockers" || raycastHit2D.transform.tag == "Target")
				{
					player.touchingBlocker = true;
				}
				else
				{
					player.touchingBlocker = false;
				}
				player.CheckForOnFire(raycastHit2D.transform.gameObject);
				if (raycastHit2D.distance != 0f)
				{
					float num3 = Vector2.Angle(raycastHit2D.normal, Vector2.up);
					// Only the bottom ray may start a climb.
					if (i == 0 && num3 <= maxSlopeAngle)
					{
						if (collisions.descendingSlope)
						{
							collisions.descendingSlope = false;
							moveAmount = collisions.moveAmountOld;
						}
						float num4 = 0f;
						// The gap before a new slope is taken out before climbing and added back
						// after, so only the rest of the move climbs. For example, x = 0.5 and gap
						// = 0.185: climb 0.315, then add 0.185.
						if (num3 != collisions.slopeAngleOld)
						{
							num4 = raycastHit2D.distance - skinWidth;
							moveAmount.x -= num4 * num;
						}
						ClimbSlope(ref moveAmount, num3, raycastHit2D.normal);
						moveAmount.x += num4 * num;
					}
					// Loose objects get a push of 5 toward their centre, but only when the two
					// boxes don't already overlap.
					if (!GetComponent<BoxCollider2D>().bounds.Intersects(raycastHit2D.collider.bounds) && (raycastHit2D.collider.tag == "Crate" || raycastHit2D.collider.tag == "Bridge" || raycastHit2D.collider.tag == "ExplosiveObject"))
					{
						Vector3 normalized = raycastHit2D.collider.transform.position - transform.position;
						raycastHit2D.collider.gameObject.GetComponent<Rigidbody2D>().AddForce(normalized.normalized * 5f, ForceMode2D.Force);
					}
					if (!collisions.climbingSlope || num3 > maxSlopeAngle)
					{
						moveAmount.x = (raycastHit2D.distance - skinWidth) * num;
						// Shortening the ray means later rays react only to closer hits.
						num2 = raycastHit2D.distance;
						if (collisions.climbingSlope)
						{
							// 0.017453292 converts degrees to radians.
							moveAmount.y = Mathf.Tan(collisions.slopeAngle * 0.017453292f) * Mathf.Abs(moveAmount.x);
						}
						collisions.left = (num == -1f);
						collisions.right = (num == 1f);
					}
				}
			}
		}
	}

	private void VerticalCollisions(ref Vector2 moveAmount)
	{
		float value = moveAmount.y;
		float num = Mathf.Sign(value);
		float num2 = Mathf.Abs(value) + skinWidth;
		for (int i = 0; i < verticalRayCount; i++)
		{
			Vector2 origin = (num != -1f) ? raycastOrigins.topLeft : raycastOrigins.bottomLeft;
			// Adding moveAmount.x casts from where the body will be after the horizontal move.
			origin += Vector2.right * ((float)i * verticalRaySpacing + moveAmount.x);
			RaycastHit2D raycastHit2D = Physics2D.Raycast(origin, Vector2.up * num, num2, collisionMask);
			Debug.DrawRay(origin, Vector2.up * num, Color.red);
			if (raycastHit2D)
			{
				// Through platforms are ignored when moving up or already inside one, while
				// dropping, and when down is held. Holding down starts a 0.5 s drop.
				if (raycastHit2D.collider.tag == "Through")
				{
					if (num == 1f || raycastHit2D.distance == 0f)
					{
						continue;
					}
					if (collisions.fallingThroughPlatform)
					{
						continue;
					}
					if (playerInput.y == -1f)
					{
						collisions.fallingThroughPlatform = true;
						base.Invoke("ResetFallingThroughPlatform", 0.5f);
						continue;
					}
				}
				player.CheckForOnFire(raycastHit2D.transform.gameObject);
				moveAmount.y = (raycastHit2D.distance - skinWidth) * num;
				num2 = raycastHit2D.distance;
				if (collisions.climbingSlope)
				{
					// Keeps x in slope proportion when a ceiling cuts y short.
					moveAmount.x = moveAmount.y / Mathf.Tan(collisions.slopeAngle * 0.017453292f) * Mathf.Sign(moveAmount.x);
				}
				collisions.below = (num == -1f);
				collisions.above = (num == 1f);
			}
		}
		// Probes at the new height for a change of slope, so x stops where the angle changes.
		if (collisions.climbingSlope)
		{
			float num3 = Mathf.Sign(moveAmount.x);
			num2 = Mathf.Abs(moveAmount.x) + skinWidth;
			Vector2 origin2 = ((num3 != -1f) ? raycastOrigins.bottomRight : raycastOrigins.bottomLeft) + Vector2.up * moveAmount.y;
			RaycastHit2D raycastHit2D2 = Physics2D.Raycast(origin2, Vector2.right * num3, num2, collisionMask);
			if (raycastHit2D2)
			{
				float num4 = Vector2.Angle(raycastHit2D2.normal, Vector2.up);
				if (num4 != collisions.slopeAngle)
				{
					moveAmount.x = (raycastHit2D2.distance - skinWidth) * num3;
					collisions.slopeAngle = num4;
					collisions.slopeNormal = raycastHit2D2.normal;
				}
			}
		}
	}

	private void ClimbSlope(ref Vector2 moveAmount, float slopeAngle, Vector2 slopeNormal)
	{
		float num = Mathf.Abs(moveAmount.x);
		float num2 = Mathf.Sin(slopeAngle * 0.017453292f) * num;
		// Skipped when y is already higher (for example a jump), so the climb doesn't flatten it.
		// For example, 30° with |x| = 1 gives y = 0.5 and x = 0.866.
		if (moveAmount.y <= num2)
		{
			moveAmount.y = num2;
			moveAmount.x = Mathf.Cos(slopeAngle * 0.017453292f) * num * Mathf.Sign(moveAmount.x);
			collisions.below = true;
			collisions.climbingSlope = true;
			collisions.slopeAngle = slopeAngle;
			collisions.slopeNormal = slopeNormal;
		}
	}

	private void DescendSlope(ref Vector2 moveAmount)
	{
		RaycastHit2D raycastHit2D = Physics2D.Raycast(raycastOrigins.bottomLeft, Vector2.down, Mathf.Abs(moveAmount.y) + skinWidth, collisionMask);
		RaycastHit2D raycastHit2D2 = Physics2D.Raycast(raycastOrigins.bottomRight, Vector2.down, Mathf.Abs(moveAmount.y) + skinWidth, collisionMask);
		// The slide check runs only when exactly one bottom corner finds ground.
		if ((bool)raycastHit2D ^ (bool)raycastHit2D2)
		{
			SlideDownMaxSlope(raycastHit2D, ref moveAmount);
			SlideDownMaxSlope(raycastHit2D2, ref moveAmount);
		}
		if (!collisions.slidingDownMaxSlope)
		{
			float num = Mathf.Sign(moveAmount.x);
			Vector2 origin = (num != -1f) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
			RaycastHit2D raycastHit2D3 = Physics2D.Raycast(origin, -Vector2.up, float.PositiveInfinity, collisionMask);
			if (raycastHit2D3)
			{
				float num2 = Vector2.Angle(raycastHit2D3.normal, Vector2.up);
				// Descends only on a slope facing the move direction, and only when the foot is
				// within tan(angle)·|x| of it.
				if (num2 != 0f && num2 <= maxSlopeAngle && Mathf.Sign(raycastHit2D3.normal.x) == num && raycastHit2D3.distance - skinWidth <= Mathf.Tan(num2 * 0.017453292f) * Mathf.Abs(moveAmount.x))
				{
					float num3 = Mathf.Abs(moveAmount.x);
					float num4 = Mathf.Sin(num2 * 0.017453292f) * num3;
					moveAmount.x = Mathf.Cos(num2 * 0.017453292f) * num3 * Mathf.Sign(moveAmount.x);
					moveAmount.y -= num4;
					collisions.slopeAngle = num2;
					collisions.descendingSlope = true;
					collisions.below = true;
					collisions.slopeNormal = raycastHit2D3.normal;
				}
			}
		}
	}

	private void SlideDownMaxSlope(RaycastHit2D hit, ref Vector2 moveAmount)
	{
		if (hit)
		{
			float num = Vector2.Angle(hit.normal, Vector2.up);
			if (num > maxSlopeAngle)
			{
				// The slide direction comes from the side the slope faces.
				moveAmount.x = Mathf.Sign(hit.normal.x) * (Mathf.Abs(moveAmount.y) - hit.distance) / Mathf.Tan(num * 0.017453292f);
				collisions.slopeAngle = num;
				collisions.slidingDownMaxSlope = true;
				collisions.slopeNormal = hit.normal;
			}
		}
	}

	private void ResetFallingThroughPlatform()
	{
		collisions.fallingThroughPlatform = false;
	}

	public struct CollisionInfo
	{
		public bool above;
		public bool below;
		public bool left;
		public bool right;
		public bool climbingSlope;
		public bool descendingSlope;
		public bool slidingDownMaxSlope;
		public float slopeAngle;
		public float slopeAngleOld;
		public Vector2 slopeNormal;
		public Vector2 moveAmountOld;
		public int faceDir;
		public bool fallingThroughPlatform;

		public void Reset()
		{
			above = (below = false);
			left = (right = false);
			climbingSlope = false;
			descendingSlope = false;
			slidingDownMaxSlope = false;
			slopeNormal = Vector2.zero;
			// Keeps last frame's angle. faceDir, moveAmountOld and fallingThroughPlatform survive
			// Reset.
			slopeAngleOld = slopeAngle;
			slopeAngle = 0f;
		}
	}
}
