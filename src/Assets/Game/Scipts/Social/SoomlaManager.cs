/*
 * Connects the Soomla Profile events to Twitter score sharing. TwitterShare opens a sharing popup
 * and starts a 10-second check. If already logged in, it posts the status half a second later;
 * otherwise it logs in first, and a finished login posts the status. A finished social action
 * awards 50 hearts and shows a success popup. Failures, cancellations and a popup label still
 * unchanged after the 10-second check show a failure popup. Handlers stay subscribed only while
 * the component is enabled.
 */
using UnityEngine;
using Soomla;
using Soomla.Profile;
using System;

public class SoomlaManager : MonoBehaviour 
{
    /// <summary>
    /// Set by the first instance to wake; later instances never replace it.
    /// </summary>
    private static SoomlaManager sharedInstance = null;
	/// <summary>
	/// Popup label from when sharing began; CheckToRemove compares the current label against it.
	/// </summary>
	private string oldString;

    void Awake()
    {
        if (sharedInstance == null)
        {
            sharedInstance = this;
        }
    }

    void Start()
	{
		SoomlaProfile.Initialize();
	}

	protected void OnEnable()
	{
		// Subscribed in OnEnable and removed in OnDisable, so re-enabling doesn't add duplicate
		// handlers.
		ProfileEvents.OnLoginStarted += onLoginStarted;
		ProfileEvents.OnLoginFinished += onLoginFinished;
		ProfileEvents.OnLoginCancelled += onLoginCancelled;
		ProfileEvents.OnLoginFailed += onLoginFailed;

		ProfileEvents.OnSocialActionFinished += onSocialActionFinished;
		ProfileEvents.OnSocialActionFailed += onSocialActionFailed;
	}

	protected void OnDisable()
	{
		ProfileEvents.OnLoginStarted -= onLoginStarted;
		ProfileEvents.OnLoginFinished -= onLoginFinished;
		ProfileEvents.OnLoginCancelled -= onLoginCancelled;
		ProfileEvents.OnLoginFailed -= onLoginFailed;
		
		ProfileEvents.OnSocialActionFinished -= onSocialActionFinished;
		ProfileEvents.OnSocialActionFailed -= onSocialActionFailed;
	}

	void OnDestroy()
	{
		// Clears the shared reference, so SharedManager returns null once this is destroyed.
		Destroy(sharedInstance);
		sharedInstance = null;
	}

	#region Prublic Functions
	public static SoomlaManager SharedManager()
	{
		return sharedInstance;
	}
	
	public void onSocialActionFailed(Provider provider, SocialActionType action, string message, string payload)  {
		print("login social action fialed "
		      + "provider= " + provider 
		      + " action= " + action
		      + " payload= " + payload + " message = " + message);
		ShowSharingFailedDialogue();
	}
	
	public void onSocialActionFinished(Provider provider, SocialActionType action, string payload)  {
		print("login social action complete "
		      + "provider= " + provider 
		      + " action= " + action
		      + " payload= " + payload);

		// The action type isn't checked, so any finished social action earns the hearts.
		InAppManager.SharedManager().AddHearts(50);
		GameController.SharedController().videoPopup.Activate(true, VideoPopup.PopupType.kSharingSuccessPopup, true);
	}
	
	// Callback for ProfileEvents.OnLoginStarted
	public void onLoginStarted(Provider provider, String payload) {
		print("loginStarted "
		      + "provider= " + provider + " "
		      + "payload= " + payload);
	}
	
	public void onLoginFinished(UserProfile userProfileJson, string payload) {
		print("loginFinished "
		      + "profile= " + userProfileJson + " "
		      + "payload= " + payload);
		// Invoke looks up the method by its name string, so renaming TwitterLoggedIn stops this
		// call without a compile error.
		Invoke("TwitterLoggedIn", 0.5f);
	}
	
	public void onLoginFailed(Provider provider, String message, String payload)  {
		print("loginFailed "
		      + "provider= " + provider + " "
		      + "payload= " + payload + " mesg= " + message);
		ShowSharingFailedDialogue();
	}
	
	public void onLoginCancelled(Provider provider, String payload) {
		print("loginCanclled "
		      + "provider= " + provider + " "
		      + "payload= " + payload);
		ShowSharingFailedDialogue();
	}

	public void TwitterShare()
	{
		oldString = GameController.SharedController().videoPopup.Activate(true, VideoPopup.PopupType.kSharingPopup, false);
		// After 10 s, a popup still showing the same label counts as a failed share.
		Invoke("CheckToRemove", 10f);

		if(SoomlaProfile.IsLoggedIn(Provider.TWITTER))
		{
			Invoke("TwitterLoggedIn", 0.5f);
		}
		else
		{
			LoginTwitter();
		}
	}
	#endregion
	
    #region Private Function

	private void LoginTwitter()
	{
		// "TwitterLoggedIn" is only the payload here; onLoginFinished schedules the post
		// regardless of payload.
		SoomlaProfile.Login(Provider.TWITTER, "TwitterLoggedIn");
	}

	private void TwitterLoggedIn()
	{
		print("twitter login complete");
		UpdateTwitterStatus();
	}

	private void UpdateTwitterStatus()
	{
		int lastScore = GameController.SharedController().score;
		string link = "https://play.google.com/store/apps/details?id=com.norrora.gopetego";
		// iOS players get a different store link from every other platform.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			link = "https://itunes.apple.com/us/app/go-pete-go/id951265531?ls=1&mt=8";
		}
		
		string line = "I'm playing \"Go Pete Go\" and got a score of " + lastScore + ". Can you beat it? " + link;
		// A score of 0 drops the score and challenge from the post.
		if(lastScore == 0)
		{
			line = "I'm playing \"Go Pete Go\" " + link;
		}
		
		// The result comes back through onSocialActionFinished or onSocialActionFailed.
		SoomlaProfile.UpdateStatus(Provider.TWITTER, line);
	}
	
	private void TwitterSharingComplete()
	{
		print("twitter sharing complete");
	}

	private void CheckToRemove()
	{

		string newString = GameController.SharedController().videoPopup.GetCurrentLabelString();

		// An empty label, or one changed by a success or failure popup, means the share already
		// resolved, so nothing is shown.
		if(!newString.Equals(string.Empty) && newString.Equals(oldString))
		{
			ShowSharingFailedDialogue();
		}
	}

	private void ShowSharingFailedDialogue()
	{
		GameController.SharedController().videoPopup.Activate(true, VideoPopup.PopupType.kSharingFailed, true);
	}
	#endregion
}
