/*
 * Switches the assigned trail effect object on and off.
 */
using UnityEngine;

public class Trail : MonoBehaviour {

	public GameObject trailEffect;

	public void Activate() {

		trailEffect.SetActive(true);
	}

	public void Deactivate() {

		trailEffect.SetActive(false);
	}
}
