/*
 * Moves this plane along its local down axis each frame, but only while the player's rigidbody
 * constraints are exactly FreezeRotation. Going forward, it waits until it is less than 63 units
 * ahead of the player on z, then moves at the player's speed and eases its z scale toward 9.76.
 * After ChangeDirection it moves at twice that speed. Reset puts it a fixed distance before the
 * CaveStart object and clears its state. ChangeDirection has effect only once a one-second
 * coroutine finishes, and the plane deactivates when it goes off screen while moving backward.
 */
using UnityEngine;
using System.Collections;

public class BlackPlane : MonoBehaviour {

	enum MoveDirection {
		kForward,
		kBackward
	}

	MoveDirection direction;

	bool isMoving;

	bool canChangeDirection;

	float distCheckValue = 31.6f;

	float initZScale = 3.881757f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(GameController.SharedController().player.rigidbody.constraints == RigidbodyConstraints.FreezeRotation) {

			if(direction == MoveDirection.kForward) {

				if(!isMoving) {
					// Positive when the plane is ahead of the player, e.g. plane z 100 and player
					// z 50 give 50, which starts the movement; isMoving never goes back to false
					// until Reset.
					var dist = transform.position.z - GameController.SharedController().player.transform.position.z;
					if(dist < 63f) isMoving = true;
				} else {
					transform.Translate(Vector3.down * Time.deltaTime * GameController.SharedController().player.speed);

					if(GameController.SharedController().player.rigidbody.constraints == RigidbodyConstraints.FreezeRotation) 
						transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(transform.localScale.x, transform.localScale.y, 9.76f), Time.deltaTime * 0.2f);
				}

			} else {

				transform.Translate(Vector3.down * 2f * Time.deltaTime * GameController.SharedController().player.speed);
			}
		}
	}

	public void Reset() {

		float caveStartZ = GameObject.FindGameObjectWithTag("CaveStart").transform.position.z;

		transform.position = new Vector3(transform.position.x, transform.position.y, caveStartZ - distCheckValue);

		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, initZScale);

		gameObject.SetActive(true);

		direction = MoveDirection.kForward;

		isMoving = false;

		canChangeDirection = false;

		// Started by name, so the coroutine must keep this exact method name; ChangeDirection
		// calls within the first second are ignored.
		StartCoroutine("ToggleChangeDirection");
	}

	IEnumerator ToggleChangeDirection() {
	
		yield return new WaitForSeconds(1f);

		canChangeDirection = true;
	}

	public void ChangeDirection() {

		if(canChangeDirection)
			direction = MoveDirection.kBackward;
	}

	void OnBecameInvisible() {

		// Unity calls this when no camera renders the object any longer.
		if(direction == MoveDirection.kBackward) 
			gameObject.SetActive(false);
	}
}
