// Stands in for UnityEngine.Application and UnityEngine.Screen: product name (set by the host), OpenURL
// (printed to the console) and a fixed-size screen.
using System;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>Host sets it (the free edition's name contains "Free").</summary>
		public static string productName = "Game";

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}
}
