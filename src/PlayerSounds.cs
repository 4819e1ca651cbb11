/*
 * Plays player sound effects, each picking a random clip from its array; Random.Range with ints
 * excludes the upper bound, so any index from 0 to Length-1 can be chosen. Jump and land vary the
 * pitch of the shared player source by up to 0.1, and power-up resets it to 1.
 */
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
    //Set in inspector
    public AudioSource footSteps;
    
    public AudioSource guns;
    public AudioSource player;

    public AudioClip[] footstepSounds;

    public AudioClip[] land;
    public AudioClip[] jump;
    public AudioClip[] die;

    public AudioClip[] powerUp;
    public AudioClip[] empty;
    public AudioClip[] reload;

    public void PlayFootStepSound()
    {
        footSteps.PlayOneShot(footstepSounds[Random.Range(0, footstepSounds.Length)]);
    }
    public void PlayGunEmptySound()
    {
        guns.PlayOneShot(empty[Random.Range(0, empty.Length)]);
    }
    public void PlayGunReloadSound()
    {
        guns.PlayOneShot(reload[Random.Range(0, reload.Length)]);
    }
    public void PlayPowerUpSound()
    {
        float pitch = 1f;
        player.pitch = pitch;
        player.PlayOneShot(powerUp[Random.Range(0, powerUp.Length)]);
    }

    /// <summary>
    /// Clears the loop flag set by PlayLoopedGunSound, which plays its clip repeatedly on the same
    /// source.
    /// </summary>
    public void PlayGunShot(AudioClip clip)
    {
        guns.loop = false;
        guns.PlayOneShot(clip);
    }
    public void PlayLoopedGunSound(AudioClip clip)
    {
        guns.loop = true;
        guns.clip = clip;
        guns.Play();
    }

    public void PlayJumpSound()
    {
        float pitch = 1f + Random.Range(-0.1f, 0.1f);
        player.pitch = pitch;
        player.PlayOneShot(jump[Random.Range(0, jump.Length)]);
    }

    public void PlayLandSound()
    {
        float pitch = 1f + Random.Range(-0.1f, 0.1f);
        player.pitch = pitch;
        player.PlayOneShot(land[Random.Range(0, land.Length)]);
    }
}
