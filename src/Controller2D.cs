/*
 * Moves a 2D body by a requested amount each call, casting rays from its collider edges (origins,
 * spacing and skinWidth come from the RaycastController base) against collisionMask and shrinking
 * that amount before translating. Move refreshes the ray origins and resets the per-frame flags.
 * It then runs slope descent, horizontal rays (which can hand off to slope climbing) and vertical
 * rays in that order, each rewriting moveAmount by reference. Hits also report into the Player
 * component on the same object, for blocker contact and fire. Platforms tagged "Through" let the
 * body pass from below, and pressing down drops it through them for half a second.
 */
using UnityEngine;

public class Controller2D : RaycastController
{
	/// <summary>
	/// Rebuilt on every Move call, but Reset leaves faceDir, moveAmountOld and
	/// fallingThroughPlatform untouched, so those carry over between calls.
	/// </summary>
	public Controller2D.CollisionInfo collisions;
	[HideInInspector]
	public Vector2 playerInput;
	/// <summary>
	/// Fetched in Start; both collision passes call into it, so a Player component must sit on the
	/// same GameObject.
	/// </summary>
	private Player player;

	/// <summary>
	/// Slopes at or below this angle from vertical-up are climbed and descended. Steeper ones clip
	/// movement like walls, and under a single bottom corner they make the body slide.
	/// </summary>
	public float maxSlopeAngle = 80f;

	public override void Start()
	{
		base.Start();
		// Starts facing right so the horizontal rays have a direction before any horizontal
		// movement happens.
		collisions.faceDir = 1;
		player = GetComponent<Player>();
	}

	public void SetPlatformStats(float speed)
	{
		player.onPlatform = true;
		player.platformSpeed = speed;
	}

	/// <summary>
	/// Passes zero input, so this overload can never trigger a drop through a platform.
	/// </summary>
	public void Move(Vector2 moveAmount, bool standingOnPlatform)
	{
		Move(moveAmount, Vector2.zero, standingOnPlatform);
	}

	public void Move(Vector2 moveAmount, Vector2 input, bool standingOnPlatform = false)
	{
		UpdateRaycastOrigins();
		// Reset copies slopeAngle into slopeAngleOld before clearing it; HorizontalCollisions
		// compares against that value to detect the start of a new slope.
		collisions.Reset();
		// Saves the request before DescendSlope changes it, so a horizontal hit on an up-slope can
		// restore the original amount.
		collisions.moveAmountOld = moveAmount;
		playerInput = input;
		if (moveAmount.y < 0f) // If going down
		{
			DescendSlope(ref moveAmount);
		}
		// With zero x the last faceDir is kept, so the horizontal rays still run on the facing
		// side and detect walls while standing still.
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
		// Applied after translating, so a body carried by a moving platform counts as grounded
		// even when the downward rays missed.
		if (standingOnPlatform)
		{
			collisions.below = true;
		}
	}

	private void HorizontalCollisions(ref Vector2 moveAmount)
	{
		float directionX = collisions.faceDir;
		// The hit distance minus skinWidth is what moveAmount.x gets clipped to, so the ray
		// reaches one skin further than the move itself.
		float rayLength = Mathf.Abs(moveAmount.x) + skinWidth;
		// Below skin width a fixed short ray is used, so wall contact is still reported when the
		// horizontal amount is zero or tiny.
		if (Mathf.Abs(moveAmount.x) < skinWidth)
		{
			rayLength = 0.03f;
		}
		for (int i = 0; i < horizontalRayCount; i++)
		{
			// Rays start at the bottom corner on the facing side and step upward by
			// horizontalRaySpacing.
			Vector2 origin = (directionX != -1f) ? raycastOrigins.bottomRight : raycastOrigins.bottomLeft;
			origin += Vector2.up * (horizontalRaySpacing * i);
			RaycastHit2D raycastHit2D = Physics2D.Raycast(origin, Vector2.right * directionX, rayLength, collisionMask);
			Debug.DrawRay(origin, Vector2.right * directionX, Color.red);
			if (raycastHit2D)
			{
				// Every hit overwrites touchingBlocker, so the last ray that hits anything decides
				// its value.
				if (raycastHit2D.transform.tag == "Blockers" || raycastHit2D.transform.tag == "Target")
				{
					player.touchingBlocker = true;
				}
				else
				{
					player.touchingBlocker = false;
				}
				player.CheckForOnFire(raycastHit2D.transform.gameObject);
				// A zero distance means the ray began inside a collider. Such hits skip slope
				// handling and clipping.
				if (raycastHit2D.distance != 0f)
				{
					float slopeAngle = Vector2.Angle(raycastHit2D.normal, Vector2.up);
					// Only the lowest ray decides climbing, since it meets a slope first.
					if (i == 0 && slopeAngle <= maxSlopeAngle)
					{
						// If this call already bent the move down a slope, that change is undone
						// by restoring the original request before climbing.
						if (collisions.descendingSlope)
						{
							collisions.descendingSlope = false;
							moveAmount = collisions.moveAmountOld;
						}
						float distanceToSlopeStart = 0f;
						// On a new slope the gap up to the slope is removed before climbing and
						// added back afterwards. Example: a 0.5 move hitting at 0.2 with skin
						// 0.015 leaves a 0.185 gap, so ClimbSlope works on 0.315 and then 0.185 is
						// added back.
						if (slopeAngle != collisions.slopeAngleOld)
						{
							distanceToSlopeStart = raycastHit2D.distance - skinWidth;
							moveAmount.x -= distanceToSlopeStart * directionX;
						}
						ClimbSlope(ref moveAmount, slopeAngle, raycastHit2D.normal);
						moveAmount.x += distanceToSlopeStart * directionX;
					}
					// Crates, bridges and explosive objects are pushed with a force of 5 along the
					// line from this body's centre to theirs, but only when the two bounds do not
					// overlap; the target needs a Rigidbody2D.
					if (!GetComponent<BoxCollider2D>().bounds.Intersects(raycastHit2D.collider.bounds) && (raycastHit2D.collider.tag == "Crate" || raycastHit2D.collider.tag == "Bridge" || raycastHit2D.collider.tag == "ExplosiveObject"))
					{
						Vector3 pushDirection = raycastHit2D.collider.transform.position - transform.position;
						raycastHit2D.collider.gameObject.GetComponent<Rigidbody2D>().AddForce(pushDirection.normalized * 5f, ForceMode2D.Force);
					}
					// Clips the move unless the body is on a climbable slope. Shortening rayLength
					// means later rays only register nearer hits.
					if (!collisions.climbingSlope || slopeAngle > maxSlopeAngle)
					{
						moveAmount.x = (raycastHit2D.distance - skinWidth) * directionX;
						rayLength = raycastHit2D.distance;
						// A wall reached mid-climb trims x, so y is recomputed as tan(angle)·|x|
						// to keep the body on the slope.
						if (collisions.climbingSlope)
						{
							moveAmount.y = Mathf.Tan(collisions.slopeAngle * Mathf.Deg2Rad) * Mathf.Abs(moveAmount.x);
						}
						collisions.left = (directionX == -1f);
						collisions.right = (directionX == 1f);
					}
				}
			}
		}
	}

	private void VerticalCollisions(ref Vector2 moveAmount)
	{
		float value = moveAmount.y;
		float directionY = Mathf.Sign(value);
		float rayLength = Mathf.Abs(value) + skinWidth;
		for (int i = 0; i < verticalRayCount; i++)
		{
			Vector2 origin = (directionY != -1f) ? raycastOrigins.topLeft : raycastOrigins.bottomLeft;
			// Shifted by moveAmount.x so the vertical rays are cast from where the body will be
			// after its horizontal move.
			origin += Vector2.right * (i * verticalRaySpacing + moveAmount.x);
			RaycastHit2D raycastHit2D = Physics2D.Raycast(origin, Vector2.up * directionY, rayLength, collisionMask);
			Debug.DrawRay(origin, Vector2.up * directionY, Color.red);
			if (raycastHit2D)
			{
				// "Through" platforms are ignored when moving up, when the ray starts inside them,
				// or while a drop is under way. Down input starts a drop.
				if (raycastHit2D.collider.tag == "Through")
				{
					if (directionY == 1f || raycastHit2D.distance == 0f)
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
						// Invoke finds the method by its name string, so renaming
						// ResetFallingThroughPlatform would silently stop the flag from clearing.
						base.Invoke("ResetFallingThroughPlatform", 0.5f);
						continue;
					}
				}
				player.CheckForOnFire(raycastHit2D.transform.gameObject);
				// The nearest hit wins, because each hit shortens rayLength for the rays after it.
				moveAmount.y = (raycastHit2D.distance - skinWidth) * directionY;
				rayLength = raycastHit2D.distance;
				if (collisions.climbingSlope)
				{
					// Hitting a ceiling mid-climb trims y, so x is recomputed as y / tan(angle) to
					// stay along the slope.
					moveAmount.x = moveAmount.y / Mathf.Tan(collisions.slopeAngle * Mathf.Deg2Rad) * Mathf.Sign(moveAmount.x);
				}
				collisions.below = (directionY == -1f);
				collisions.above = (directionY == 1f);
			}
		}
		// After clipping, one more horizontal ray is cast from the raised bottom corner to catch a
		// change of slope ahead. If the angle differs, x is cut to reach the joint and the new
		// angle is stored.
		if (collisions.climbingSlope)
		{
			float directionX = Mathf.Sign(moveAmount.x);
			rayLength = Mathf.Abs(moveAmount.x) + skinWidth;
			Vector2 origin2 = ((directionX != -1f) ? raycastOrigins.bottomRight : raycastOrigins.bottomLeft) + Vector2.up * moveAmount.y;
			RaycastHit2D slopeHit = Physics2D.Raycast(origin2, Vector2.right * directionX, rayLength, collisionMask);
			if (slopeHit)
			{
				float newSlopeAngle = Vector2.Angle(slopeHit.normal, Vector2.up);
				if (newSlopeAngle != collisions.slopeAngle)
				{
					moveAmount.x = (slopeHit.distance - skinWidth) * directionX;
					collisions.slopeAngle = newSlopeAngle;
					collisions.slopeNormal = slopeHit.normal;
				}
			}
		}
	}

	/// <summary>
	/// Spreads the horizontal distance along the slope with the same length. Example: at 30° with
	/// |x| = 1 this gives y = 0.5 and x ≈ 0.866. Nothing changes when y already exceeds the climb
	/// height, so a jump is not flattened.
	/// </summary>
	private void ClimbSlope(ref Vector2 moveAmount, float slopeAngle, Vector2 slopeNormal)
	{
		float moveDistance = Mathf.Abs(moveAmount.x);
		float climbAmountY = Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * moveDistance;
		if (moveAmount.y <= climbAmountY)
		{
			moveAmount.y = climbAmountY;
			moveAmount.x = Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * moveDistance * Mathf.Sign(moveAmount.x);
			collisions.below = true;
			collisions.climbingSlope = true;
			collisions.slopeAngle = slopeAngle;
			collisions.slopeNormal = slopeNormal;
		}
	}

	/// <summary>
	/// Two short down-rays from the bottom corners are cast. If exactly one hits (XOR), that corner
	/// may be on a too-steep slope, and both hits are passed on since SlideDownMaxSlope ignores a
	/// miss.
	/// </summary>
	private void DescendSlope(ref Vector2 moveAmount)
	{
		RaycastHit2D maxSlopeHitLeft = Physics2D.Raycast(raycastOrigins.bottomLeft, Vector2.down, Mathf.Abs(moveAmount.y) + skinWidth, collisionMask);
		RaycastHit2D maxSlopeHitRight = Physics2D.Raycast(raycastOrigins.bottomRight, Vector2.down, Mathf.Abs(moveAmount.y) + skinWidth, collisionMask);
		if ((bool)maxSlopeHitLeft ^ (bool)maxSlopeHitRight)
		{
			SlideDownMaxSlope(maxSlopeHitLeft, ref moveAmount);
			SlideDownMaxSlope(maxSlopeHitRight, ref moveAmount);
		}
		if (!collisions.slidingDownMaxSlope)
		{
			float directionX = Mathf.Sign(moveAmount.x);
			// Casts from the trailing corner: bottomLeft when moving right.
			Vector2 origin = (directionX != -1f) ? raycastOrigins.bottomLeft : raycastOrigins.bottomRight;
			RaycastHit2D hit = Physics2D.Raycast(origin, -Vector2.up, float.PositiveInfinity, collisionMask);
			if (hit)
			{
				float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);
				// Descends only on a non-flat, climbable slope that falls away in the direction of
				// motion, and only if the ground lies within the drop the horizontal move implies.
				// Example: at 45° with |x| = 1, x becomes ≈ 0.707 and y drops by a further ≈
				// 0.707.
				if (slopeAngle != 0f && slopeAngle <= maxSlopeAngle && Mathf.Sign(hit.normal.x) == directionX && hit.distance - skinWidth <= Mathf.Tan(slopeAngle * Mathf.Deg2Rad) * Mathf.Abs(moveAmount.x))
				{
					float moveDistance = Mathf.Abs(moveAmount.x);
					float descendAmountY = Mathf.Sin(slopeAngle * Mathf.Deg2Rad) * moveDistance;
					moveAmount.x = Mathf.Cos(slopeAngle * Mathf.Deg2Rad) * moveDistance * Mathf.Sign(moveAmount.x);
					moveAmount.y -= descendAmountY;
					collisions.slopeAngle = slopeAngle;
					collisions.descendingSlope = true;
					collisions.below = true;
					collisions.slopeNormal = hit.normal;
				}
			}
		}
	}

	private void SlideDownMaxSlope(RaycastHit2D hit, ref Vector2 moveAmount)
	{
		if (hit)
		{
			float slopeAngle = Vector2.Angle(hit.normal, Vector2.up);
			if (slopeAngle > maxSlopeAngle)
			{
				// Moves sideways, downhill along the normal, for the fall left after reaching the
				// surface. Example: y = -1, hit at 0.2, 80° gives |x| = 0.8 / tan 80° ≈ 0.141.
				moveAmount.x = Mathf.Sign(hit.normal.x) * (Mathf.Abs(moveAmount.y) - hit.distance) / Mathf.Tan(slopeAngle * Mathf.Deg2Rad);
				collisions.slopeAngle = slopeAngle;
				collisions.slidingDownMaxSlope = true;
				collisions.slopeNormal = hit.normal;
			}
		}
	}

	/// <summary>
	/// Called through Invoke 0.5 s after a drop starts.
	/// </summary>
	private void ResetFallingThroughPlatform()
	{
		collisions.fallingThroughPlatform = false;
	}

	/// <summary>
	/// A struct held by value. Calling Reset on the collisions field mutates it in place; a copy in
	/// a local variable would not feed back.
	/// </summary>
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
			slopeAngleOld = slopeAngle;
			slopeAngle = 0f;
		}
	}
}
