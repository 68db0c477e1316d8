using UnityEngine;

public class DragonPirate : MonoBehaviour {

	public enum Type {kDragon, kBottle}

	public Type type;
	public Pirate pirate;
	public Dragon dragon;
	public GameObject effect;

	[HideInInspector]
	public bool canCheck;

	// Use this for initialization
	void Start () {

		canCheck = true;

		if(dragon) dragon.type = Dragon.DragonType.kStatic;
	}

	void OnDestroy () {

		if(ObstacleCreator.SharedCreator()) ObstacleCreator.SharedCreator().currentPowerupCount--;
	}
}
