/*
 * Shows or hides the popup, sets its label to the message for the given type and returns that
 * text; kVideoPopup takes the default no-video message.
 */
using UnityEngine;

public class VideoPopup : MonoBehaviour {

	public enum PopupType {kVideoPopup, kSharingPopup, kSharingSuccessPopup, kSharingFailed}

	public UILabel label;

	public string Activate(bool show, PopupType type, bool canClose) {

		gameObject.SetActive(show);

		switch(type) {
		case PopupType.kSharingPopup:
			label.text = "Sharing...";
			break;
		case PopupType.kSharingSuccessPopup:
			label.text = "Shared!\nYou earned\n50 hearts.";
			break;
		case PopupType.kSharingFailed:
			label.text = "Sharing failed.\nTry again later.";
			break;
		default:
			label.text = "No video available\nright now.\nTry again later.";
			break;
		}

		return label.text;
	}

	public string GetCurrentLabelString() {

		// A hidden popup reports an empty string, even though its label keeps the last text.
		if(!gameObject.activeSelf) return string.Empty;

		return label.text;
	}
}
