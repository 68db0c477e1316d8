/*
 * A combo forces its child dragon to stay static. For kDragon combos, it shows the pirate tutorial
 * once when within 30 units ahead of the player and hides it when the pirate is activated or
 * passed.
 */
using UnityEngine;

public class DragonPirate : MonoBehaviour {

	public enum Type {kDragon, kBottle}

	public Type type;
	public Pirate pirate;
	public Dragon dragon;
	public GameObject effect;

	[HideInInspector]
	public bool canCheck;

	private bool isTutorialShowing;

	// Use this for initialization
	void Start () {

		canCheck = true;

		if(dragon) dragon.type = Dragon.DragonType.kStatic;
	}

	void Update () {

		Transform player = GameController.SharedController().player.transform;

		if(type == Type.kDragon && !pirate.isActivated && transform.position.z > player.position.z
		   && transform.position.z - player.position.z < 30f && !Controller.IsPirateDragonTutorialShown()) {
			Controller.PirateDragonTutorialShown();
			isTutorialShowing = true;
			Dragon.ShowTutorial(GameController.SharedController().tutDragonPirate, true);
		}

		if(isTutorialShowing && (pirate.isActivated || transform.position.z < player.position.z)) {
			isTutorialShowing = false;
			Dragon.ShowTutorial(GameController.SharedController().tutDragonPirate, false);
		}
	}

	void OnDestroy () {

		// When destroyed, a combo gives back one powerup slot to ObstacleCreator, if one exists.
		if(ObstacleCreator.SharedCreator()) ObstacleCreator.SharedCreator().currentPowerupCount--;
	}
}
