/*
 * Makes this object a spinning pickup. It removes itself once the player passes it. On touching
 * the player it plays its sound, spawns an effect and reports its name and hex color to the
 * collection label before hiding and destroying itself.
 */
using UnityEngine;

public class Letter : MonoBehaviour
{
	private string hexColor;
	private bool isSoundPlayed;
	
	void Start ()
	{
		isSoundPlayed = false;
		
		Color32 col = gameObject.renderer.material.color;
		
		hexColor = ColorToHex(col);
		InvokeRepeating("CheckForRemoval",3.0f,3.0f);
	}
	
	void OnDestroy()
	{
		CancelInvoke();
	}
	
	void OnTriggerEnter (Collider other) 
	{
        Collect(other.gameObject);
    }
	
	void CheckForRemoval()
	{
		if(GameController.SharedController().player)
		{
			// Every 3 seconds, a letter whose z is behind the player's z is destroyed.
			if(transform.position.z < GameController.SharedController().player.transform.position.z)
			{
				Destroy(gameObject);
			}
		}
	}
	
	
	
	void Update ()
	{
		transform.Rotate (Vector3.up, Time.deltaTime * 75);
	}
	
	void Collect(GameObject other)
	{
		if(other.gameObject.tag.Equals("Player") && !isSoundPlayed)
		{		
			if(gameObject.GetComponent<AudioSource>())
			{
				isSoundPlayed = true;
				gameObject.GetComponent<AudioSource>().Play();
				Destroy(gameObject, gameObject.GetComponent<AudioSource>().clip.length);
			}
			
			Object effect = Resources.Load("DragonLightEffect");
			GameObject newEffect = Instantiate(effect) as GameObject;
			newEffect.transform.position = transform.position;
			
			GameController.SharedController().collectionLabel.Collect(gameObject.name, hexColor);
			
			// Hiding it and disabling its collider stops any further triggers at once. The object
			// survives until the earlier of the two scheduled destroys, so the sound can play.
			Destroy(gameObject, 3.0f);
			renderer.enabled = false;
			collider.enabled = false;
		}
	}
	
	string ColorToHex(Color32 color)
    {
        // Each channel becomes two uppercase hex digits, so Color32(255, 0, 16) gives "FF0010".
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }
}
