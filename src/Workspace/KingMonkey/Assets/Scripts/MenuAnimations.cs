/*
 * Pulses the menu buttons one at a time, without end: a button grows to 1.1 times the first
 * button's scale over 0.5 s, shrinks back over 0.5 s, and then the next button starts, wrapping
 * round to the first.
 */
using UnityEngine;
using System.Collections;

public class MenuAnimations : MonoBehaviour
{
	public GameObject[] buttons;
	
	private Vector3 currentScale;
	private int currentIndex;

	void Start ()
	{
		// Shrinking restores this first button's scale on every button, not each button's own
		// scale.
		currentScale = buttons[0].transform.localScale;
		currentIndex = 0;
		AnimateButton(buttons[currentIndex]);
	}
	
	void AnimateButton(GameObject btn)
	{
		iTween.ScaleTo(btn, currentScale * 1.1f, 0.5f);
		
		StartCoroutine(ScaleDown(0.5f, btn));
	}
	
	IEnumerator ScaleDown(float delay, GameObject btn)
	{
		yield return new WaitForSeconds(delay);
		
		iTween.Stop(btn);
		iTween.ScaleTo(btn, currentScale, 0.5f);
		
		StartCoroutine(ScaleUpAgain(0.5f));
	}
	
	IEnumerator ScaleUpAgain(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		currentIndex ++;
		
		if(currentIndex > buttons.Length - 1)
		{
			currentIndex = 0;
		}
		
		AnimateButton(buttons[currentIndex]);
	}
}
