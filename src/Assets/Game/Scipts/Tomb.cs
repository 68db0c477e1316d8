/*
 * An obstacle made of two halves, TombUp and TombDown, that opens once the player reaches it and
 * can also drop its top half as a trap. Start reads shared settings from the GameController
 * singleton and finds the child objects. It then makes random rolls that may prepare the top half
 * for a drop, place a dragon-and-pirate (or bottle) combo, or place a side dragon. Update runs the
 * spin-out animation, starts the drop when the player is close, places the single shared fireball,
 * and moves the halves apart once the player arrives, recording a miss at most once.
 * CheckForRemoval, invoked every three seconds, destroys the tomb once it is 10 units behind the
 * player.
 */
using UnityEngine;
using System.Collections;

public class Tomb : Obstacle {

	#region Public Variables
	public Fireball fireballPrefab;
	public Transform ballCreator;
	public Renderer topRenderer;
	public Renderer bottomRenderer;

	[HideInInspector]
	public int currentLine;
	/// <summary>
	/// Starts true in Start and is turned off by DisableMissCount; when false, passing the tomb
	/// resets the player's misses instead of updating them.
	/// </summary>
	[HideInInspector]
	public bool shouldCountMisses;

	/// <summary>
	/// When clearing the path, true moves TombUp down like TombDown, and false moves it up.
	/// </summary>
	public bool areBothSharp;

	#endregion
	
	#region Private Variables
	private Rigidbody tombRigidbody;
	/// <summary>
	/// True only while the frozen Rigidbody waits for the player to come within drop range;
	/// SetupExtras clears it, so a drop is tried at most once.
	/// </summary>
	private bool shouldEnablePhysics;
	private bool isMovingBack;
	private bool shouldClearPath;
	private bool isFireballPlaced;
	private bool spinOut;
	private bool canPlaceFireball;
	private bool isMissUpdated;

	private bool canUpdateSpeed;

	private float diffValue;

	private Transform tombUp;
	private Transform tombDown;

	/// <summary>
	/// An empty child placed at the coin's starting position, so that GetCoinPosition still returns
	/// that spot after the coin moves or is hidden.
	/// </summary>
	private GameObject coinPlaceHolder;
	#endregion

	// Use this for initialization
	void Start () 
	{
		if(topRenderer)
		{
			// totemMatValue must be a valid index into totemMats.
			topRenderer.material = GameController.SharedController().totemMats[GameController.SharedController().totemMatValue];
		}

		if(bottomRenderer)
		{
			bottomRenderer.material = GameController.SharedController().totemMats[GameController.SharedController().totemMatValue];
		}

		canPlaceFireball = GameController.SharedController().canPlaceFireballs;

		tombUp = transform.FindChild("TombUp");
		tombDown = transform.FindChild("TombDown");

		// Start needs a child named "coin", because its position is read on the next lines.
		coin = transform.FindChild("coin");

		coinPlaceHolder = new GameObject();
		coinPlaceHolder.transform.position = coin.position;
		coinPlaceHolder.transform.parent = transform;

		// Random.Range with ints excludes the maximum, so the value is 0 to 29, and <= 20 gives 21
		// in 30 (70%). The drop only happens when no fireball exists and tomb drops are allowed.
		int value = Random.Range(0, 30);

		if(value <= 20 && GameController.SharedController().fireBallObject == null && GameController.SharedController().canDropTombs)
		{
			SetupForPhysics();
		}
		else
		{
			shouldEnablePhysics = false;
		}

		value = Random.Range(0, 30);
		if(!GameController.SharedController().ShipPowerUp && ObstacleCreator.SharedCreator().TotalObstacles > 5 
		   && GameController.SharedController().canUseCannonPowerup
		   && GameController.SharedController().environmentType != GameController.EnvironmentType.kEnvironmentCave 
		   && GameController.SharedController().pirate == null
		   && ObstacleCreator.SharedCreator().currentPowerupCount < ObstacleCreator.SharedCreator().maxPowerupCount)
		{
			// The roll is below 15 in 15 of 30 cases (50%), or placement is forced when
			// placeComboCount is 2. IncrementPlaceComboCount runs whenever the outer checks pass,
			// whether or not a combo was placed.
			if(value < 15 || GameController.SharedController().placeComboCount == 2)
			{
				string objectToPlace = "DragonAndPirateCombo";
				if(GameController.SharedController().environmentType == GameController.EnvironmentType.kEnvironmentDark)
				{
					objectToPlace = "DragonAndBottle";
				}

				GameObject obj = Instantiate(Resources.Load(objectToPlace)) as GameObject;
				obj.transform.position = new Vector3(4f, 7.389325f, transform.position.z);
				obj.transform.parent = transform.parent;
				
				if(objectToPlace.Equals("DragonAndPirateCombo"))
				{
					obj.transform.position = new Vector3(3.5f, 7.389325f, transform.position.z);
				}
				
				// Registering the pirate, or the "botle" child, makes GameController.pirate
				// non-null, which blocks further combos through the check above.
				if(obj.GetComponent<DragonPirate>().pirate)
				{
					GameController.SharedController().pirate = obj.GetComponent<DragonPirate>().pirate.gameObject;
				}
				else
				{
					GameController.SharedController().pirate = obj.transform.FindChild("botle").gameObject;
				}

				GameController.SharedController().pirateDragonCombo = obj;

				ObstacleCreator.SharedCreator().currentPowerupCount++;
			}
			GameController.SharedController().IncrementPlaceComboCount();
		}


		// A dragon is placed when dragonTombCount is a multiple of dragonPlaceCount; for example,
		// with 3 it is placed at counts 0, 3, 6. Its side alternates on each placement.
		if(GameController.SharedController().canPlaceDragonsOnSide && (GameController.SharedController().dragonTombCount % GameController.SharedController().dragonPlaceCount == 0))
		{
			Dragon.DragonType type = Dragon.DragonType.kApproaching;

			GameObject dragonObj = Instantiate(Resources.Load("Dragon")) as GameObject;
			// It is parented to the tomb first so that localPosition is relative to the tomb. It
			// is then moved to the tomb's parent, which keeps its world position and lets it
			// outlive this tomb.
			dragonObj.transform.parent = transform;

			if(type == Dragon.DragonType.kApproaching)
			{
				if(GameController.SharedController().shouldPlaceDragonOnLeft)
				{
					dragonObj.transform.localPosition = new Vector3(-2f, -1, 3f);
				}
				else
				{
					dragonObj.transform.localPosition = new Vector3(2.0f, -1, 3f);
				}
			}
			else
			{
				float yPos = -1;
				if(coin)
				{
					yPos = coin.localPosition.y - 1;
				}

				dragonObj.transform.localPosition = new Vector3(0, yPos, -3.5f);
			}


			dragonObj.GetComponent<Dragon>().type = type;
			dragonObj.GetComponent<Dragon>().isOnLeft = GameController.SharedController().shouldPlaceDragonOnLeft;

			GameController.SharedController().shouldPlaceDragonOnLeft = !GameController.SharedController().shouldPlaceDragonOnLeft;

			dragonObj.transform.localEulerAngles = new Vector3(0, 180.0f, 0);

			dragonObj.transform.parent = transform.parent;
		}

		isMovingBack = false;
		shouldClearPath = false;
		isFireballPlaced = false;
		spinOut = false;
		isMissUpdated = false;
		shouldCountMisses = true;

		canUpdateSpeed = GameController.SharedController().canUpdateSpeed;
		// The first check runs after 3 seconds, and later checks follow every 3 seconds.
		InvokeRepeating("CheckForRemoval", 3f, 3f);
	}

	// Update is called once per frame
	void Update ()
	{
		// Each half spins about its own renderer's center at 130 degrees per second and slides
		// sideways at 15 units per second, the two halves moving in opposite directions.
		if(spinOut)
		{
			if(tombUp)
			{
				tombUp.GetChild(0).RotateAround(tombUp.GetChild(0).renderer.bounds.center, Vector3.up, Time.deltaTime * 130f);
				
				tombUp.Translate(Vector3.left * Time.deltaTime * 15f);
			}
			
			if(tombDown)
			{
				tombDown.GetChild(0).RotateAround(tombDown.GetChild(0).renderer.bounds.center, Vector3.down, Time.deltaTime * 130f);
				
				tombDown.Translate(Vector3.right * Time.deltaTime * 15f);
			}
		}

		
		if(GameController.SharedController().player && shouldEnablePhysics && tombRigidbody)
		{
			// For example, with the tomb at z 100 and the player at z 87, zDiff is 13, which is
			// below 15, so the drop starts; until the drop tutorial has been shown, zDiff must be
			// below 8.
			float zDiff = transform.position.z - GameController.SharedController().player.transform.position.z;
			
			float dropDistance = 15;

			if(!Controller.IsTombDropTutorialShown())
			{
				dropDistance = 8f;
			}

			if(zDiff < dropDistance)
			{
				SetupExtras();
			}
		}

		// Only one fireball exists at a time; it appears when the tomb is less than 40 units
		// ahead, and its x position alternates between -3 and 3.
		if(canPlaceFireball && !isFireballPlaced && GameController.SharedController().fireBallObject == null && transform.position.z - GameController.SharedController().player.transform.position.z < 40f)
		{
			isFireballPlaced = true;
			Fireball fireball = Instantiate(fireballPrefab) as Fireball;
			fireball.transform.position = new Vector3(GameController.SharedController().placeFireballOnLeft ? -3f : 3f, ballCreator.position.y, ballCreator.position.z);
			GameController.SharedController().placeFireballOnLeft = !GameController.SharedController().placeFireballOnLeft;
			GameController.SharedController().fireBallObject = fireball.gameObject;
			fireball.transform.parent = transform.parent;
		}

		if(GameController.SharedController().player)
		{
			// The path opens when the player has passed the tomb with collision checks on, or is
			// within 5 units before it with checks off. After that, shouldClearPath stays set so
			// the halves keep moving every frame.
			if(GameController.SharedController().player.transform.position.z > transform.position.z && GameController.SharedController().player.canCheckForCollision ||
			   (!GameController.SharedController().player.canCheckForCollision && (GameController.SharedController().player.transform.position.z + 5f > transform.position.z && GameController.SharedController().player.transform.position.z < transform.position.z )) 
			   || shouldClearPath)
			{
				shouldClearPath = true;
				
				float speed = 15f;

				bool shouldUpdateMiss = true;

				if(!GameController.SharedController().player.canCheckForCollision)
				{
					speed = 30f;
					StartCoroutine(GameController.SharedController().player.ToggleCheckForCollision());
				}
				
				
				if(tombDown)
				{
					tombDown.Translate(Vector3.down * Time.deltaTime * speed);
				}
				
				if(tombUp)
				{
					// A Rigidbody still on TombUp means it was prepared for a drop; it is removed,
					// and this pass then resets the misses instead of updating them.
					if(tombUp.gameObject.rigidbody)
					{
						Destroy(tombUp.gameObject.rigidbody);	
						shouldUpdateMiss = false;
					}

					if(areBothSharp)
					{
						tombUp.Translate(Vector3.down * Time.deltaTime * speed);
					}
					else
					{
						tombUp.Translate(Vector3.up * Time.deltaTime * speed);	
					}

					isMovingBack = true;
				}
				else
				{
					isMovingBack = false;
				}

				// isMissUpdated makes sure the misses are updated or reset only once per tomb.
				if(!isMissUpdated)
				{
					isMissUpdated = true;

					if(shouldCountMisses)
					{
						if(shouldUpdateMiss)
						{
							GameController.SharedController().player.UpdateMisses(tombUp.parent.transform);
						}
						else
						{
							GameController.SharedController().player.ResetMisses();
						}
					}
					else
					{
						GameController.SharedController().player.ResetMisses();
					}
				}
			}
		}
	}

	void SetupForPhysics()
	{
		// Adds a heavy Rigidbody to TombUp with every axis frozen, so the half stays in place
		// until SetupExtras unfreezes it.
		if(transform.FindChild("TombUp") && !isMovingBack && transform.FindChild("TombUp").gameObject.rigidbody == null)
		{
			tombRigidbody = transform.FindChild("TombUp").gameObject.AddComponent<Rigidbody>();
			if(tombRigidbody)
			{
				tombRigidbody.mass = 100;
				tombRigidbody.constraints = RigidbodyConstraints.FreezeAll;

				shouldEnablePhysics = true;
				diffValue = 15;
			}
		}
	}

	void SetupExtras()
	{
		if(transform.FindChild("TombDown") && shouldEnablePhysics)
		{
			// A maxDropCount of -1 means there is no limit. Leaving only position Y unfrozen lets
			// the top half fall straight down.
			if(GameController.SharedController().currentDropCount < GameController.SharedController().maxDropCount || GameController.SharedController().maxDropCount == -1)
			{
				GameController.SharedController().currentDropCount++;
				tombRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
				audio.Play();
				
				if(!Controller.IsTombDropTutorialShown())
				{
					GameController.SharedController().ShowTombDropMessage();
					Controller.TombDropTutorialShown();
				}
				StartCoroutine("HideCoin");
			}
		}
		else
		{
		}

		// This is cleared even when the drop limit was reached, so in that case the top half stays
		// frozen for good.
		shouldEnablePhysics = false;
	}

	IEnumerator HideCoin()
	{
		// WaitForSeconds uses scaled time, so a pause delays hiding the coin.
		yield return new WaitForSeconds(0.5f);
		if(coin)
			coin.gameObject.SetActive(false);
	}

	void CheckForRemoval()
	{
		// Once the tomb is more than 10 units behind the player, the player may speed up by 0.4,
		// the tomb is taken off the creator's list, the repeating check stops, and the object is
		// destroyed.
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

	/// <summary>
	/// Only starts the spin-out animation in Update; the object is destroyed later by
	/// CheckForRemoval.
	/// </summary>
	public void DestroyTomb(Vector3 pos)
	{
		spinOut = true;
	}

	/// <summary>
	/// Turns off miss counting after 0.1 seconds of scaled time.
	/// </summary>
	public IEnumerator DisableMissCount()
	{
		yield return new WaitForSeconds(0.1f);
		shouldCountMisses = false;
	}

	public Vector3 GetCoinPosition()
	{
		return coinPlaceHolder.transform.position;
	}
}
