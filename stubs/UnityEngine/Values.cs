// Stand-in for Unity's small enums and statics (UnityEngine): KeyCode, TouchPhase, RuntimePlatform, RigidbodyConstraints, AudioRolloffMode, Touch, Screen, Debug, SystemInfo, HideInInspector.
namespace UnityEngine
{
	/// <summary>
	/// Only these names parse for the host's key command, and their values run from 0 here, unlike
	/// Unity's, where Escape is 27.
	/// </summary>
	public enum KeyCode { Escape, Space, A, B, D, S, W, UpArrow, DownArrow, LeftArrow, RightArrow }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
		public int fingerId;

		public Touch(TouchPhase phase, Vector2 position, int fingerId)
		{
			this.phase = phase;
			this.position = position;
			this.fingerId = fingerId;
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 800;
		public static int height { get; internal set; } = 480;
	}

	/// <summary>
	/// All three write to standard output without a level, unlike Unity, which tags warnings and
	/// errors.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message) { System.Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { System.Console.Out.WriteLine(message); }
		public static void LogError(object message) { System.Console.Out.WriteLine(message); }
	}

	public static class SystemInfo
	{
		public static string operatingSystem = System.Environment.OSVersion.ToString();
	}

	public class HideInInspector : System.Attribute
	{
	}
}
