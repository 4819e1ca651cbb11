/*
 * Plays its sprite list once on start, or again whenever DoAnimation is called, stopping any run
 * in progress. After the last sprite it moves the object to where its parent was at start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaticAnimation : MonoBehaviour
{
	SpriteRenderer spriteRenderer;
	public Sprite[] sprites;
	/// <summary>
	/// Used as the number of seconds to wait between sprites.
	/// </summary>
	public float fps = 0.05f;
	IEnumerator animate;
	Vector2 originalPos;

	void Start ()
	{
		originalPos = transform.parent.transform.position;
		spriteRenderer = GetComponent<SpriteRenderer>();
		DoAnimation();
	}

	public void DoAnimation()
	{
		if(animate != null)
		{
			StopCoroutine(animate);
		}

		animate = AnimateSprites();
		StartCoroutine(animate);
	}
	
	IEnumerator AnimateSprites()
	{
		for(int i = 0; i<sprites.Length; i++)
		{
			spriteRenderer.sprite = sprites[i];
			yield return new WaitForSeconds(fps);
		}

		// Assigning a Vector2 to the position sets z to 0.
		transform.position = originalPos;
	}
}
