/*
 * Delays a smoky burst. After delay seconds, FixedUpdate applies one forward push of 200 times
 * force_k, scaled randomly by 0.9 to 1.1. From 0.2 seconds after that point, Update shrinks the
 * particle start size and fades the start alpha each frame, and it destroys the object after 7
 * seconds.
 */
using UnityEngine;

public class smoky_explosion : MonoBehaviour {
	private float timeSinceStart;
	private float timeSinceExplosion;
	public float delay;
	private bool hasExploded;
	public float force_k = 1;

	private void Explode(){
		hasExploded = true;
		rigidbody.AddRelativeForce(Vector3.forward*200*force_k*Random.Range(0.9f, 1.1f));
	}

	// Update is called once per frame
	void Update () {
		timeSinceStart += Time.deltaTime;
		if (timeSinceStart >= delay) {
			timeSinceExplosion+=Time.deltaTime;

			if (timeSinceExplosion>0.2f){
				print (particleSystem.startSize);
				// Each frame moves the size 1/30 of the way to zero, so 3 becomes 2.9.
				particleSystem.startSize+=(0-particleSystem.startSize)/30;
				particleSystem.startColor+=(new Color(particleSystem.startColor.r,particleSystem.startColor.g,particleSystem.startColor.b,0)-particleSystem.startColor)/10;
			}
			if (timeSinceExplosion>7){
				Destroy(gameObject);
			}
		}
	}
	void FixedUpdate () {
		if (timeSinceStart >= delay && !hasExploded) {
			Explode();
		}
	}
}
