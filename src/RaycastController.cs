using UnityEngine;

/// <summary>
/// Base for bodies that probe their surroundings with rays cast from the corners of their box
/// collider, inset by skinWidth, spread evenly along each side.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class RaycastController : MonoBehaviour
{
	public LayerMask collisionMask;

	/// <summary>
	/// Rays start this far inside the collider, so a body resting against a surface still hits it.
	/// </summary>
	public const float skinWidth = 0.015f;

	/// <summary>
	/// At least 2 each, so the first and last rays sit on the corners.
	/// </summary>
	public int horizontalRayCount = 4;
	public int verticalRayCount = 4;

	[HideInInspector]
	public float horizontalRaySpacing;
	[HideInInspector]
	public float verticalRaySpacing;

	[HideInInspector]
	public BoxCollider2D boxCollider;
	public RaycastController.RaycastOrigins raycastOrigins;

	public virtual void Start()
	{
		boxCollider = GetComponent<BoxCollider2D>();
		CalculateRaySpacing();
	}

	public void UpdateRaycastOrigins()
	{
		Bounds bounds = boxCollider.bounds;
		bounds.Expand(skinWidth * -2f);
		raycastOrigins.bottomLeft = new Vector2(bounds.min.x, bounds.min.y);
		raycastOrigins.bottomRight = new Vector2(bounds.max.x, bounds.min.y);
		raycastOrigins.topLeft = new Vector2(bounds.min.x, bounds.max.y);
		raycastOrigins.topRight = new Vector2(bounds.max.x, bounds.max.y);
	}

	/// <summary>
	/// Horizontal rays are spread up the height and vertical rays across the width. For example, a
	/// 1 unit tall box with 4 rays has them 0.323 apart after the skin is taken off.
	/// </summary>
	public void CalculateRaySpacing()
	{
		Bounds bounds = boxCollider.bounds;
		bounds.Expand(skinWidth * -2f);
		horizontalRayCount = Mathf.Max(horizontalRayCount, 2);
		verticalRayCount = Mathf.Max(verticalRayCount, 2);
		horizontalRaySpacing = bounds.size.y / (horizontalRayCount - 1);
		verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);
	}

	public struct RaycastOrigins
	{
		public Vector2 topLeft;
		public Vector2 topRight;
		public Vector2 bottomLeft;
		public Vector2 bottomRight;
	}
}
