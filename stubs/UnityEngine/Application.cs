// Stand-in for Unity's Application, Screen, SystemInfo, Cursor and Debug.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		LinuxPlayer = 13
	}

	public static class Application
	{
		public static string dataPath;

		public static RuntimePlatform platform = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
			: OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

		static bool cancelled;

		// Stands in for the browser.
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}

		// Happens at the end of the frame.
		public static void LoadLevel(int index)
		{
			Engine.pendingLevel = index;
		}

		public static void Quit()
		{
			cancelled = false;
			Engine.SendAll("OnApplicationQuit");
			if (!cancelled) {
				Engine.quit = true;
			}
		}

		public static void CancelQuit()
		{
			cancelled = true;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static Resolution[] resolutions = {
			Mode(800, 600), Mode(1024, 768), Mode(1280, 720), Mode(1280, 800),
			Mode(1366, 768), Mode(1600, 900), Mode(1920, 1080)
		};

		/// <summary>
		/// Always the last and largest mode of the fixed list, whereas Unity reports the desktop's
		/// actual resolution.
		/// </summary>
		public static Resolution currentResolution { get { return resolutions[resolutions.Length - 1]; } }

		static Resolution Mode(int width, int height)
		{
			Resolution r = new Resolution();
			r.width = width;
			r.height = height;
			return r;
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem {
			get { return RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
		}

		public static string deviceUniqueIdentifier {
			// A hash of the machine name only, not Unity's platform device ID.
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}
	}

	public enum CursorMode
	{
		Auto,
		ForceSoftware
	}

	public static class Cursor
	{
		// The cursor now shown; null is the system's own.
		public static Texture2D current;

		/// <summary>
		/// Only records the texture and ignores the hotspot and mode; Unity changes the cursor
		/// shown.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			current = texture;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}
	}
}
