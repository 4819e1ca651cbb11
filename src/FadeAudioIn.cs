/*
 * Raises every AudioSource on the object by 0.05 each step, about every 0.01 s, until the first
 * source reaches 1; starting from 0, that takes 20 steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeAudioIn : MonoBehaviour
{
    AudioSource[] source;
    void Start()
    {
        source = GetComponents<AudioSource>();
        if (source != null && source.Length > 0)
        {
            StartCoroutine(FadeIn());
        }
    }

    IEnumerator FadeIn()
    {
        while (source[0].volume < 1f)
        {
                for (int i = 0; i < source.Length; i++)
                {
                    source[i].volume += .05f;
                }
            
            yield return new WaitForSeconds(0.01f);
        }

    }
}
