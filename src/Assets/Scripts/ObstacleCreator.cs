/*
 * Spawns pieces ahead of the player under pool, a transform whose position is combined with
 * lastZPos, a z in pool-local units. Pieces are added until the end of the last one is 120 units
 * ahead of the player. SetStartingObjects fills the start and then PlaceObstacles repeats, also
 * updating round-based GameController flags. Pieces are usually tombs or rings 20 apart, with
 * every fifth a coin group. Letters and magnets can follow each piece.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleCreator : MonoBehaviour {

	#region Public Variables
	public GameObject normalPool;
	[HideInInspector]
	public GameObject pool;

	public Tomb tombPrefab;
	public Ring ringPrefab;
	public CoinGroup coinGroupPrefab;
	public Letter letterPrefab;
	public Magnet magnetPrefab;

	public float obstaclePlaceTime;
	public int maxPowerupCount;
	[HideInInspector]
	public int currentPowerupCount;
	#endregion

	#region Private Variables
	private static ObstacleCreator sharedInstance = null;

	private List<GameObject> obstacles = new List<GameObject>();
	/// <summary>
	/// CoinEnd of the newest coin group, used by EnvrionmentCreator for cave placement.
	/// </summary>
	private Transform lastCoinEnd;

	private int totalObstacles;
	private float lastZPos;
	private float obstacleGap = 20f;
	private float lookAheadDistance = 120f;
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

	public static ObstacleCreator SharedCreator()
	{
		return sharedInstance;
	}

	public int TotalObstacles {
		get {
			return totalObstacles;
		}
	}

	public void SetStartingObjects()
	{
		// Example with the player and pool both at z 0: lastZPos starts at 20. Pieces land at 40,
		// 60, 80 and 100, then a coin group goes at 120, giving lastZPos 134, and the loop stops.
		lastZPos = GameController.SharedController().player.transform.position.z - pool.transform.position.z + obstacleGap;

		while(IsLastPieceNear())
		{
			PlaceNextPiece();
		}

		InvokeRepeating("PlaceObstacles", obstaclePlaceTime, obstaclePlaceTime);
	}

	void PlaceObstacles()
	{
		GameController controller = GameController.SharedController();
		if(!controller.isGameStarted || controller.isGameOver || !controller.canPlaceObstacles)
			return;

		UpdateRoundFeatures(controller);

		while(IsLastPieceNear())
		{
			PlaceNextPiece();
		}
	}

	void UpdateRoundFeatures(GameController controller)
	{
		int round = controller.currentRound;

		// Features unlock by round: speed and magnets at 2, cannon and side dragons at 3, tomb
		// drops at 4, fireballs at 5. From 6, dragons come every 2 and the drop limit of -1
		// replaces 2.
		controller.canUpdateSpeed = round >= 2;
		controller.canPlaceMagnet = round >= 2;
		controller.canUseCannonPowerup = round >= 3;
		controller.dragonPlaceCount = round >= 6 ? 2 : 3;
		controller.canPlaceDragonsOnSide = round >= 3;
		controller.maxDropCount = round >= 6 ? -1 : 2;
		controller.canDropTombs = round >= 4;
		controller.canPlaceFireballs = round >= 5;
	}

	bool IsLastPieceNear()
	{
		return pool.transform.position.z + lastZPos - GameController.SharedController().player.transform.position.z < lookAheadDistance;
	}

	void PlaceNextPiece()
	{
		float zPos = lastZPos + obstacleGap;
		float pieceLength = 0f;
		// Integer Random.Range excludes its maximum, so line is -1, 0 or 1, which PlaceInPool
		// turns into x -3, 0 or 3.
		int line = Random.Range(-1, 2);
		GameObject piece;

		// Every fifth piece (counts 4, 9, 14...) is a coin group, lengthened by CoinEnd's local z.
		if(totalObstacles % 5 == 4)
		{
			piece = (Instantiate(coinGroupPrefab) as CoinGroup).gameObject;
			lastCoinEnd = piece.transform.FindChild("CoinEnd");
			pieceLength = lastCoinEnd.localPosition.z;
		}
		else if(Random.Range(0, 2) == 0)
		{
			Tomb tomb = Instantiate(tombPrefab) as Tomb;
			tomb.currentLine = line;
			piece = tomb.gameObject;
			GameController.SharedController().dragonTombCount++;
		}
		else
		{
			Ring ring = Instantiate(ringPrefab) as Ring;
			ring.currentLine = line;
			piece = ring.gameObject;
		}

		PlaceInPool(piece.transform, line, 0f, zPos);
		obstacles.Add(piece);
		totalObstacles++;

		lastZPos = zPos + pieceLength;

		// A letter comes in 1 of 4 cases. Otherwise a magnet, if allowed, comes in 1 of 8, so 3/32
		// overall. Each lands half a gap past the piece's end.
		if(Random.Range(0, 4) == 0)
		{
			Letter letter = Instantiate(letterPrefab) as Letter;
			letter.name = GameController.SharedController().collectionLabel.letterToShow;
			PlaceInPool(letter.transform, Random.Range(-1, 2), 2f, lastZPos + obstacleGap * 0.5f);
		}
		else if(GameController.SharedController().canPlaceMagnet && Random.Range(0, 8) == 0)
		{
			Magnet magnet = Instantiate(magnetPrefab) as Magnet;
			PlaceInPool(magnet.transform, Random.Range(-1, 2), 2f, lastZPos + obstacleGap * 0.5f);
		}
	}

	void PlaceInPool(Transform item, int line, float yPos, float zPos)
	{
		item.parent = pool.transform;
		item.localPosition = new Vector3(line * 3f, yPos, zPos);
	}

	public float GetLastCoinZPos()
	{
		// The coin end is used only while still ahead of the player; otherwise the end of the last
		// piece is returned in world z.
		if(lastCoinEnd != null && lastCoinEnd.position.z > GameController.SharedController().player.transform.position.z)
		{
			return lastCoinEnd.position.z;
		}

		return pool.transform.position.z + lastZPos;
	}

	public void RemoveObstacle(GameObject obstacle)
	{
		obstacles.Remove(obstacle);
	}

	public void RemovePrevObstacles()
	{
		float playerZ = GameController.SharedController().player.transform.position.z;

		// The loop goes backwards so RemoveAt does not skip the next entry. Pieces from 5 behind
		// to 25 ahead are cleared.
		for(int i = obstacles.Count - 1; i >= 0; i--)
		{
			float zDiff = obstacles[i].transform.position.z - playerZ;

			if(zDiff > -5f && zDiff < 25f)
			{
				Destroy(obstacles[i]);
				obstacles.RemoveAt(i);
			}
		}
	}
}
