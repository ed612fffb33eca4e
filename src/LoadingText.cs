/*
 * Animates a Text label by appending one, two, then three dots, each held for two seconds, and
 * repeating forever.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LoadingText : MonoBehaviour
{
	public Text textComponent;
	protected string text;
	public float waitTime = 3.0f;

	public void Start ()
	{
		// The base text is captured once, so each cycle rebuilds the suffix instead of stacking
		// dots.
		text = textComponent.text;
		StartCoroutine(loadingTextEffect(2f));
	}

	private IEnumerator loadingTextEffect(float waitTime)
	{
		textComponent.text = text +  ".";
		yield return new WaitForSeconds(waitTime);
		textComponent.text = text + "..";
		yield return new WaitForSeconds(waitTime);
		textComponent.text = text + "...";
		yield return new WaitForSeconds(waitTime);
        // The next cycle is started as a fresh coroutine after the last wait, so the loop never
        // ends while the component runs.
        StartCoroutine(loadingTextEffect(2f));
	}

}
