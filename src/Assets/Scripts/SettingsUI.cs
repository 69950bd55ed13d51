/*
 * Drives a tabbed settings menu. Start looks up the AdvancedSettings and CFGFileOperator
 * components, routes all six buttons to one handler and shows the graphics tab. The handler
 * activates one of the three object groups and records whether the audio and advanced tabs were
 * opened. Apply commits the screens and saves; accept does the same and then returns to scene 0,
 * and cancel returns to scene 0 without saving. Update sets the tab highlight every frame from
 * theActiveScreen.
 */
using UnityEngine;

public class SettingsUI : MonoBehaviour
{
	
	public UIButton graphics;
	public UIButton audio;
	public UIButton advanced;
	
	public UIButton accept;
	public UIButton apply;
	public UIButton cancel;
	
	public Transform graphicsObjs;
	public Transform audioObjs;
	public Transform advancedObjs;
	
	public GraphicsScreen gs;	
	public AudioScreen ass;
	public CFGFileOperator file;
	
	public AdvancedScreen adv;
	
	public AdvancedSettings advS;
	
	/// <summary>
	/// Which tab Update highlights; it is set only in Start and editorChangedDel.
	/// </summary>
	activeScreen theActiveScreen;
	
	/// <summary>
	/// These are set when a tab is opened and never cleared, so that screen's commit runs only if
	/// the user has visited it.
	/// </summary>
	bool seenAudio;
	bool seenAdvanced;
	
	
	// Use this for initialization
	void Start ()
	{
		// Found by object name, so the scene must contain objects named AdvSettings and Background
		// with these components; this overwrites any Inspector value.
		advS = GameObject.Find ("AdvSettings").GetComponent<AdvancedSettings> ();
		file = GameObject.Find ("Background").GetComponent<CFGFileOperator> ();
		
		Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
		
		
		//Add delegates
		graphics.SetValueChangedDelegate (editorChangedDel);
		audio.SetValueChangedDelegate (editorChangedDel);
		advanced.SetValueChangedDelegate (editorChangedDel);
		
		
		accept.SetValueChangedDelegate (editorChangedDel);
		apply.SetValueChangedDelegate (editorChangedDel);
		cancel.SetValueChangedDelegate (editorChangedDel);
		
		graphicsObjs.gameObject.SetActive (true);
		audioObjs.gameObject.SetActive (false);
		advancedObjs.gameObject.SetActive (false);
		
		graphics.SetState (2);
		
		theActiveScreen = activeScreen.GRAPHICS;
		
		seenAudio = false;
		seenAdvanced = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		//for now to highlight...
		switch (theActiveScreen) {
		// State 2 marks the active tab and 0 the others.
		case activeScreen.GRAPHICS:
			graphics.SetState (2);
			audio.SetState (0);
			advanced.SetState (0);
			break;
		case activeScreen.AUDIO:
			graphics.SetState (0);
			audio.SetState (2);
			advanced.SetState (0);
			break;
		case activeScreen.ADVANCED:
			graphics.SetState (0);
			audio.SetState (0);
			advanced.SetState (2);
			break;
		default:
			break;
		}
	}
	
	void writeSettingsFile()
	{
		// Graphics is always committed because it is the tab shown at start; the other screens are
		// committed only if visited, then both files are written.
		gs.commitCurrentSetting();
		if (seenAudio) {
			ass.commitCurrentSetting();
		}
		if (seenAdvanced) {
			adv.commitCurrentSetting();
		}
		
		file.saveSettings();
		advS.saveAdvancedSettings();
		
	}
	
	void editorChangedDel (IUIObject obj)
	{
		if (obj == graphics) {
			
			graphicsObjs.gameObject.SetActive (true);
			audioObjs.gameObject.SetActive (false);
			advancedObjs.gameObject.SetActive (false);
			
			theActiveScreen = activeScreen.GRAPHICS;
			
		} else if (obj == audio) {
			seenAudio = true;
			
			graphicsObjs.gameObject.SetActive (false);
			audioObjs.gameObject.SetActive (true);
			advancedObjs.gameObject.SetActive (false);
			
			theActiveScreen = activeScreen.AUDIO;
			
		} else if (obj == advanced) {
			seenAdvanced = true;
			
			graphicsObjs.gameObject.SetActive (false);
			audioObjs.gameObject.SetActive (false);
			advancedObjs.gameObject.SetActive (true);
			
			theActiveScreen = activeScreen.ADVANCED;
			
		} else if (obj == cancel) {			
			Application.LoadLevel(0);	
		} else if (obj == apply) {
			writeSettingsFile();
		} else if (obj == accept) {
			
			writeSettingsFile();
			
			Application.LoadLevel(0);
		}
	}

}

public enum activeScreen {
	AUDIO,
	GRAPHICS,
	ADVANCED
};
