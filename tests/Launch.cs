using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The Unity stand-in and the scripts' statics are global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh copy of stubs/ksp, two folders below a temporary one (as in a Steam library), on which the tests start the launcher.
public class Launch : IDisposable
{
	/// <summary>
	/// Started once for the whole run and shared by every test; Dispose never stops it.
	/// </summary>
	public static readonly string Root = FindRoot();
	public static readonly string Server = StartServer();
	public readonly string Folder;
	readonly string temp = Directory.CreateTempSubdirectory("launcher").FullName;
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	public Launch()
	{
		// Folder is temp/steamapps/common/KSP, so "../../" from it reaches steamapps, where the
		// Steam test writes its appmanifest.
		Folder = Path.Combine(temp, "steamapps", "common", "KSP");
		// Both settings backups are written into KSPLauncher_Data.
		Directory.CreateDirectory(Path.Combine(Folder, "KSPLauncher_Data"));
		foreach (string file in Directory.GetFiles(Path.Combine(Root, "stubs", "ksp"))) {
			File.Copy(file, this[Path.GetFileName(file)]);
		}
	}

	public string this[string file] { get { return Path.Combine(Folder, file); } }
	public string Output { get { return output.ToString(); } }

	public void Start(string server = null)
	{
		Console.SetOut(output);
		Scenes.Start(Folder, server ?? Server);
		// Runs some frames at once, so a test can read the scene straight after Start, as the news
		// test does.
		Program.Frames(0.1);
	}

	public void Do(string command)
	{
		Program.Command(command);
	}

	// A fresh copy fetches the patcher first, and the Settings button is off until that has ended.
	public void OpenSettings()
	{
		Until(() => Line("Check") == null && Line("Settings") == "Settings texture=onTex");
		Do("click Settings");
	}

	// Runs frames until done holds, at most that long.
	public bool Until(Func<bool> done, double seconds = 10)
	{
		Stopwatch clock = Stopwatch.StartNew();
		// Also stops once the launcher has quit, since further frames change nothing. done() is
		// checked again after the loop, so a condition met on the last frame still counts.
		while (!done() && !Engine.quit && clock.Elapsed.TotalSeconds < seconds) {
			Program.Frames(0.05);
		}
		return done();
	}

	public bool Printed(string text)
	{
		return Until(() => Output.Contains(text));
	}

	// The line that the show command prints for this object, without its indent; null when it is not shown.
	public string Line(string name)
	{
		// Matching name + " " keeps Line("Settings") from returning the "SettingsUI" line.
		return Program.Show().Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l == name || l.StartsWith(name + " "));
	}

	// What the game stand-in was started with; it runs on after the launcher has quit, so no frames are run here.
	public string GameArguments()
	{
		// Waits for the trailing newline so a half-written log is not read. Gives null if the file
		// never appears within 10 s.
		SpinWait.SpinUntil(() => File.Exists(this["started.log"]) && File.ReadAllText(this["started.log"]).EndsWith("\n"), 10000);
		return File.Exists(this["started.log"]) ? File.ReadAllText(this["started.log"]).Trim() : null;
	}

	public void AdvancedSettings(bool dontShow, bool flags)
	{
		// The launcher reads these flags from this backup. RUN_X64_PLAYER is always True here.
		File.WriteAllLines(this["KSPLauncher_Data/E5150.cfg.bak"], new[] {
			"DONT_SHOW_LAUNCHER = " + dontShow, "AMD_MODE = " + flags, "NO_LOG_MODE = " + flags,
			"FRAMELESS_WINDOW = " + flags, "EXT_CHAR_MODE = " + flags, "RUN_X64_PLAYER = True" });
	}

	public string Setting(string key)
	{
		// key + " " matches both "MUSIC_VOLUME = 0.5" and the saved "MUSIC_VOLUME =0.5". Only the
		// first such line is returned.
		return File.ReadAllLines(this["settings.cfg"]).FirstOrDefault(l => l.StartsWith(key + " "));
	}

	public void Dispose()
	{
		// Console, culture, Engine state and platform are process-wide, so each is put back for
		// the next test.
		Console.SetOut(console);
		CultureInfo.CurrentCulture = culture;
		// Play hands the locale to the game through the launcher's own environment.
		Environment.SetEnvironmentVariable("LC_ALL", null);
		Engine.Reset();
		Application.platform = RuntimePlatform.LinuxPlayer;
		// Moves out of temp before deleting it, in case the current directory lies inside it.
		Directory.SetCurrentDirectory(Root);
		Directory.Delete(temp, true);
	}

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		// If no parent holds Launcher.sln, dir becomes null at the filesystem root and
		// Path.Combine throws.
		while (!File.Exists(Path.Combine(dir, "Launcher.sln"))) {
			dir = Path.GetDirectoryName(dir);
		}
		return dir;
	}

	static string StartServer()
	{
		// Port 0 lets the OS choose a free port. The listener is stopped at once so LauncherServer
		// can bind that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		LauncherServer.Start(port);
		return "http://127.0.0.1:" + port;
	}
}
