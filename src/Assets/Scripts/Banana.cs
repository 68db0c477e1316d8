/*
 * Homing banana projectile. Each frame it lerps toward its own targetObj, else the GameController
 * fire ball, else the pirate-dragon combo while a pirate exists, and it destroys itself if none of
 * these applies. Within 1 unit, DestroyMe resolves the hit: target and combo hits spend one
 * persisted banana, refresh its label, then apply per-type effects and score. The target is
 * destroyed after a delay that fits its effect, and the banana after 0.2 s.
 */
using UnityEngine;
using System.Linq;
using System.Collections;

public class Banana : MonoBehaviour {
	
	public GameObject explosionPrefab;

	/// <summary>
	/// Cleared on hit so the banana stops homing and cannot register a second hit before it is
	/// destroyed.
	/// </summary>
	private bool shouldUpdate;

	[HideInInspector]
	public GameObject targetObj;

	// Use this for initialization
	void Start () {
		shouldUpdate = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(!shouldUpdate) return;

		if(targetObj != null) {
			
			Vector3 newPos = targetObj.transform.position;

			if(targetObj.name.Contains("Dragon")) newPos = new Vector3(newPos.x, newPos.y + 2, newPos.z);

			// Each frame covers Time.deltaTime * 10 of the remaining gap (about 0.17 at 60 fps),
			// so the banana never quite arrives; hence the 1-unit hit threshold below.
			transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * 10);
			
			float dist = Vector3.Distance(transform.position, newPos);
			
			if(dist < 1f) DestroyMe(targetObj);

		} else if(GameController.SharedController().fireBallObject != null) {
			
			transform.position = Vector3.Lerp(transform.position, GameController.SharedController().fireBallObject.transform.position, Time.deltaTime * 10);
			
			float dist = Vector3.Distance(transform.position, GameController.SharedController().fireBallObject.transform.position);
			
			if(dist < 1f) DestroyMe(GameController.SharedController().fireBallObject);
			
		} else if(GameController.SharedController().pirate != null) {
			// A pirate without a combo leaves the banana waiting in place this frame.
			if(GameController.SharedController().pirateDragonCombo) {
				transform.position = Vector3.Lerp(transform.position, GameController.SharedController().pirateDragonCombo.transform.position, Time.deltaTime * 20);
				
				float dist = Vector3.Distance(transform.position, GameController.SharedController().pirateDragonCombo.transform.position);
				
				if(dist < 1f) DestroyMe(GameController.SharedController().pirateDragonCombo);
			}
		} else {
			Destroy(gameObject);
		}
	}

	void OnCollisionEnter(Collision other) {

		if(other.gameObject.tag.Equals("Fireball")) 
			Destroy(other.gameObject);
	}

	void DestroyMe(GameObject other) {
		
		shouldUpdate = false;

		float delay = 0f;

		// Only target and combo hits cost a banana; fire-ball hits do not.
		if(other == targetObj) {
			int bananas = Controller.GetBananas();
			bananas--;
			Controller.SetBananas(bananas);
			
			GameController.SharedController().bananaLabel.text = bananas.ToString();

			if(targetObj.GetComponent<Dragon>()) {
				Dragon drgn = targetObj.GetComponent<Dragon>();
				drgn.audio.Play();
				drgn.dragonRenderer.enabled = false;
				drgn.effect.SetActive(true);
				delay = drgn.audio.clip.length;
				GameController.SharedController().UpdateScore(10);
				drgn.RemoveArrow();
			} else if(targetObj.transform.parent.gameObject.GetComponent<Ring>()) {
				Ring rng = targetObj.transform.parent.gameObject.GetComponent<Ring>();
				rng.particleEffect.SetActive(true);

				targetObj.collider.enabled = false;
				rng.skull.collider.enabled = false;
				Destroy(rng.skull, 0.2f);
				Destroy(rng.web, 0.2f);
				Destroy(rng.coin.gameObject, 0.2f);

				// Run on the ring so the 0.3 s wait outlives the banana, which is destroyed at 0.2
				// s.
				rng.StartCoroutine(HideCollider(targetObj.transform.parent.collider));

				GameController.SharedController().UpdateScore(1);
			} else {
				GameObject exp = Instantiate(explosionPrefab) as GameObject;
				exp.transform.position = transform.position;
				delay = 0.2f;
			}
		} else if(other == GameController.SharedController().pirateDragonCombo) {
			
			DragonPirate drgnPrt = GameController.SharedController().pirateDragonCombo.GetComponent<DragonPirate>();

			// canCheck is false once a banana has scored this combo, so later bananas vanish
			// without cost.
			if(!drgnPrt.canCheck) {
				Destroy(gameObject);
				return;
			}

			int bananas = Controller.GetBananas();
			bananas--;
			Controller.SetBananas(bananas);

			GameController.SharedController().bananaLabel.text = bananas.ToString();

			drgnPrt.canCheck = false;
			drgnPrt.audio.Play();
			drgnPrt.effect.SetActive(true);
			// Reparenting the effect and, below, the pirate keeps them alive when the combo and
			// its children are destroyed.
			drgnPrt.effect.transform.parent = drgnPrt.transform.parent;

			GameController.SharedController().ActivateShipPowerUp();

			if(drgnPrt.type == DragonPirate.Type.kDragon) {

				if(drgnPrt.dragon) {
					drgnPrt.dragon.audio.Play();
					drgnPrt.dragon.dragonRenderer.enabled = false;
					drgnPrt.dragon.RemoveArrow();
				}
				drgnPrt.pirate.Activate();
				drgnPrt.pirate.transform.parent = drgnPrt.transform.parent;
				delay = drgnPrt.audio.clip.length;
				
				if(drgnPrt.dragon)
					Destroy(drgnPrt.dragon.gameObject, drgnPrt.dragon.audio.clip.length);
			} else {
				GameController.SharedController().player.ActivateHulk();
				other.transform.FindChild("botle").GetComponent<Bottle>().Activate();
			}

		} else if(other == GameController.SharedController().fireBallObject) {
			GameObject exp = Instantiate(explosionPrefab) as GameObject;
			exp.transform.position = transform.position;
			delay = 0.2f;
		}

		// The 0.2 s delay gives the banana's own hit sound time to start.
		Destroy(other, delay);
		other = null;
		Destroy(gameObject, 0.2f);
		gameObject.GetComponent<AudioSource>().Play();
	}

	IEnumerator HideCollider(Collider collider) {

		yield return new WaitForSeconds(0.3f);

		collider.enabled = false;
	}
}
