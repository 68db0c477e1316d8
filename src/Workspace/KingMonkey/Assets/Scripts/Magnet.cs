/*
 * A spinning pickup: when the Player touches it, the game controller attracts coins and the magnet
 * is destroyed. Every three seconds it also destroys itself if it has fallen behind the player.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{

	
	void Start ()
	{
		InvokeRepeating("CheckForRemoval", 3f, 3f);
	}
	

	void Update ()
	{
		transform.Rotate(Vector3.up, Time.deltaTime * 75);
	}

	void OnTriggerEnter (Collider other)
	{
		if(other.tag.Equals("Player"))
		{
			GameController.SharedController().AttractCoins();
			Destroy(gameObject);
		}
	}

	void CheckForRemoval()
	{
		if(transform.position.z < GameController.SharedController().player.transform.position.z)
		{
			Destroy(gameObject);
		}
	}
}
