/*
 * Makes this object's position tween start half a unit above its end point.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
	TweenPosition tween;

	// Use this for initialization
	void Start () {
		tween = gameObject.GetComponent<TweenPosition>();
		// For example, a target of (1,2,3) gives a start of (1,2.5,3).
		tween.from = new Vector3(tween.to.x,tween.to.y+0.5f,tween.to.z);
	}
}
