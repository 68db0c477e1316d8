/*
 * Pulses a UILabel's alpha. Every 1.5 seconds the direction flips, and Update shifts alpha by half
 * a unit per second, about 0.75 per phase, starting with a decrease.
 */
using UnityEngine;

public class Blinking : MonoBehaviour {

	UILabel label;

	bool shouldIncrease;

	// Use this for initialization
	void Start () {
		label = gameObject.GetComponent<UILabel>();
		
		shouldIncrease = false;
		
		InvokeRepeating("ToggleAlphaChange", 1.5f, 1.5f);
	}
	
	void ToggleAlphaChange() {
		shouldIncrease = !shouldIncrease;
	}

	// Update is called once per frame
	void Update () {
		
		if(shouldIncrease) 
			label.color = new Color(label.color.r, label.color.g, label.color.b, label.color.a + Time.deltaTime / 2f);
		else
			label.color = new Color(label.color.r, label.color.g, label.color.b, label.color.a - Time.deltaTime / 2f);
	}
}
