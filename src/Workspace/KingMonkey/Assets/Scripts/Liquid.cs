/*
 * When a collider tagged Player enters this trigger, the shared game controller changes liquids.
 */
using UnityEngine;

public class Liquid : MonoBehaviour
{
	
	void Start ()
	{
		
	}
	void OnTriggerEnter (Collider other) 
	{
		if(other.transform.tag.Equals("Player"))
		{			
			GameController.SharedController().ChangeLiquids();
		}
	}
}
