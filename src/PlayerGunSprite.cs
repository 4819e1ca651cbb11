/*
 * Holds the fire and idle sprites of the selected gun for the animator; SwapGunSprite picks a
 * gunSprites entry and shows its idle sprite at once.
 */
using UnityEngine;

public class PlayerGunSprite : MonoBehaviour
{

    [System.Serializable]
    public class GunSprite
    {
        public Sprite gunFire;
        public Sprite gunIdle;
    }

    public GunSprite[] gunSprites;

    public Sprite currentGunFire;
    public Sprite currentGunIdle;

    PlayerAnimator animator;

    private void Awake()
    {
        animator = GetComponent<PlayerAnimator>();
    }

    private void Start()
    {
        currentGunFire = gunSprites[0].gunFire;
        currentGunIdle = gunSprites[0].gunIdle;
    }

    /// <summary>
    /// gun must be a valid index into gunSprites.
    /// </summary>
    public void SwapGunSprite(int gun)
    {
        currentGunFire = gunSprites[gun].gunFire;
        currentGunIdle = gunSprites[gun].gunIdle;

        animator.gunSprite.sprite = currentGunIdle;
    }
}
