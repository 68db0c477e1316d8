/*
 * Once activated, the object glides toward the ship's pirate target each frame and then rides
 * along as the target's child.
 */
using UnityEngine;

public class Pirate : MonoBehaviour {

	public GameObject effect;

	[HideInInspector]
	public bool isActivated;

	// Use this for initialization
	void Start () {
	
		isActivated = false;
	}

	void Update () {

		Transform target = GameController.SharedController().ship.pirateTarget;

		if(isActivated && transform.parent != target) {

			transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * 15f);

			// Within one unit it snaps onto the target; the parent then equals the target, so the
			// check above stops further gliding.
			if(Vector3.Distance(transform.position, target.position) < 1f) {
				transform.parent = target;
				transform.localPosition = Vector3.zero;
			}
		}
	}

	public void Activate() {

		if(!isActivated) {
			isActivated = true;
		}
	}

	public void PlayAnimation() {

		animation.Play();
	}
}
