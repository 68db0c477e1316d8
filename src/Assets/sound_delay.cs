using UnityEngine;

public class sound_delay : MonoBehaviour {

	void Start () {
		// The argument is a delay in samples, so playback starts later.
		audio.Play(100200); 
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
