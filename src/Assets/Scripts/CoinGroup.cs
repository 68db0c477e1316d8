/*
 * Every 3 seconds checks whether the player has passed this group by more than 65 units on z. If
 * so, it may raise the player's speed by 0.4, stops checking, removes itself from ObstacleCreator,
 * and is destroyed half a second later.
 */
using UnityEngine;

public class CoinGroup : MonoBehaviour {

	bool canUpdateSpeed;

	// Use this for initialization
	void Start () {
	
		// Copied once, so later changes in GameController do not affect this group.
		canUpdateSpeed = GameController.SharedController().canUpdateSpeed;

		InvokeRepeating("CheckForRemoval", 3, 3);
	}

	void OnDestroy() {
		// Stops the repeating check if the object is destroyed by other means.
		CancelInvoke();
	}

	void CheckForRemoval() {

		if(GameController.SharedController().player) {
			
			if(GameController.SharedController().player.transform.position.z > transform.position.z) {
				
				float dist = GameController.SharedController().player.transform.position.z - transform.position.z; 
				
				if(dist > 65) {
					
					if(canUpdateSpeed) GameController.SharedController().player.UpdateSpeed(0.4f);
					
					CancelInvoke("CheckForRemoval");
					
					ObstacleCreator.SharedCreator().RemoveObstacle(gameObject);
					
					Destroy(gameObject, 0.5f);
				}
			}
		}
	}
}
