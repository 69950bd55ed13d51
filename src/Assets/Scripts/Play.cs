/*
 * Finds the game executable for the current platform and launches it when the play button is
 * clicked. Start picks the path and records whether the file exists. Update then calls
 * shouldAllowPlay every frame, which reads UpdateKSP.patcherIsDoneDownloading, and swaps the
 * button texture to match. A click, or skipLauncher, starts the game with flags built from
 * AdvancedSettings and then quits the launcher.
 */
using UnityEngine;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Diagnostics;

public class Play : MonoBehaviour {
	
	bool allowStartGame;
	
	public Texture2D playOn;
	public Texture2D playOff;
	
	private string exePath;
	
	public bool kspExists;
	
	public AdvancedSettings advSet;
	
	public UpdateKSP update;
	
	public Texture2D cursorTexture;
	
	void Start () {
		string readText = string.Empty;
		kspExists = false;
		update = GameObject.Find ("Update").GetComponent<UpdateKSP>();
		advSet = GameObject.Find("AdvSettings").GetComponent<AdvancedSettings>();
		if (Application.platform == RuntimePlatform.WindowsEditor) {
            // In the Windows editor the path points at a KSP_win folder next to the project's data
            // folder.
            exePath = Path.Combine(Application.dataPath, "../KSP_win/KSP.exe");
		} else if (Application.platform == RuntimePlatform.WindowsPlayer) {
			
			// The 64-bit build is used only when the setting asks for it, the OS string contains
			// 64bit, and KSP_x64.exe exists; otherwise KSP.exe is used.
			if (advSet.x64Player && SystemInfo.operatingSystem.Contains("64bit")
			    && File.Exists(Path.Combine(Application.dataPath, "../KSP_x64.exe"))) {
				exePath = Path.Combine(Application.dataPath, "../KSP_x64.exe");
			} else {
				exePath = Path.Combine(Application.dataPath, "../KSP.exe");
			}
		} else if (Application.platform == RuntimePlatform.OSXPlayer) {
			exePath = Path.Combine(Application.dataPath, "../../KSP.app/Contents/MacOS/KSP"); 
		} else if (Application.platform == RuntimePlatform.LinuxPlayer) {
			
			//Use uname tool to find out if we're 64 or 32 bit
			Process bits = new Process();  
			bits.EnableRaisingEvents = false;  
			bits.StartInfo.RedirectStandardOutput = true;
			bits.StartInfo.UseShellExecute = false;
			bits.StartInfo.FileName = "uname";  
			bits.StartInfo.Arguments = "-a";  
			bits.Start();
			
			bits.WaitForExit();
			
			try {
				readText = bits.StandardOutput.ReadToEnd();
				UnityEngine.Debug.Log("Determining bitness: " + readText);
			} catch (InvalidOperationException e) {
				UnityEngine.Debug.Log("Going for default bitness");
				readText = "x86_64";
			}
			
			// Any uname -a output containing x86_64 selects the 64-bit binary; anything else
			// selects the 32-bit one.
			if (readText.Contains("x86_64")) {
                exePath = Path.Combine(Application.dataPath, "../KSP.x86_64");
			} else {
                exePath = Path.Combine(Application.dataPath, "../KSP.x86");
			}
			
			bits.Close();
		}
		
		UnityEngine.Debug.Log(SystemInfo.operatingSystem);
		UnityEngine.Debug.Log("ExecPath = " + exePath);
		
		// On a platform no branch covers, exePath stays null, File.Exists returns false, and play
		// stays disabled.
		if (File.Exists(exePath)) {
			kspExists = true;
		}
	}
	
	bool shouldAllowPlay ()
	{
		if (update.patcherIsDoneDownloading &&
			kspExists) {
			return true;
		} else {
			return false;
		}
	}
	
	public void AllowStartGame (bool allow)
	{
		allowStartGame = allow;
		if (allowStartGame) {
			ChangeTexture(1);	
		} else {
			ChangeTexture(0);
		}
	}
	
	public void skipLauncher ()
	{
		QuitAndStartGame ();	
	}
	
	void Update ()
	{
		// Play is re-checked every frame, so the texture follows the patcher state without any
		// callback.
		AllowStartGame (shouldAllowPlay());
	}
	
	void QuitAndStartGame ()
	{
		
		ProcessStartInfo startInfo = new ProcessStartInfo();
		// launchFlags can also set LC_ALL in this process, which the started game inherits.
		startInfo.Arguments = launchFlags();
		
		// The substring matches both WindowsPlayer and WindowsEditor.
		if (Application.platform.ToString().Contains("indows")) {
			// Elevation is requested only when no appmanifest_220200.acf exists two levels above
			// the root path.
			if(!File.Exists(ApplicationRootPath() + "/../../appmanifest_220200.acf")) {
				startInfo.Verb = "runas";
			}
		}
		startInfo.FileName = exePath;
		// The runas verb only has effect when the shell is used to start the process.
		startInfo.UseShellExecute = true;
		startInfo.CreateNoWindow = true;
		Process.Start(startInfo);
		Application.Quit();
		
	}
	
	private string launchFlags() {
		string arguments = string.Empty;
		if (advSet.extChar) {
			Environment.SetEnvironmentVariable("LC_ALL", "C");
		}
		if (advSet.fakeFullS) {
			// Each flag ends with a space. For example, fakeFullS and noLog give "-popupwindow
			// -nolog ".
			arguments += "-popupwindow ";
		}
		if (advSet.noLog) {
			arguments += "-nolog ";
		}
		if (advSet.AMD) {
			arguments += "-force-gfx-st ";
		}
		UnityEngine.Debug.Log("Arguments: " + arguments);
		return arguments;
	}
	
	
	
	void ChangeTexture (int state)
	{
		// 0 selects the off texture and 1 the on texture; any other value leaves the texture
		// unchanged.
		switch (state) {
		case 0:
			renderer.material.mainTexture = playOff;
			break;
		case 1:
			renderer.material.mainTexture = playOn;
			break;
		}
	}
	
	void OnMouseEnter ()
	{
		// The cursor is not changed on the Linux player.
		if (allowStartGame && Application.platform != RuntimePlatform.LinuxPlayer) {
			Cursor.SetCursor (cursorTexture, new Vector2 (5, 0), CursorMode.Auto);
		}
	}
	
	void OnMouseExit ()
	{
		if (allowStartGame && Application.platform != RuntimePlatform.LinuxPlayer) {
			Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
		}
	}
	
	void OnMouseDown ()
	{
		if (allowStartGame) {
			QuitAndStartGame ();
		}
	}
	
	public string ApplicationRootPath() {
		// On macOS, dataPath lies inside the app bundle, so the root is two levels up; on other
		// platforms it is one level up.
		return (Application.platform == RuntimePlatform.OSXPlayer)
			? Application.dataPath + "/../../"
				: Application.dataPath + "/../";
	}
	
}
