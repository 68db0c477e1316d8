/*
 * A lane obstacle that judges the player once, on the first frame the player's z passes its own. A
 * lane other than currentLine counts a miss, and the right lane resets the misses. Every 3 seconds
 * it checks whether it is more than 10 units behind the player; if so, it unregisters from
 * ObstacleCreator and destroys itself.
 */
using UnityEngine;

public class Ring : Obstacle {

	#region Public Variables
	public GameObject particleEffect;
	public GameObject skull;
	public GameObject web;

	[HideInInspector]
	public int currentLine;
	#endregion

	#region Private Variables
	private bool isMissUpdated;
	private bool canUpdateSpeed;

	private Vector3 coinOffset;
	#endregion

	void Start ()
	{
		coin = transform.FindChild("coin");
		coinOffset = coin.position - transform.position;

		// Before round 2 the skull and web are always removed; from round 2 on they stay with a
		// chance of 1 in 3.
		if(GameController.SharedController().currentRound < 2 || Random.Range(0, 3) != 0)
		{
			Destroy(skull);
			Destroy(web);
		}

		isMissUpdated = false;
		canUpdateSpeed = GameController.SharedController().canUpdateSpeed;
		InvokeRepeating("CheckForRemoval", 3f, 3f);
	}

	void Update ()
	{
		// the web blocks the ring only while its skull is there
		if(skull == null && collider.enabled)
		{
			collider.enabled = false;
		}

		if(!isMissUpdated && GameController.SharedController().player.transform.position.z > transform.position.z)
		{
			isMissUpdated = true;

			// Lanes are 3 units apart: x = 5.9 gives 1.97, which rounds to lane 2.
			if(Mathf.Round(GameController.SharedController().player.transform.position.x / 3f) != currentLine)
			{
				GameController.SharedController().player.UpdateMisses(transform);
			}
			else
			{
				GameController.SharedController().player.ResetMisses();
			}
		}
	}

	void CheckForRemoval()
	{
		if(transform.position.z < GameController.SharedController().player.transform.position.z - 10)
		{
			if(canUpdateSpeed)
			{
				GameController.SharedController().player.UpdateSpeed(0.4f);
			}

			ObstacleCreator.SharedCreator().RemoveObstacle(gameObject);

			CancelInvoke();

			Destroy(gameObject);
		}
	}

	public Vector3 GetCoinPosition()
	{
		return transform.position + coinOffset;
	}
}
