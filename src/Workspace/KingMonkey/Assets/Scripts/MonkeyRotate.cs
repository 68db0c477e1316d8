/*
 * Spins the object every frame by type. Normal monkeys roll about local x at 140 degrees per
 * second, only while SetRotate allows it. Hulk monkeys turn about negative y at 200 degrees per
 * second whatever SetRotate says.
 */
using UnityEngine;

public class MonkeyRotate : MonoBehaviour
{
	public enum MonkeyType{kMonkeyNormal, kMonkeyHulk}
	public MonkeyType type;
	
	private bool canRotate;
	
	void Start ()
	{
		canRotate = true;
	}
	
	public void SetRotate(bool val)
	{
		canRotate = val;
	}

	void Update ()
	{
		if(canRotate && type == MonkeyType.kMonkeyNormal)
		{
			transform.Rotate (Vector3.right * Time.deltaTime*140);
		}
		else if(type == MonkeyType.kMonkeyHulk)
		{
			transform.Rotate (Vector3.down * Time.deltaTime*200);
		}
		
	}
}
