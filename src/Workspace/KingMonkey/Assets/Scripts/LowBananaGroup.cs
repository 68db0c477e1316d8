/*
 * Holds a UI label assigned in the inspector; Start does nothing.
 */
using UnityEngine;

public class LowBananaGroup : MonoBehaviour
{
	public UILabel mainLabel;
	
	void Start ()
	{
		
	}
}
