using UnityEngine;

public class smoky_explosion : MonoBehaviour {
	private float t1;
	private float t;
	public float delay;
	private bool expl;
	public float force_k = 1;

    public smoky_explosion() {
    }

	private void explo(){
		expl = true;
		rigidbody.AddRelativeForce(Vector3.forward*200*force_k*Random.Range(0.9f, 1.1f));
	}

	// Update is called once per frame
	void Update () {
		t1 += Time.deltaTime;
		if (t1 >= delay) {
			t+=Time.deltaTime;

			if (t>0.2f){
				print (particleSystem.startSize);
				particleSystem.startSize+=(0-particleSystem.startSize)/30;
				particleSystem.startColor+=(new Color(particleSystem.startColor.r,particleSystem.startColor.g,particleSystem.startColor.b,0)-particleSystem.startColor)/10;
			}
			if (t>7){
				Destroy(gameObject);
			}
		}
	}
	void FixedUpdate () {
		if (t1 >= delay && !expl) {
			explo();
		}
	}
}
