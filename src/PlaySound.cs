using UnityEngine;

public class PlaySound : MonoBehaviour
{
    public AudioClip[] soundEffects;

    private AudioSource aSource;

    private void Start()
    {
        aSource = GetComponent<AudioSource>();
    }

    public void PlaySoundEffect()
    {
        aSource.PlayOneShot(soundEffects[Random.Range(0, soundEffects.Length)]);
    }
}
