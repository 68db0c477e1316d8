/*
 * A dragon of type kApproaching moves toward the player at 3 units/s until game over. kStatic
 * dragons, set by DragonPirate, stay put. Dragons are destroyed once more than 10 units behind the
 * player. ShowTutorial is shared with DragonPirate.
 */
using UnityEngine;

public class Dragon : MonoBehaviour {

	public enum DragonType {kApproaching, kStatic}

	public Renderer dragonRenderer;
	public GameObject effect;

	[HideInInspector]
	public DragonType type;
	[HideInInspector]
	public bool isOnLeft;

	private float approachSpeed = 3f;
	private bool isTutorialShowing;

	void Update () {

		Transform player = GameController.SharedController().player.transform;

		if(transform.position.z > player.position.z) {

			if(type == DragonType.kApproaching && !GameController.SharedController().isGameOver)
				transform.position += Vector3.back * Time.deltaTime * approachSpeed;

			// Within 30 units of the player, the yellow dragon tutorial is shown once, tracked
			// through Controller's flag.
			if(type == DragonType.kApproaching && transform.position.z - player.position.z < 30f && !Controller.IsYellowDragonTutorialShown()) {
				Controller.YellowDragonTutorialShown();
				isTutorialShowing = true;
				ShowTutorial(GameController.SharedController().tutYellowDragon, true);
			}

		} else if(transform.position.z < player.position.z - 10f) {
			Destroy(gameObject);
		}

		// The tutorial is hidden when the dragon's renderer is off or the dragon has passed the
		// player.
		if(isTutorialShowing && (!dragonRenderer.enabled || transform.position.z < player.position.z)) {
			isTutorialShowing = false;
			ShowTutorial(GameController.SharedController().tutYellowDragon, false);
		}
	}

	public static void ShowTutorial(GameObject picture, bool show) {

		GameController controller = GameController.SharedController();

		if(show)
			controller.ShowTapMessage();
		else if(controller.messageLabel.text.Equals("Tap The Dragon"))
			controller.HideMessageLabel();

		controller.handSprite.SetActive(show);
		if(show) controller.handSprite.GetComponent<Hand>().Activate();
		picture.SetActive(show);
	}

	public void RemoveArrow() {

		Transform arrow = transform.FindChild("Arrow");

		if(arrow) Destroy(arrow.gameObject);
	}
}
