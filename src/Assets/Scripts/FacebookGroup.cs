/*
 * Shows or hides the share panel.
 */
using UnityEngine;

public class FacebookGroup : MonoBehaviour {

	public void ShowItems(bool show) {

		gameObject.SetActive(show);
	}
}
