using UnityEngine;

public class sound_delay : MonoBehaviour {

	public sound_delay() {
    }
	void Start () {
		audio.Play(100200); 
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
