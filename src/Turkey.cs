/*
 * Drives one spawned bird through an animation loop keyed on currentState, start and flying
 * sounds, and a timer that, if the bird survives timeToFly seconds, plays a fly-away clip, aims it
 * upward and destroys it 2.5 seconds later. TakeHit marks it dead, moves Flying to Hit, credits
 * the shooter with the game manager and destroys the bird after three seconds. TurkeyManager
 * applies the movement by reading target, moveSpeed and currentState; OnDestroy removes the bird
 * from that manager's list, which is how a round learns its birds are gone.
 */
using System;
using System.Collections;
using UnityEngine;

public class Turkey : MonoBehaviour
{
	public Turkey.State currentState;

	[Header("Animation Setup")]
	public Sprite[] animFlying;

	public Sprite[] animHit;

	public Sprite[] animDead;

	[Header("Particles")]
	public ParticleSystem particleFeathers;

	public ParticleSystem particleHit;

	[Header("Audio Setup")]
	public AudioClip hitsound;

	public AudioClip fallSound;

	public AudioClip startSound;

	public AudioClip flyingSound;

	public AudioClip flyingAway;

	[Header("Runtime")]
	public Vector3 target;

	public bool isDead;

	private SpriteRenderer spriteRenderer;

	private TurkeyManager turkeyHuntManager;

	private TurkeyHuntGameManager turkeyHuntGameManager;

	private AudioSource aSource;

	public float fps = 0.05f;

	public float moveSpeed = 6f;

	public float timeToFly = 5f;

	private void Start()
	{
		this.spriteRenderer = base.GetComponent<SpriteRenderer>();
		base.StartCoroutine(this.AnimateSprites());
		this.turkeyHuntGameManager = UnityEngine.Object.FindObjectOfType<TurkeyHuntGameManager>();
		this.turkeyHuntManager = UnityEngine.Object.FindObjectOfType<TurkeyManager>();
		this.aSource = base.GetComponent<AudioSource>();
		base.StartCoroutine(this.Timer());
		base.StartCoroutine(this.PlayStartSounds());
	}

	private IEnumerator Timer()
	{
		yield return new WaitForSeconds(this.timeToFly);
		// A shot bird stays to finish its death animation.
		if (this.isDead) yield break;
		this.aSource.loop = false;
		this.aSource.PlayOneShot(this.flyingAway);
		// The new target lies high above at y 20, offset sideways by a random whole number.
		this.target = new Vector3(base.transform.position.x + UnityEngine.Random.Range(-5, 5), 20f, base.transform.position.z);
		UnityEngine.Object.Destroy(base.gameObject, 2.5f);
	}

	private bool FacingRight()
	{
		// Compares against the current target's x; AnimateSprites flips the sprite on this result.
		return base.transform.position.x >= this.target.x;
	}

	private void OnDestroy()
	{
		this.turkeyHuntManager.birdsInPlay.Remove(base.gameObject);
	}

	/// <summary>
	/// The isDead check makes repeated hits on the same bird count only once.
	/// </summary>
	public void TakeHit(int player)
	{
		if (!this.isDead)
		{
			this.isDead = true;
			base.StartCoroutine(this.PlayHitSounds());
			base.GetComponent<PolygonCollider2D>().enabled = false;
			if (this.currentState == Turkey.State.Flying)
			{
				this.currentState = Turkey.State.Hit;
			}
			this.turkeyHuntGameManager.ShotBird(player);
			UnityEngine.Object.Destroy(base.gameObject, 3f);
		}
	}

	private IEnumerator PlayStartSounds()
	{
		this.aSource.PlayOneShot(this.startSound);
		// The flying loop starts only after the start clip ends, unless the bird was hit by then.
		while (this.aSource.isPlaying)
		{
			yield return null;
		}
		if (this.isDead) yield break;
		this.aSource.loop = true;
		this.aSource.clip = this.flyingSound;
		this.aSource.Play();
	}

	private IEnumerator PlayHitSounds()
	{
		// Stopping first cuts off the looping flying sound before the hit clip plays.
		this.aSource.Stop();
		this.aSource.loop = false;
		this.aSource.PlayOneShot(this.hitsound);
		while (this.aSource.isPlaying)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Each state loops its own frames, and breaking mid-cycle on a state change lets a hit show at
	/// once; Hit plays its frames a single time with a particle burst and then becomes Dead, which
	/// loops until the object is destroyed.
	/// </summary>
	private IEnumerator AnimateSprites()
	{
		for (;;)
		{
			while (this.currentState == Turkey.State.Flying)
			{
				// Facing is rechecked once per full flying cycle, not every frame.
				if (this.FacingRight())
				{
					base.transform.localScale = new Vector3(1f, 1f, 1f);
				}
				else
				{
					base.transform.localScale = new Vector3(-1f, 1f, 1f);
				}
				for (int i = 0; i < this.animFlying.Length; i++)
				{
					this.spriteRenderer.sprite = this.animFlying[i];
					yield return new WaitForSeconds(this.fps);
					if (this.currentState != Turkey.State.Flying)
					{
						break;
					}
				}
			}
			if (this.currentState == Turkey.State.Hit)
			{
				this.particleHit.Play();
				for (int i = 0; i < this.animHit.Length; i++)
				{
					this.spriteRenderer.sprite = this.animHit[i];
					yield return new WaitForSeconds(this.fps);
				}
				this.currentState = Turkey.State.Dead;
			}
			while (this.currentState == Turkey.State.Dead)
			{
				for (int i = 0; i < this.animDead.Length; i++)
				{
					this.spriteRenderer.sprite = this.animDead[i];
					yield return new WaitForSeconds(this.fps);
					if (this.currentState != Turkey.State.Dead)
					{
						break;
					}
				}
			}
			yield return null;
		}
	}

	public enum State
	{
		Flying,
		Hit,
		Dead
	}
}
