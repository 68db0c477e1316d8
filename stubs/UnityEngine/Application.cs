// Stand-in for Unity's application, resources, input and time (UnityEngine): the platform the game
// believes it runs on (Android unless code sets it), level loading through Engine, templates the host
// registered, and the touches, keys and mouse the host feeds for one frame.
namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string loadedLevelName = string.Empty;
		public static int targetFrameRate;

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void Quit() { Engine.hasQuit = true; }
		public static void OpenURL(string url) { System.Console.WriteLine("OpenURL " + url); }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object template;
			return Engine.resources.TryGetValue(path, out template) ? template : null;
		}

		public static void UnloadUnusedAssets() { }
	}

	public static class Input
	{
		public static int touchCount { get { return Engine.touches.Count; } }
		public static Vector3 mousePosition { get { return Engine.mousePosition; } }

		public static Touch GetTouch(int index) { return Engine.touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
	}

	public static class Time
	{
		public static float timeScale = 1f;

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}
}
