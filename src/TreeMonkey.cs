/*
 * Animates a monkey popping out of a tree, laughing for about 1.5 seconds while its collider can
 * be hit, then hiding again. KillMonkey ends this for good: it swaps to a bloody tree, stops
 * stings, spawns gibs and unlocks an achievement, and the isDead flag it sets stops DoMonkey from
 * ever restarting the animation.
 */
using System;
using System.Collections;
using UnityEngine;

public class TreeMonkey : MonoBehaviour
{
	public Sprite treeStandard;

	public Sprite treeBlood;

	public Sprite[] monkeyOut;

	public Sprite[] monkeyIn;

	public Sprite[] monkeyLaugh;

	public GameObject monkeyGibs;

	public bool isDead;

	private SpriteRenderer spriteRenderer;

	private MusicManager musicManager;

	private Coroutine monkey;

	public float fps = 0.05f;

	private void Start()
	{
		this.spriteRenderer = base.GetComponent<SpriteRenderer>();
		this.musicManager = UnityEngine.Object.FindObjectOfType<MusicManager>();
	}

	/// <summary>
	/// A sequence already running is stopped and replayed from its first frame.
	/// </summary>
	public void DoMonkey()
	{
		if (!this.isDead)
		{
			if (this.monkey != null)
			{
				base.StopCoroutine(this.monkey);
			}
			this.monkey = base.StartCoroutine(this.AnimateMonkey());
		}
	}

	public void KillMonkey()
	{
		if (this.monkey != null)
		{
			base.StopCoroutine(this.monkey);
		}
		// The stopped laugh would have turned the collider off; a dead monkey can't be hit again.
		base.GetComponent<CircleCollider2D>().enabled = false;
		this.spriteRenderer.sprite = this.treeBlood;
		this.musicManager.StopStings();
		this.isDead = true;
		UnityEngine.Object.FindObjectOfType<SteamIntegration>().UnlockAchievement(SteamIntegration.Achievements.ACH_HEHADITCOMING);
		// Gibs appear at the collider's centre, the transform position plus its offset, keeping
		// the tree's depth.
		UnityEngine.Object.Instantiate<GameObject>(this.monkeyGibs, new Vector3(base.transform.position.x + base.GetComponent<CircleCollider2D>().offset.x, base.transform.position.y + base.GetComponent<CircleCollider2D>().offset.y, base.transform.position.z), Quaternion.identity);
	}

	private IEnumerator AnimateMonkey()
	{
		for (int i = 0; i < this.monkeyOut.Length; i++)
		{
			this.spriteRenderer.sprite = this.monkeyOut[i];
			yield return new WaitForSeconds(this.fps);
		}
		float time = Time.time;
		this.musicManager.PlaySpecificSting(MusicManager.StingChoice.MonkeyLaugh);
		// Time is checked only between whole laugh cycles, so the laugh can overrun: with four
		// frames at 0.05 seconds, cycles start at 0, 0.2 up to 1.4, giving eight cycles or 1.6
		// seconds.
		while (Time.time < time + 1.5f)
		{
			base.GetComponent<CircleCollider2D>().enabled = true;
			for (int i = 0; i < this.monkeyLaugh.Length; i++)
			{
				this.spriteRenderer.sprite = this.monkeyLaugh[i];
				yield return new WaitForSeconds(this.fps);
			}
			// The next pass re-enables it with no yield in between, so the collider stays on until
			// the last laugh cycle ends.
			base.GetComponent<CircleCollider2D>().enabled = false;
		}
		for (int i = 0; i < this.monkeyIn.Length; i++)
		{
			this.spriteRenderer.sprite = this.monkeyIn[i];
			yield return new WaitForSeconds(this.fps);
		}
		this.spriteRenderer.sprite = this.treeStandard;
	}
}
