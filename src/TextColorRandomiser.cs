/*
 * Cycles a UI Text through random opaque colours, picking a new colour every 0.1 seconds for as
 * long as the component stays enabled.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextColorRandomiser : MonoBehaviour
{
	private Text myText;

	private Coroutine randomColor;

	/// <summary>
	/// Any earlier run is stopped before restarting, so repeated enable cycles still leave only one
	/// colour loop going.
	/// </summary>
	private void OnEnable()
	{
		this.myText = base.GetComponent<Text>();
		if (this.randomColor != null)
		{
			base.StopCoroutine(this.randomColor);
		}
		this.randomColor = base.StartCoroutine(this.RandomiseColor());
	}

	private void OnDisable()
	{
		if (this.randomColor != null)
		{
			base.StopCoroutine(this.randomColor);
		}
	}

	private IEnumerator RandomiseColor()
	{
		for (;;)
		{
			this.myText.color = new Color32((byte)UnityEngine.Random.Range(0, 255), (byte)UnityEngine.Random.Range(0, 255), (byte)UnityEngine.Random.Range(0, 255), byte.MaxValue);
			yield return new WaitForSeconds(0.1f);
		}
	}
}
