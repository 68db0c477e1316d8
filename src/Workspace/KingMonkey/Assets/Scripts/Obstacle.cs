/*
 * On start, looks up the child named coin and stores its transform.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	[HideInInspector]
	public Transform coin;
	
	void Start ()
	{
		coin = transform.FindChild("coin").transform;
	}
}
