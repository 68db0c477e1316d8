/*
 * Moves a ship forward beside the player at the player's speed and, during a ship power-up, fires
 * cannonballs at objects named "TombDown" found by leftward raycasts. Start records the ship's
 * starting x and its z offset from the player. ResetShip can move the ship back to that x and stop
 * it until the player catches up to the stored offset. A flag and a half-second coroutine limit
 * how often it can fire.
 */
using UnityEngine;
using System.Collections;

public class Ship : MonoBehaviour {

	#region Public Variables
	public CannonBall cannonPrefab;
	public Transform cannonShoot1;
	public Transform cannonShoot2;

	public Transform pirateTarget;
	public GameObject effect;
	#endregion

	#region Private Variables
	/// <summary>
	/// Cleared when a ball is fired and set again by ToggleLaunchCannos after 0.5 s, so at most one
	/// ball leaves per half second.
	/// </summary>
	private bool canLaunchCannons;
	private bool canMoveInXAxis;
	/// <summary>
	/// False after ResetShip(true); Update then holds the ship in place until the player has caught
	/// up.
	/// </summary>
	private bool canMoveShip;

	private float xPosDiff;
	/// <summary>
	/// The ship's z distance ahead of the player, taken once in Start and restored by Update and
	/// ResetShip.
	/// </summary>
	private float zPosDiff;
	/// <summary>
	/// Starting x; ResetShip(true) returns the ship here after any sideways drift in the cave.
	/// </summary>
	private float actualXPos;
	#endregion

	// Use this for initialization
	void Start () 
	{
		canLaunchCannons = true;
		xPosDiff = transform.position.x - GameController.SharedController().player.transform.position.x;
		zPosDiff = transform.position.z - GameController.SharedController().player.transform.position.z; 
		actualXPos = transform.position.x;

		canMoveInXAxis = false;
		canMoveShip = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The ship freezes whenever the player's rigidbody has every constraint set, even
		// mid-game.
		if(GameController.SharedController().isGameStarted && !GameController.SharedController().isGameOver && GameController.SharedController().player.rigidbody.constraints != RigidbodyConstraints.FreezeAll)
		{
			if(canMoveShip)
			{
				Vector3 movementTowards = Vector3.forward;

				if(canMoveInXAxis)
				{
					// Translate works in local space, so with speed 10 and deltaTime 0.1 the ship
					// moves 0.2 sideways and 1 forward.
					movementTowards = new Vector3(0.2f, 0, 1);
				}
				transform.Translate(movementTowards * Time.deltaTime * GameController.SharedController().player.speed);


				RaycastHit hit;

				if(GameController.SharedController().ShipPowerUp && GameController.SharedController().pirate != null)
				{
					// The three rays start 5 above, 3 below and level with cannonShoot1 and reach
					// 100 units. `||` stops at the first ray that strikes anything, so hit holds
					// that ray's result only.
					if(Physics.Raycast(new Vector3(cannonShoot1.position.x, cannonShoot1.position.y+5, cannonShoot1.position.z), Vector3.left,out hit, 100f)
					  || Physics.Raycast(new Vector3(cannonShoot1.position.x, cannonShoot1.position.y-3, cannonShoot1.position.z), Vector3.left,out hit, 100f)
					  || Physics.Raycast(new Vector3(cannonShoot1.position.x, cannonShoot1.position.y, cannonShoot1.position.z), Vector3.left,out hit, 100f))
					{
						if(hit.transform.name.Equals("TombDown"))
						{
							LaunchCannos(hit.transform);
						}
					}
				}
			}
			else
			{
				float newzDiff = transform.position.z - GameController.SharedController().player.transform.position.z;
				// Example: with zPosDiff 5, the ship parked at z 100 and the player at z 96, the
				// gap is 4 < 5. The ship snaps to z 101 and starts moving again.
				if(newzDiff < zPosDiff)
				{
					transform.position = new Vector3(transform.position.x, transform.position.y , GameController.SharedController().player.transform.position.z + zPosDiff);
					canMoveShip = true;
				}
			}
		}
	}

	void LaunchCannos(Transform targetTransform)
	{
		if(canLaunchCannons)
		{
			canLaunchCannons = false;

			audio.Play();
			effect.SetActive(true);
			// Resets the cooldown and hides the muzzle effect after the delay.
			StartCoroutine("ToggleLaunchCannos");

			// The ball starts at cannonShoot1 and is handed the target; the CannonBall handles its
			// flight.
			CannonBall ball = Instantiate(cannonPrefab) as CannonBall;
			ball.transform.position = cannonShoot1.position;

			ball.targetTransform = targetTransform;

			if(GameController.SharedController().pirate)
			{
				GameController.SharedController().pirate.GetComponent<Pirate>().PlayAnimation();
			}
		}
	}

	IEnumerator ToggleLaunchCannos()
	{
		yield return new WaitForSeconds(0.5f);

		canLaunchCannons = true;
		effect.SetActive(false);
	}

	/// <summary>
	/// With changeXPos, the ship is moved to its start x at zValue and halted. Otherwise a moving
	/// ship only has its z re-aligned to the player, and a halted ship is left alone.
	/// </summary>
	public void ResetShip(bool changeXPos = false, float zValue = 0)
	{
		if(changeXPos)
		{
			canMoveInXAxis = false;

			transform.position = new Vector3(actualXPos, transform.position.y, zValue);
			canMoveShip = false;
		}
		else if(canMoveShip)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y , GameController.SharedController().player.transform.position.z + zPosDiff);
		}
	}

	public void MoveInXPos()
	{
		if(GameController.SharedController().environmentType == GameController.EnvironmentType.kEnvironmentCave)
		{
			// Only caves turn on the diagonal drift; ResetShip(true) turns it off.
			canMoveInXAxis = true;
		}
	}
}
