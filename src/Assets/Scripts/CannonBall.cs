/*
 * Glides toward a point 2 units short of the target on x, keeping its own height, and explodes on
 * a TombObstacle named TombDown. The hasExploded flag makes the explosion happen once: it hides
 * the ball, plays its sound, spawns an explosion and destroys both objects.
 */
using UnityEngine;

public class CannonBall : MonoBehaviour {

	public GameObject explosionPrefab;
	
	[HideInInspector]
	public Transform targetTransform;

	bool hasExploded;

	// Use this for initialization
	void Start () {

		hasExploded = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!hasExploded) {
			// At 60 fps a factor of deltaTime * 12 covers about a fifth of the remaining distance
			// per frame.
			transform.position = Vector3.Lerp(transform.position, new Vector3(targetTransform.position.x - 2, transform.position.y, targetTransform.position.z), Time.deltaTime * 12);

			float dist = Vector3.Distance(transform.position, targetTransform.position);

			// Reaching or passing the target counts as a hit, but Collide still ignores any target
			// not tagged and named as required.
			if(dist < 9 || transform.position.x < targetTransform.position.x) {
				Collide(targetTransform.gameObject);
			}
		}
	}

	void OnBecameInvisible() {
		// Waits 30% of the clip length, the same delay as after an explosion.
		Destroy(gameObject, gameObject.GetComponent<AudioSource>().clip.length * 0.3f);
	}

	void OnCollisionStay(Collision other) {
		Collide(other.gameObject);
	}

	void OnCollisionEnter(Collision other) {

		Collide(other.gameObject);
	}

	void Collide(GameObject other) {
		if(other.gameObject.tag.Equals("TombObstacle") && other.gameObject.name.Equals("TombDown") && !hasExploded) {
			hasExploded = true;

			renderer.enabled = false;

			gameObject.GetComponent<AudioSource>().Play();
			
			Destroy(gameObject, gameObject.GetComponent<AudioSource>().clip.length * 0.3f);

			GameObject exp = Instantiate(explosionPrefab) as GameObject;
			exp.transform.position = new Vector3(other.transform.position.x, other.transform.position.y - 5, other.transform.position.z - 2);

			Destroy(other.gameObject, 0.3f);
		}
	}
}
