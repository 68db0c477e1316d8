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

	void Update () {

		Transform player = GameController.SharedController().player.transform;

		if(transform.position.z > player.position.z) {

			if(type == DragonType.kApproaching && !GameController.SharedController().isGameOver)
				transform.position += Vector3.back * Time.deltaTime * approachSpeed;

		} else if(transform.position.z < player.position.z - 10f) {
			Destroy(gameObject);
		}
	}

	public void RemoveArrow() {

		Transform arrow = transform.FindChild("Arrow");

		if(arrow) Destroy(arrow.gameObject);
	}
}
