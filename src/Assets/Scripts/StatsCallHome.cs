/*
 * Posts whether the launcher is set to show on start to a stats server, tagged with a device ID
 * and a platform name. Start fills in the static ID and platform, and SendInfo stores the value
 * and posts it in a coroutine. On the first quit the quit is cancelled and the setting is sent;
 * quit is then set, so a reply containing OBTAINED closes the application.
 */
using UnityEngine;
using System.Collections;

public class StatsCallHome : MonoBehaviour
{
	string _value;
	bool quit;
	
	string serverURL = "https://launcher.example/kspstore/gamescripts/launcherch.php";
	public static string LAUNCHER_ID = "0";
	public static string LAUNCHER_PLATFORM = "Editor";
	
	// Use this for initialization
	void Start ()
	{
		GetLauncherInfo ();
	}
	
	void GetLauncherInfo ()
	{
		// "0" marks an unset ID, which is replaced by the device's unique identifier.
		if (LAUNCHER_ID == "0") {
			CreateGameID ();
		}
		switch (Application.platform) {
		case RuntimePlatform.WindowsPlayer:
			LAUNCHER_PLATFORM = "Windows";
			break;
		case RuntimePlatform.OSXPlayer:
			LAUNCHER_PLATFORM = "OSX";
			break;
		case RuntimePlatform.LinuxPlayer:
			LAUNCHER_PLATFORM = "Linux";
			break;
		// Other platforms, including the editor, keep "Editor".
		default:
			break;
		}
	}
	
	public void SendInfo (string value)
	{
		_value = value;
		StartCoroutine (SendStatsInfo ());
	}
	
	IEnumerator SendStatsInfo ()
	{
		WWWForm launcherInfoForm = new WWWForm ();
		// The id field is left out while the ID is still "0".
		if (LAUNCHER_ID != "0") {
			launcherInfoForm.AddField ("id", LAUNCHER_ID);
		}
		launcherInfoForm.AddField ("platform", LAUNCHER_PLATFORM);
		launcherInfoForm.AddField("value", _value);
		
		WWW conection = new WWW(serverURL, launcherInfoForm);
		yield return conection;
		// An error reply ends the coroutine without quitting.
		if (conection.error != null) {
			print (conection.error);
			yield break;
		}
		
		if (conection.text.Contains ("OBTAINED")) {
			print ("Stats sent. Value: " + _value);
			if(quit)
				Application.Quit();
		} else {
			print (conection.text);	
		}
	}
	
	void OnApplicationQuit() {
		
		// Cancelling lets the post finish before closing; later quits are not cancelled.
		if(!quit)
			Application.CancelQuit();
			
		bool dontShowLauncher = GameObject.Find("AdvSettings").GetComponent<AdvancedSettings>().dontShowLauncher;
		if(dontShowLauncher){
			SendInfo("DISABLED");
		}else{
			SendInfo("ENABLED");
		}
		
		quit = true;
	}

	void CreateGameID ()
	{
        LAUNCHER_ID = SystemInfo.deviceUniqueIdentifier;
	}
}
