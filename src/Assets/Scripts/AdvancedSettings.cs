/*
 * Keeps one persistent holder of six launcher flags. It loads them from a key=value file in or
 * beside the data folder, or writes that file when it is absent, and can skip the launcher at
 * startup. Awake resets the flags and removes duplicate holders. Start picks the file path and
 * then either loads or saves. The public setters only change fields, which reach the file when
 * saveAdvancedSettings runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class AdvancedSettings : MonoBehaviour {

	public bool AMD;
	public bool dontShowLauncher;
	public bool extChar;
	public bool noLog;
	public bool fakeFullS;
	/// <summary>
	/// True on a duplicate instance or after any save; either case stops loadAdvancedSettings from
	/// skipping the launcher.
	/// </summary>
	public bool already;
	public bool x64Player;
	public Play plyObj;
	
	private string path;
	private Dictionary<string,string> advancedDict;

	void Awake(){
		DontDestroyOnLoad(gameObject);

		already = false;

		// The count includes this object, so more than one means another holder exists; Destroy
		// waits until the end of the frame, so the rest of Awake still runs.
		if(GameObject.FindGameObjectsWithTag("SettingsObj").Length > 1) {
			already = true;
			Destroy(gameObject);
		}

		plyObj = GameObject.Find("Play").GetComponent<Play>();
		AMD = false;
		dontShowLauncher = false;
		extChar = false;
		noLog = false;
		fakeFullS = false;

		// This is the default for the 64-bit flag, and a matching key in the file overrides it.
		if(SystemInfo.operatingSystem.Contains("64bit")){
			x64Player = true;
		}else{
			x64Player = false;
		}

		advancedDict = new Dictionary<string, string>();
	}

	// Use this for initialization
	void Start () {
		//In the editor the settings file lives in a separate folder
		if( Application.platform == RuntimePlatform.WindowsEditor ){
			path = Path.Combine(Application.dataPath, "../Settings_Data/E5150.cfg.bak");
		}else{
			path = Path.Combine(Application.dataPath, "E5150.cfg.bak");
		}

		if(!(File.Exists(path))){
			//Create the file cuz its not there
			advancedDict.Add("DONT_SHOW_LAUNCHER ", "false");
			advancedDict.Add("AMD_MODE ", "false");
			advancedDict.Add("NO_LOG_MODE ", "false");
			advancedDict.Add("FRAMELESS_WINDOW ", "false");
			advancedDict.Add("EXT_CHAR_MODE ", "false");
			if(SystemInfo.operatingSystem.Contains("64bit")){
				advancedDict.Add("RUN_X64_PLAYER ", "true");
			}else{
				advancedDict.Add("RUN_X64_PLAYER ", "false");
			}
			saveAdvancedSettings();
		}else{
			//load it
			loadAdvancedSettings();
		}
	}

	void loadAdvancedSettings(){
		Debug.Log("Loading Settings...");
		if(File.Exists(path)) {

			string[] lines = File.ReadAllLines(path);
			for(int i=0; i<lines.Length; i++){
				// Splits at the first '=': 'AMD_MODE = True' gives the key 'AMD_MODE ' with a
				// trailing space and the value ' True', which is why every key here carries that
				// space.
				string key = lines[i].Substring(0, lines[i].IndexOf("="));
				string val = lines[i].Substring(lines[i].IndexOf("=")+1, lines[i].Length - lines[i].IndexOf("=") - 1);
				advancedDict.Add(key, val);
			}
		}

		// A missing key leaves the field at its Awake value; Convert.ToBoolean ignores the
		// surrounding spaces and letter case.
		if(advancedDict.ContainsKey("DONT_SHOW_LAUNCHER ")){
			dontShowLauncher = System.Convert.ToBoolean(advancedDict["DONT_SHOW_LAUNCHER "]);
		}
		if(advancedDict.ContainsKey("AMD_MODE ")){
			AMD = System.Convert.ToBoolean(advancedDict["AMD_MODE "]);
		}
		if(advancedDict.ContainsKey("NO_LOG_MODE ")){
			noLog = System.Convert.ToBoolean(advancedDict["NO_LOG_MODE "]);
		}
		if(advancedDict.ContainsKey("FRAMELESS_WINDOW ")){
			fakeFullS = System.Convert.ToBoolean(advancedDict["FRAMELESS_WINDOW "]);
		}
		if(advancedDict.ContainsKey("EXT_CHAR_MODE ")){
			extChar = System.Convert.ToBoolean(advancedDict["EXT_CHAR_MODE "]);
		}
		if(advancedDict.ContainsKey("RUN_X64_PLAYER ")){
			x64Player = System.Convert.ToBoolean(advancedDict["RUN_X64_PLAYER "]);
		}

		if(dontShowLauncher && !already){
			plyObj.skipLauncher();
		}
	}

	public void saveAdvancedSettings(){

		// A leading space makes lines read 'KEY = Value'; the whole file is rewritten, keeping any
		// extra keys loaded from it.
		advancedDict["DONT_SHOW_LAUNCHER "] = " " + dontShowLauncher.ToString();
		advancedDict["AMD_MODE "] = " " + AMD.ToString();
		advancedDict["NO_LOG_MODE "] = " " + noLog.ToString();
		advancedDict["FRAMELESS_WINDOW "] = " " + fakeFullS.ToString();
		advancedDict["EXT_CHAR_MODE "] = " " + extChar.ToString();
		advancedDict["RUN_X64_PLAYER "] = " " + x64Player.ToString();

		int count = 0;
		string[] theLines = new string[advancedDict.Count];
		foreach(KeyValuePair<string,string> pair in advancedDict){
			theLines[count] = pair.Key + "=" + pair.Value;
			Debug.Log("AdvSettings: " + theLines[count]);
			count = count + 1;
		}

		File.WriteAllLines(path,theLines);

		already = true;
	}

	/// <summary>
	/// Each setter parses 'true' or 'false' in any case and changes only the field;
	/// saveAdvancedSettings must run to keep it.
	/// </summary>
	public void setAMDState(string state){
		AMD = System.Convert.ToBoolean(state);
	}

	public void setLauncherState(string state){
		dontShowLauncher = System.Convert.ToBoolean(state);
	}

	public void setCharState(string state){
		extChar = System.Convert.ToBoolean(state);
	}

	public void setFullSState(string state){
		fakeFullS = System.Convert.ToBoolean(state);
	}

	public void setunLogState(string state){
		noLog = System.Convert.ToBoolean(state);
	}

	public void setx64State(string state){
		x64Player = System.Convert.ToBoolean(state);
	}
}
