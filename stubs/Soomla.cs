// Stand-in for Soomla Profile (social sign-in and posting, used for Twitter): Login signs a local user in
// and UpdateStatus posts, each reporting through ProfileEvents on the next frame. Nothing is sent.
using System;
using System.Collections.Generic;

namespace Soomla.Profile
{
	public enum Provider { FACEBOOK, TWITTER, GOOGLE }

	public enum SocialActionType { UPDATE_STATUS, UPDATE_STORY, UPLOAD_IMAGE }

	public class UserProfile
	{
		public Provider Provider;
		public string Username;

		public UserProfile(Provider provider, string username)
		{
			Provider = provider;
			Username = username;
		}

		public override string ToString()
		{
			return Provider + ":" + Username;
		}
	}

	public static class ProfileEvents
	{
		public static Action<Provider, string> OnLoginStarted = delegate {};
		public static Action<UserProfile, string> OnLoginFinished = delegate {};
		public static Action<Provider, string> OnLoginCancelled = delegate {};
		public static Action<Provider, string, string> OnLoginFailed = delegate {};
		public static Action<Provider, SocialActionType, string> OnSocialActionFinished = delegate {};
		public static Action<Provider, SocialActionType, string, string> OnSocialActionFailed = delegate {};
	}

	public static class SoomlaProfile
	{
		static List<Provider> loggedIn = new List<Provider>();

		/// <summary>
		/// Empty in this stub; Soomla's Initialize sets up the configured social providers.
		/// </summary>
		public static void Initialize()
		{
		}

		public static bool IsLoggedIn(Provider provider)
		{
			return loggedIn.Contains(provider);
		}

		public static void Login(Provider provider, string payload = "")
		{
			UnityEngine.Engine.Later(() => {
				ProfileEvents.OnLoginStarted(provider, payload);
				if (!loggedIn.Contains(provider)) loggedIn.Add(provider);
				// The profile's name is always "player" here, unlike Soomla, which returns the
				// signed-in account's profile.
				ProfileEvents.OnLoginFinished(new UserProfile(provider, "player"), payload);
			});
		}

		public static void UpdateStatus(Provider provider, string status, string payload = "")
		{
			UnityEngine.Engine.Later(() => {
				if (loggedIn.Contains(provider)) ProfileEvents.OnSocialActionFinished(provider, SocialActionType.UPDATE_STATUS, payload);
				else ProfileEvents.OnSocialActionFailed(provider, SocialActionType.UPDATE_STATUS, "not logged in", payload);
			});
		}
	}
}
