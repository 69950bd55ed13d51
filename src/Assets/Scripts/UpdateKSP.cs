using UnityEngine;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net;
using System.IO;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;

/// <summary>
/// Update button. It compares the local build with the server's build and makes sure Patcher exists
/// and matches the server's MD5, downloading it otherwise. A click runs Patcher.
/// </summary>
public class UpdateKSP : MonoBehaviour {
	
	private int buildID = 0;
	
	private string gameVersionURL
		= "https://launcher.example/files/KSP_LATEST_VERSION.vrs";
	
	private string patcherHashURL
		= "https://launcher.example/kspstore/dp/patcher/index.php";
	
	private string patcherDLRoot
		= "https://launcher.example/kspstore/dp/patcher/releases/{0}/{1}/Patcher";
	
	public Vector3 startPosition = new Vector3(33.44f, -85.6000f, 49.84611f);
	
	public bool isSteam;
	
	public bool patcherIsDoneDownloading = false;
	
	string testURL;
	public bool test;
	
	//The textures for update on/off
	public Texture2D updateOn;
	public Texture2D updateOff;
	
	
	//reference to the GameStart button
	public Play startGame;
	
	//Reference to settings button
	public Settings setting;
	
	//The check thing
	public GameObject check;
	public TextMesh checktext;
	string checkstring;
	
	//for use to whether we really need to update or not.
	bool needsUpdate;
	
	//set once CheckUpdate has read the latest build, so needsUpdate can be trusted.
	bool versionChecked;
		
	
	bool allowUpdate;
	
	bool isChecking;
	
	/* Flag to check again for updates */
	bool checkAgainUpdates;
	
	private Process Proc;
	
	private int latestBuildID;
	
	//holds advanced settings
	public AdvancedSettings advSet;
	
	//Cursor texture
	public Texture2D cursorTexture;
	
	void Awake() {
		
		DontDestroyOnLoad(this.gameObject);
		DontDestroyOnLoad(check.gameObject);
		
		//only one update object may survive scene changes, so duplicates are destroyed.
		GameObject[] list = GameObject.FindGameObjectsWithTag("Update");
		if(list.Length > 1) {
			Destroy(this.gameObject);	
		}
		
		// Move update back to starting position because we just got loaded
		gameObject.transform.position = startPosition;
		
		// isSteam may already be set in the inspector. Otherwise the presence of this manifest
		// file marks the install as Steam.
		if (!isSteam) {
			isSteam = File.Exists(ApplicationRootPath() + "/../../appmanifest_220200.acf");
		}
		
		advSet = GameObject.Find("AdvSettings").GetComponent<AdvancedSettings>();
		patcherIsDoneDownloading = false;
		// The first line with exactly one "=" gives the local build, e.g. "build = 1234" gives
		// 1234. With no file, buildID stays 0, so any server BUILD above 0 needs an update.
		if (File.Exists(ApplicationRootPath() + "/buildID.txt")) {
			string[] buildFile = File.ReadAllLines(ApplicationRootPath() + "/buildID.txt");
			foreach (string line in buildFile) {
				if (line.Contains("=")) {
					string[] keyValue = line.Split ('=');
					if (keyValue.Length == 2) {
						this.buildID = int.Parse(keyValue[1].Trim());
						print("Local BuildID: " + buildID);
						break;
					}
				}
			}
		}
	}
	
	void OnLevelWasLoaded (int level)
	{
		Vector3 newPosition = startPosition;
			
		if (level == 1) {
			//update is anyone is in 'settings' - solves the up-down issue
			newPosition.z = -60.0f;
		}
		
		gameObject.transform.position = newPosition;
	}
	
	// Use this for initialization
	void Start ()
	{
		
		if (isSteam) {
			//Steam installs are not patched by the launcher
			patcherIsDoneDownloading = true;
			startGame.AllowStartGame(true);
			setting.allowGoToSettings = true;
			
			UnityEngine.Debug.Log("Allowed Start game");
			
			return;
		}
		
		needsUpdate = false;

		// CheckUpdate always runs. CheckPatcher runs only when advSet.already is false; otherwise
		// isChecking stays false and the check text is hidden.
		StartCoroutine (CheckUpdate ());
		
		allowUpdate = false;
		if (!advSet.already) {
			isChecking = true;
			check.SetActive(true);
			StartCoroutine (CheckPatcher ());
		}
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		//check if we're updating
		if (!isChecking) {
			check.SetActive (false);
		} else {
			UpdateCheckText ();
		}
		
		// Only the on texture is set here; OnMouseDown switches back to the off texture.
		if (allowUpdate) {
			ChangeTexture (1);
		}
		
	}
	
	/// <summary>
	/// StartPatcher sets this flag after Patcher exits, so the patcher check runs again on the next
	/// physics step.
	/// </summary>
	void FixedUpdate() {
		if(checkAgainUpdates) {
			checkAgainUpdates = false;
			StartCoroutine (CheckPatcher ());
		}
	}
	
	IEnumerator CheckUpdate ()
	{	
		checkstring = "Checking for Updates...";
		
		testURL = ApplicationRootPath() + "KSP_LATEST_VERSION.vrs";
		if (File.Exists(testURL)) {
			test = true;
		}
		
		WWW post = new WWW (test ? "file://" + testURL : gameVersionURL);
		yield return post;
		
		if (post.error != null) {
			print ("Error connecting to KSP home. Unable to fetch version info. \nmsg: " + post.error);
			// Destroying the component also stops its coroutines, including a CheckPatcher waiting
			// for versionChecked.
			Destroy (gameObject.GetComponent<UpdateKSP>());
		} else {
			
			string[] versionData = post.text.Split ('\n');
			
			foreach (string line in versionData) {
				if (line.Contains ("=")) {
					// Only the first "=" splits the line, e.g. "BUILD = 1500" gives 1500.
					string key = line.Split ('=') [0].Trim ();
					string value = line.Split ('=') [1].Trim ();
					if (key == "BUILD") {
						latestBuildID = int.Parse (value);
						print("Last BuildID: " + latestBuildID);
						break;
					}			
				}
			}
						
			//if the buildIDs don't match, we need to update!
			if (buildID < latestBuildID) {
				needsUpdate = true;
			}
			versionChecked = true;

		}
	}
	
	IEnumerator CheckPatcher ()
	{
		//guilty until proven innocent.
		bool dlPatcher = false;
		
		bool onAMac = Application.platform.ToString().Contains("OSX");
		bool onLinux = Application.platform == RuntimePlatform.LinuxPlayer;
		string patcherPath = ApplicationRootPath() + "Patcher.exe";
		if (onAMac || onLinux) {
			patcherPath = ApplicationRootPath() + "Patcher";
		}
		
		//check if patcher exists.
		dlPatcher = !File.Exists (patcherPath);

		// An existing patcher enables Play at once, before its hash is checked.
		if (!dlPatcher) {
			//Patcher exists, we can play already now.
			patcherIsDoneDownloading = true;
			startGame.AllowStartGame(true);
			setting.allowGoToSettings = true;
			
			WWWForm f = new WWWForm ();
			f.AddField ("act", "patchermd5");
			f.AddField ("experimental", "0");
			f.AddField ("platID", GetOSCode ());
		
			string checkURL = patcherHashURL;
			
			print ("Checking patcher at " + checkURL);
			WWW patcherChecker = new WWW (checkURL, f);	// Check hash of local patcher versus what the server says.
		
			yield return patcherChecker;
			
			// On a network error the existing patcher is kept and checking ends.
			if (patcherChecker.error != null) {
				print ("Connecting to patcher updater: " + patcherChecker.error);
				dlPatcher = false;
				isChecking = false;
				yield break;
			}
			
			// The needsUpdate decision below needs CheckUpdate to have finished.
			while (!versionChecked) {
				yield return null;
			}

			String remotemd5 = patcherChecker.text;
			String localmd5 = FileMD5String (patcherPath);
			
			// A reply containing "<" is treated as a server error page rather than a hash.
			if (remotemd5.Contains ("<")) {
				print ("Server returned an error: " + remotemd5);
			} else {
				print ("[Updater] Server reports that Patcher has MD5 of " + remotemd5);
				print ("[Updater] Our own copy of " + patcherPath + " has MD5 of " + localmd5);
				// This is an exact, case-sensitive comparison, so the server must send bare
				// lowercase hex as produced by BytesToHex.
				if (!(remotemd5.Equals (localmd5))) {
					//this should throw us in the "download" area
					print ("[Updater]  Well, they don't match.  Redownloading...");
					dlPatcher = true;
				} else {
					print ("ALLOW UPDATE? " + needsUpdate);
					//only allow update if we don't have KSP installed, or we REALLY need an update.
					if (needsUpdate || !startGame.kspExists) {
						
						bool isDemo = false;
						string fileTest;
						
						//
						//** START SPECIAL CODE FOR DEMO **
						//
						//test for buildID file first.
						if (Application.platform == RuntimePlatform.OSXPlayer) {
							fileTest = Path.Combine(Application.dataPath, "../../buildID.txt");
						} else {
							fileTest = Path.Combine(Application.dataPath, "../buildID.txt");
						}
						
						// Any line containing "Branch: NewDemo" keeps the update button disabled.
						if (File.Exists(fileTest)) {
							//it exists, read all lines for 'extra' fields that the demo contains
							string[] lines = File.ReadAllLines(fileTest);
							for(int i = 0; i < lines.Length; i++) {
								if (lines[i].Contains("Branch: NewDemo")) {
									isDemo = true;
								}
							}
						}
						
						//can we allow to update?
						if (isDemo) {
							allowUpdate = false;
						} else {
							allowUpdate = true;
						}
						
						//
						//** END SPECIAL CODE FOR DEMO **
						//
						
						
					}
					//Ok, we're done checking ...seems it matches
					isChecking = false;
				}
			}
		} else {
			//Well, it's apparently not there,  GIMME GIMME!
			print ("[Updater] Patcher does NOT exist! Redownloading.");
			dlPatcher = true;
		}
		
		// The download path waits too, so needsUpdate is final before PatcherDownloaded reads it.
		while (!versionChecked) {
			yield return null;
		}
		
		if (dlPatcher) {
			DownloadPatcher ();
		} else {
			yield break;
		}
		

	}
	
	void DownloadPatcher ()
	{
		
		//Now we go download patch...
		checkstring = "Downloading Patcher...";
		
		//Set Buttons to idle state
		startGame.AllowStartGame(false);
		setting.allowGoToSettings = false;
		
		try {
			// Only certificates without policy errors are accepted. The callback is process-wide
			// and applies to every later request through ServicePointManager.
			ServicePointManager.ServerCertificateValidationCallback = 
				delegate(object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
					return sslPolicyErrors == SslPolicyErrors.None;
				};
		} catch (Exception ex) {
			print (ex);
		}
		
		WebClient wb = new WebClient ();
		
		wb.DownloadFileCompleted += PatcherDownloaded;
		wb.DownloadProgressChanged += DisplayDownloadProgress;
		string patcherFName = ApplicationRootPath() + "Patcher";
		string fileExt = ".zip";
		
		// For example, on Windows this gives ".../releases/production/win/Patcher.zip". The file
		// is saved as root + "Patcher.zip", which StartPatcher extracts.
		string urlString = String.Format(patcherDLRoot, "production", GetOSCode()) + fileExt;
		
		patcherFName = patcherFName + fileExt;
		
		print (urlString + " -> " + patcherFName);
		
		wb.DownloadFileAsync (new Uri (urlString), patcherFName);
	}
	
	IEnumerator StartPatcher ()
	{
		bool error = false;
		//prepare the patcher...
		startGame.AllowStartGame(false);
		setting.allowGoToSettings = false;
		patcherIsDoneDownloading = false;
		
		bool onAMac = Application.platform.ToString().Contains("OSX");
		bool onLinux = Application.platform == RuntimePlatform.LinuxPlayer;
		
		FastZip fz = new FastZip();
		fz.ExtractZip(ApplicationRootPath() + "Patcher.zip", ApplicationRootPath(), null);

		// Makes the extracted Patcher executable before it is started.
		if (onAMac || onLinux) {
			
			//Attempt to set patcher executable bit
			Process p = new Process();
			p.StartInfo.FileName = "chmod";
			p.StartInfo.Arguments = "775 \"" + Path.Combine(ApplicationRootPath(), "Patcher") + "\""; 
			p.StartInfo.Verb = "runas";
			p.Start();
			p.WaitForExit();
		}
		
		try {	
			Proc = new Process();
		
			if (onAMac || onLinux) {
				Proc.StartInfo.FileName = Path.Combine(ApplicationRootPath(), "Patcher");	
			} else {
				Proc.StartInfo.FileName = Path.Combine(ApplicationRootPath(), "Patcher.exe");
			}
			Proc.StartInfo.WorkingDirectory = ApplicationRootPath();
			
			Proc.Start ();
		} catch (Exception e) {
			print ("Could not StartPatcher. The patch client could not be found or has no execution permission.\n\n" + e);
			startGame.AllowStartGame(true);
			setting.allowGoToSettings = true;
			patcherIsDoneDownloading = true;
			checkAgainUpdates = true;
			error = true;
		}
		
		//Wait for it to finish. WaitForExit *might* become laggy
		if(!error) {
			// Polls every two seconds instead of blocking the frame.
			while (!Proc.HasExited) {
				yield return new WaitForSeconds(2);
			}
		}
		
		print ("Patcher exited!");
		startGame.AllowStartGame(true);
		setting.allowGoToSettings = true;
		patcherIsDoneDownloading = true;
		checkAgainUpdates = true;
	}
	
	string GetOSCode ()
	{
		// Both WindowsPlayer and WindowsEditor map to "win". Anything neither Windows nor OSX maps
		// to "linux".
		if (Application.platform.ToString ().Contains ("Windows"))
			return "win";
		if (Application.platform.ToString ().Contains ("OSX"))
			return "osx";
		return "linux";
	}
	
	/* Returns a byte array of the MD5 hash */
	public static byte[] FileMD5Bytes (string file)
	{
		return new System.Security.Cryptography.MD5CryptoServiceProvider ().ComputeHash (File.ReadAllBytes (file));
	}
	
	/* Returns a string of the MD5 hash */
	public static string FileMD5String (string file)
	{
		return BytesToHex (FileMD5Bytes (file));
	}
	
	/// <summary>
	/// Two lowercase hex digits per byte, e.g. {0x0a, 0xff} gives "0aff". An MD5 hash gives 32
	/// characters.
	/// </summary>
	public static string BytesToHex (byte[] b)
	{
		string ret = String.Empty;
		foreach (byte a in b) {
			if (a < 0x10) {
				ret += "0" + a.ToString ("x");
			} else {
				ret += a.ToString ("x");
			}
		}
		
		return ret;
	}
	
	void PatcherDownloaded (System.Object sender, System.ComponentModel.AsyncCompletedEventArgs e)
	{
		// After a failed download, patcherIsDoneDownloading stays false, so Play stays disabled
		// while Settings is re-enabled.
		if (e.Error != null) {
			print (e.Error);
		} else {
			print ("Downloaded fresh patcher!");
			patcherIsDoneDownloading = true;
		}
		
		isChecking = false;
		setting.allowGoToSettings = true;
		
		if (e.Error == null) {
			if (needsUpdate || !startGame.kspExists) {
				
				
				bool isDemo = false;
				string fileTest;
				
				//
				//** START SPECIAL CODE FOR DEMO **
				//
				//test for buildID file first.
				if (Application.platform == RuntimePlatform.OSXPlayer) {
					fileTest = Path.Combine(Application.dataPath, "../../buildID.txt");
				} else {
					fileTest = Path.Combine(Application.dataPath, "../buildID.txt");
				}
				
				if (File.Exists(fileTest)) {
					//it exists, read all lines for 'extra' fields that the demo contains
					string[] lines = File.ReadAllLines(fileTest);
					for(int i = 0; i < lines.Length; i++) {
						if (lines[i].Contains("Branch: NewDemo")) {
							isDemo = true;
						}
					}
				}
				
				//can we allow to update?
				if (isDemo) {
					allowUpdate = false;
				} else {
					allowUpdate = true;
				}
				//
				//** END SPECIAL CODE FOR DEMO **
				// 
				
				
			}
		}
		
	}
	
	void DisplayDownloadProgress (System.Object sender, DownloadProgressChangedEventArgs e)
	{
		checkstring = "Downloading Patcher...  " + e.ProgressPercentage + "%";
	}
	
	void OnMouseEnter ()
	{
		if (allowUpdate && Application.platform != RuntimePlatform.LinuxPlayer) {
			Cursor.SetCursor (cursorTexture, new Vector2 (5, 0), CursorMode.Auto);
		}
	}
	
	void OnMouseExit ()
	{
		if (allowUpdate && Application.platform != RuntimePlatform.LinuxPlayer) {
			Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
		}
	}
	
	/// <summary>
	/// Starts Patcher once. Clearing allowUpdate ignores further clicks until the update is allowed
	/// again.
	/// </summary>
	void OnMouseDown ()
	{
		if (allowUpdate) {
			StartCoroutine (StartPatcher ());
			ChangeTexture (0);
			allowUpdate = false;
		}
	}
	
	void ChangeTexture (int state)
	{
		switch (state) {
		case 0:
			renderer.material.mainTexture = updateOff;
			break;
		case 1:
			renderer.material.mainTexture = updateOn;
			break;
		}
	}
	
	void UpdateCheckText ()
	{
		checktext.text = checkstring;
	}
	
	public string ApplicationRootPath() {
		return (Application.platform == RuntimePlatform.OSXPlayer)
			? Application.dataPath + "/../../"
				: Application.dataPath + "/../";
	}

}
