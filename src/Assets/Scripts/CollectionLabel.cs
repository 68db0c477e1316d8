/*
 * Word-collection label that spells one of five words letter by letter. It keeps the word index,
 * collected-letter count and letter colours in Controller, so progress survives restarts. Init
 * must run first, since it fetches the label and parks it above view. Each Collect records a
 * letter, then slides the label down, holds it for 2.5 s and slides it back up. Finishing a word
 * also starts the bonus level, and the word advances only once the label has returned.
 */
using UnityEngine;

public class CollectionLabel : MonoBehaviour {

	[HideInInspector]
	public string letterToShow;

	UILabel label;

	string[] words = {"bonus", "gold mine", "gold rush", "jack pot", "treasure"};

	int totalLetters;

	int currentLetter;

	public float outOfViewYPos = 400f;

	float actualYPos;

	string orignalWord;

	// Use this for initialization
	void Start () {
			
	}

	public void Init() {
		label = gameObject.GetComponent<UILabel>();

		actualYPos = transform.localPosition.y;

		transform.localPosition = new Vector3(transform.localPosition.x, outOfViewYPos, transform.localPosition.z);

		// The flag is still set if a word was finished but the label never got back up, so the
		// pending word advance is completed here.
		if(Controller.ShouldSaveLastWord()) {
			MovedBackUpAgain(true);
		} else {
			ResetWord();
		}
	}

	public void Collect(string letter, string hexColor) {
		
		print("collected letter= " + letter + " hexColor = " + hexColor);
		
		var index = Controller.GetCurrentColoredLettersIndex();
		
		Controller.SetColor(index, hexColor);
		
		index += 1;
		
		// totalLetters counts spaces too, e.g. 9 for "gold mine".
		if(index >= totalLetters) {
			Controller.SetSaveLastWord(true);
			
			GameController.SharedController().ActivateBonusLevel();
			
			Controller.UpdateColoredLettersIndex(index);
			
			// false skips picking a next letter, since the index now equals the word length and
			// reading it would run past the end.
			ResetWord(false);
			
			TweenDown(true);
		} else {
			Controller.UpdateColoredLettersIndex(index);
			
			TweenDown();
			
			ResetWord();
		}
	}

	void TweenDown(bool isWordComplete = false) {

		iTween.MoveTo(gameObject, iTween.Hash("time", 0.5f, "islocal", true, "y", actualYPos, "easetype", iTween.EaseType.linear, "onCompleteTarget", gameObject, "onComplete", "TweenDownComplete", "oncompleteparams", isWordComplete ));
	}

	void TweenDownComplete(bool isWordComplete) {
		iTween.MoveTo(gameObject, iTween.Hash("time", 0.5f, "delay", 2.5f, "islocal", true, "y", outOfViewYPos, "easetype", iTween.EaseType.linear, "onCompleteTarget", gameObject, "onComplete", "MovedBackUpAgain", "oncompleteparams", isWordComplete));
	}

	void MovedBackUpAgain(bool isWordComplete) {

		if(isWordComplete) {
			var val = Controller.GetCurrentWordIndex();
			
			val += 1;
			
			// Wraps back to the first word after the fifth.
			if(val <= words.Length - 1)
				Controller.UpdateCurrentWordIndex(val);
			else 
				Controller.UpdateCurrentWordIndex(0);
			
			Controller.UpdateColoredLettersIndex(0);
			
			ResetWord();
			Controller.SetSaveLastWord(false);
		}
	}

	void ResetWord(bool shouldUpdateNextLetter = true) {
		
		var currentWordIndex = Controller.GetCurrentWordIndex();

		orignalWord = words[currentWordIndex];

		var currentLetterIndex = Controller.GetCurrentColoredLettersIndex();

		totalLetters = orignalWord.Length;

		string modifiedText = string.Empty;
		
		for(var i = 0; i < totalLetters; i++) {
			
			var c = orignalWord[i];
			
			string holder = c.ToString();
			
			// Letters before the collected count are wrapped in colour markup, e.g.
			// "[FF0000]g[-]"; spaces stay plain.
			if(i < currentLetterIndex) {
				if(c.Equals(' '))
					holder = " ";
				else {
					var col = Controller.GetColor(i);
					holder = "[" + col + "]" + c + "[-]";
				}
			}
			
			modifiedText += holder;
		}			

		if(!modifiedText.Equals(string.Empty)) label.text = modifiedText;

		if(shouldUpdateNextLetter) {
			letterToShow = orignalWord[currentLetterIndex].ToString().ToUpper();

			// A space is never collected: the index steps past it and is saved. In "gold mine",
			// index 4 becomes 5 and the letter shown is M.
			if(letterToShow.Equals(" ")) {
				currentLetterIndex += 1;
				letterToShow = orignalWord[currentLetterIndex].ToString().ToUpper();
				Controller.UpdateColoredLettersIndex(currentLetterIndex);
			}
		}

		print("letterToShow= " + letterToShow);
	}
}
