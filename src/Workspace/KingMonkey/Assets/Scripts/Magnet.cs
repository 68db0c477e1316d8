using UnityEngine;

public class Magnet : MonoBehaviour
{

	
	void Start ()
	{

	}
	

	void Update ()
	{

	}
}
