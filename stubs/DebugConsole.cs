// Stands in for the on-screen debug console asset: DebugConsole.Log prints to the console.
using System;

public static class DebugConsole
{
	public static void Log(string message)
	{
		Console.WriteLine("[DebugConsole] " + message);
	}
}
