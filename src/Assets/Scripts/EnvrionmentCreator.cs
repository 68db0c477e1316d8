/*
 * Switches the level on a timer between day, cave and dark. GameController holds the environment
 * state, and ObstacleCreator's last coin position decides where a cave starts. Each change is
 * skipped while the game is not running, placement is disabled, or the player is frozen.
 */
using UnityEngine;
using System.Collections;

public class EnvrionmentCreator : MonoBehaviour {

	#region Public Variables
	public CaveStart caveStartPrefab;
	#endregion

	#region Private Variables
	private static EnvrionmentCreator sharedInstance = null;

	private CaveStart caveStart;

	/// <summary>
	/// Distance travelled between changes, divided by speed to get the interval.
	/// </summary>
	private float environmentDistance = 600f;
	#endregion

	void Awake()
	{
		if(sharedInstance == null)
			sharedInstance = this;
	}

	void OnDestroy()
	{
		sharedInstance = null;
	}

	void Start()
	{
		UpdateEnvironmentPlacementSpeed(6f);
	}

	public static EnvrionmentCreator SharedCreator()
	{
		return sharedInstance;
	}

	public void UpdateEnvironmentPlacementSpeed(float speed)
	{
		// At speed 6, 600 / 6 = 100 seconds between changes. CancelInvoke first so speed updates
		// do not stack timers.
		float time = environmentDistance / speed;

		CancelInvoke("ChangeEnvironment");
		InvokeRepeating("ChangeEnvironment", time, time);
	}

	void ChangeEnvironment()
	{
		GameController controller = GameController.SharedController();
		if(!controller.canPlaceEnvironment || !controller.isGameStarted || controller.isGameOver
		   || controller.player.rigidbody.constraints == RigidbodyConstraints.FreezeAll)
			return;

		controller.envCount++;

		// Dark is chosen only from day when envCount modulo 4 is 2. Other day ticks open a cave,
		// and any non-day state returns to day.
		if(controller.environmentType == GameController.EnvironmentType.kEnvironmentDay && controller.envCount % 4 == 2)
		{
			StartCoroutine("ChangeToDark");
		}
		else if(controller.environmentType == GameController.EnvironmentType.kEnvironmentDay)
		{
			caveStart = Instantiate(caveStartPrefab) as CaveStart;
			// The cave is placed 40 units past the last coin group's end, or past the last piece.
			caveStart.transform.position = new Vector3(0f, 0f, ObstacleCreator.SharedCreator().GetLastCoinZPos() + 40f);

			controller.blackPlane.Reset();
			controller.environmentType = GameController.EnvironmentType.kEnvironmentCave;
		}
		else
		{
			controller.SetDayEnvironment();
			controller.blackPlane.ChangeDirection();
			controller.player.SetMaxYPos(13f);
			controller.currentLiquid = controller.water;
			controller.environmentType = GameController.EnvironmentType.kEnvironmentDay;

			if(caveStart)
				Destroy(caveStart.gameObject);
		}
	}

	IEnumerator ChangeToDark()
	{
		GameController controller = GameController.SharedController();
		KTPlayer player = controller.player;
		// The current constraints are saved so they can be restored after the freeze.
		RigidbodyConstraints constraints = player.rigidbody.constraints;

		player.isChangingEnv = true;
		player.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		player.envChangeEffect.SetActive(true);
		player.darkSceneSound.Play();

		yield return new WaitForSeconds(1.5f);

		controller.SetDarkEnvironment();
		controller.currentLiquid = controller.lava;
		controller.environmentType = GameController.EnvironmentType.kEnvironmentDark;

		if(KTPlayerServices.SharedServices())
		{
			KTPlayerServices.SharedServices().ReportDarkZoneAchievement();
		}

		player.envChangeEffect.SetActive(false);
		player.rigidbody.constraints = constraints;
		player.isChangingEnv = false;
	}
}
