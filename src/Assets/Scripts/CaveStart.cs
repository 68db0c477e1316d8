/*
 * Each frame measures the 3D distance to the player. It tells the ship to move once the player is
 * within 150, then caps the player's height at 5 within 70, each only once.
 */
using UnityEngine;

public class CaveStart : MonoBehaviour {

	bool hasChangedEnv;
	bool hasShipMoved;

	// Use this for initialization
	void Start () {
		hasChangedEnv = false;
		hasShipMoved = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(GameController.SharedController().player) {
			float dist = Vector3.Distance(GameController.SharedController().player.transform.position, transform.position);

			if(dist <= 70 && !hasChangedEnv) { 
				hasChangedEnv = true;
				//changes the environment
				GameController.SharedController().player.SetMaxYPos(5);
			}

			if(dist <= 150 && !hasShipMoved) {
				hasShipMoved = true;
				GameController.SharedController().ship.MoveInXPos();
			}
		}
	}
}
