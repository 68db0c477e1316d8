/*
 * While GameController.shouldAttractCoins is set, a coin within 20 units glides toward the player.
 * Touching the Player-tagged object before game over scores it and deactivates the coin instead of
 * destroying it.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	void Update () {

		if(GameController.SharedController().shouldAttractCoins) {

			Transform player = GameController.SharedController().player.transform;

			// Lerp clamps its factor to 1: at 60 fps, 0.0167 × 20 = 0.33 closes a third of the gap
			// per frame, and from deltaTime 0.05 upward the coin lands on the player.
			if(Vector3.Distance(transform.position, player.position) < 20f)
				transform.position = Vector3.Lerp(transform.position, player.position, Time.deltaTime * 20f);
		}
	}

	void OnTriggerEnter(Collider other) {

		if(other.tag.Equals("Player") && !GameController.SharedController().isGameOver) {
			GameController.SharedController().UpdateScore();
			gameObject.SetActive(false);
		}
	}
}
