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

			if(type == DragonType.kApproaching && transform.position.z - player.position.z < 30f && !Controller.IsYellowDragonTutorialShown()) {
				Controller.YellowDragonTutorialShown();
				isTutorialShowing = true;
				ShowTutorial(GameController.SharedController().tutYellowDragon, true);
			}

		} else if(transform.position.z < player.position.z - 10f) {
			Destroy(gameObject);
		}

		if(isTutorialShowing && (!dragonRenderer.enabled || transform.position.z < player.position.z)) {
			isTutorialShowing = false;
			ShowTutorial(GameController.SharedController().tutYellowDragon, false);
		}
	}

	public static void ShowTutorial(GameObject picture, bool show) {

		if(show)
			GameController.SharedController().ShowTapMessage();
		else if(GameController.SharedController().messageLabel.text.Equals("Tap The Dragon"))
			GameController.SharedController().HideMessageLabel();

		GameController.SharedController().handSprite.SetActive(show);
		if(show) GameController.SharedController().handSprite.GetComponent<Hand>().Activate();
		picture.SetActive(show);
	}

	public void RemoveArrow() {

		Transform arrow = transform.FindChild("Arrow");

		if(arrow) Destroy(arrow.gameObject);
	}
}
