/*
 * Makes the object bob up and down forever once Activate is called. Each 0.5 s iTween move to the
 * up or down Y position keeps X and Z, and a coroutine waits 0.5 s and then starts the opposite
 * move. The coroutines are started by name, so StopCoroutine with those names can end the loop.
 */
using UnityEngine;
using System.Collections;

public class Hand : MonoBehaviour {

    float downPos = 0.5364293f;
    float upPos = 0.580f;

	void Start () {
	
	}

    public void Activate ()
    {
        MoveUp ();
    }

    void MoveUp ()
    {
        iTween.MoveTo (gameObject, new Vector3 (transform.position.x, upPos, transform.position.z), 0.5f);
        StartCoroutine ("MoveDownAgain");
    }

    IEnumerator MoveDownAgain ()
    {
        yield return new WaitForSeconds (0.5f);
        MoveDown ();
    }

    void MoveDown ()
    {
        iTween.MoveTo (gameObject, new Vector3 (transform.position.x, downPos, transform.position.z), 0.5f);
        StartCoroutine ("MoveUpAgain");
    }

    IEnumerator MoveUpAgain ()
    {
        yield return new WaitForSeconds (0.5f);
        MoveUp ();
    }



}
