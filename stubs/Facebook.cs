// Stand-in for the Facebook SDK for Unity (sign-in and sharing): Init is ready at once, Login signs a
// local user in and Feed answers with the id of a new post, both on the next frame. Nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error = "")
	{
		Text = text;
		Error = error;
	}
}

public static class FbDebug
{
	public static void Log(string msg)
	{
		Debug.Log(msg);
	}
}

public static class FB
{
	const string userId = "1000001";

	static int postCount;

	public static bool IsLoggedIn { get; private set; }

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null)
	{
		onInitComplete();
	}

	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
	{
		Engine.Later(() => {
			IsLoggedIn = true;
			if (callback != null) callback(new FBResult("{\"is_logged_in\":true,\"user_id\":\"" + userId + "\"}"));
		});
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
		string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
		Dictionary<string, string[]> properties = null, Facebook.FacebookDelegate callback = null)
	{
		string postId = userId + "_" + ++postCount;
		Engine.Later(() => {
			if (callback != null) callback(new FBResult("{\"id\":\"" + postId + "\"}"));
		});
	}
}
