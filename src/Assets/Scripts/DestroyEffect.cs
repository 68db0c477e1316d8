using UnityEngine;

public class DestroyEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {

		Destroy(gameObject, 3f);
	}

}
