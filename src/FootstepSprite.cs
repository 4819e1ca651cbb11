/*
 * Plays a puff effect by moving to a given position, stepping through the sprite frames, then
 * returning to a fixed rest position.
 */
using System.Collections;
using UnityEngine;

public class FootstepSprite : MonoBehaviour
{
	private Vector2 originalPos;
	public Sprite[] animations;
	/// <summary>
	/// Used as the wait in seconds between frames, not as a rate.
	/// </summary>
	public float fps = 0.01f;
	private SpriteRenderer spriteRenderer;

	private void Start()
	{
		// The rest position is the parent's position, captured once at Start.
		originalPos = base.transform.parent.transform.position;
		spriteRenderer = base.GetComponent<SpriteRenderer>();
	}

	public void StartPuff(Vector2 position)
	{
		base.StartCoroutine(DoPuff(position));
	}

	private IEnumerator DoPuff(Vector2 pos)
	{
		transform.position = pos;
		yield return new WaitForSeconds(0.05f);
		for (int i = 0; i < animations.Length; i++)
		{
			spriteRenderer.sprite = animations[i];
			yield return new WaitForSeconds(fps);
		}
		transform.position = originalPos;
		yield break;
	}
}
