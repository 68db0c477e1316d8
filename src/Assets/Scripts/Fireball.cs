/*
 * Flies toward the player 2 units/s faster than the player. It is destroyed once 10 units behind.
 */
using UnityEngine;

public class Fireball : MonoBehaviour {

	void Update () {

		KTPlayer player = GameController.SharedController().player;

		transform.position += Vector3.back * Time.deltaTime * (player.speed + 2f);

		if(transform.position.z < player.transform.position.z - 10f)
			Destroy(gameObject);
	}
}
