/*
 * Removes an obstacle once it leaves view. This happens when its renderer becomes invisible while
 * the player exists, the game is not over, and the obstacle is less than 5 units ahead of the
 * player on z. After 0.5 s it unregisters the obstacle from ObstacleCreator and destroys it,
 * retrying every 0.5 s while the game is over.
 */
using UnityEngine;
using System.Collections;

public class DestroyCheck : MonoBehaviour {

	public GameObject parentObject;

	private bool isFuncCalled;
	
	// Use this for initialization
	void Start () {

		isFuncCalled = false;
	}
	
	void OnBecameInvisible() {
	
		if(parentObject && !GameController.SharedController().isGameOver && GameController.SharedController().player) {
			float diff = GameController.SharedController().player.transform.position.z - parentObject.transform.position.z;
		
			if(diff > -5f && !isFuncCalled) {
				
				isFuncCalled = true;

				StartCoroutine("DestroyParent");

			}
		}
	}

	IEnumerator DestroyParent() {
		
		yield return new WaitForSeconds(0.5f);
		
		if(!GameController.SharedController().isGameOver) {

			StopAllCoroutines();

			ObstacleCreator.SharedCreator().RemoveObstacle(parentObject);

			Destroy(parentObject);
		
		} else StartCoroutine("DestroyParent");
	}
}
