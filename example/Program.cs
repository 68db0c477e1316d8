using UnityEngine;

// The start: launches the game (Host.Start), then runs one command a line from standard input until
// `quit`, the end of input or Application.Quit. Blank lines and `#` comments are skipped.
public static class Program
{
	public static void Main()
	{
		Host.Start();
		string line;
		while (!Engine.hasQuit && (line = System.Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (!Host.Execute(line)) break;
		}
	}
}
