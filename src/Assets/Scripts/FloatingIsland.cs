/*
 * Keeps the island at the z offset from the player recorded at Start, so it seems fixed on the
 * horizon while a game runs.
 */
using UnityEngine;

public class FloatingIsland : MonoBehaviour {

	public Transform valcanoTransform;

	private float zPosDiff;

	// Use this for initialization
	void Start () {

		zPosDiff = transform.position.z - GameController.SharedController().player.transform.position.z;
	}
	
	// Update is called once per frame
	void Update () {

		if(GameController.SharedController().isGameStarted && !GameController.SharedController().isGameOver)
			ResetIsland();
	}

	public void ResetIsland() {

		transform.position = new Vector3(transform.position.x, transform.position.y, GameController.SharedController().player.transform.position.z + zPosDiff);
	}
}
