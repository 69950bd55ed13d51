using UnityEngine;

/// <summary>
/// Settings page for the six advanced toggles. Each toggle mirrors one flag on the persistent
/// AdvancedSettings object.
/// </summary>
public class AdvancedScreen : MonoBehaviour {

	public UIStateToggleBtn AMDMode;
	public UIStateToggleBtn noLog;
	public SpriteText noLogText;
	public UIStateToggleBtn popUp;
	public SpriteText popUpText;
	public UIStateToggleBtn extCharMode;
	public SpriteText exCharText;
	public UIStateToggleBtn showHideLauncher;
	public AdvancedSettings advSettings;
	public UIStateToggleBtn x64But;
	public SpriteText x64Text;

	// Use this for initialization
	void Start () {
		// AdvancedSettings lives across scene loads, so it is found by name at start and any value
		// assigned to the field is replaced here.
		advSettings = GameObject.Find("AdvSettings").GetComponent<AdvancedSettings>();

		AMDMode.AddValueChangedDelegate(advChangedDel);
		noLog.AddValueChangedDelegate(advChangedDel);
		popUp.AddValueChangedDelegate(advChangedDel);
		extCharMode.AddValueChangedDelegate(advChangedDel);
		showHideLauncher.AddValueChangedDelegate(advChangedDel);
		x64But.AddValueChangedDelegate(advChangedDel);

		// This runs before the platform checks, so a control that gets disabled still shows the
		// stored value.
		setInitialValues();

		//Disable the noLog on Mac, not available option
		if(Application.platform == RuntimePlatform.OSXPlayer){
			noLog.controlIsEnabled = false;
			noLogText.Text = "This option is unavailable for this platform";
		}

		//Disable the frameless window and x64 options for everything but Windows
		if(Application.platform != RuntimePlatform.WindowsPlayer){
			popUp.controlIsEnabled = false;
			popUpText.Text = "This option is unavailable for this platform";
			x64But.controlIsEnabled = false;
			x64Text.Text = "This option is unavailable for this platform";
		}

		//Extended character mode is only available on Linux
		if(Application.platform != RuntimePlatform.LinuxPlayer){
			extCharMode.controlIsEnabled = false;
			exCharText.Text = "This option is unavailable for this platform";
		}
	}

	/// <summary>
	/// This only checks boxes. A false flag leaves the toggle in whatever state it already has.
	/// </summary>
	void setInitialValues(){
		if(advSettings.AMD){
			AMDMode.SetToggleState("Checked");
		}
		if(advSettings.fakeFullS){
			popUp.SetToggleState("Checked");
		}
		if(advSettings.noLog){
			noLog.SetToggleState("Checked");
		}
		if(advSettings.extChar){
			extCharMode.SetToggleState("Checked");
		}
		if(advSettings.dontShowLauncher){
			showHideLauncher.SetToggleState("Checked");
		}
		if(advSettings.x64Player){
			x64But.SetToggleState("Checked");
		}
	}

	/// <summary>
	/// Copies every toggle into AdvancedSettings in memory only. Nothing reaches the file until
	/// saveAdvancedSettings runs.
	/// </summary>
	public void commitCurrentSetting(){

		if(AMDMode.StateName == "Checked"){
			advSettings.setAMDState("True");
		}else{
			advSettings.setAMDState("False");
		}
		if(noLog.StateName == "Checked"){
			advSettings.setunLogState("True");
		}else{
			advSettings.setunLogState("False");
		}
		if(popUp.StateName == "Checked"){
			advSettings.setFullSState("True");
		}else{
			advSettings.setFullSState("False");
		}
		if(extCharMode.StateName == "Checked"){
			advSettings.setCharState("True");
		}else{
			advSettings.setCharState("False");
		}
		if(showHideLauncher.StateName == "Checked"){
			advSettings.setLauncherState("True");
		}else{
			advSettings.setLauncherState("False");
		}
		if(x64But.StateName == "Checked"){
			advSettings.setx64State("True");
		}else{
			advSettings.setx64State("False");
		}
	}

	/// <summary>
	/// Each branch updates only the flag of the toggle that fired. The strings go through
	/// Convert.ToBoolean, so they must read "True" or "False", in any case.
	/// </summary>
	void advChangedDel(IUIObject obj){
		if(obj == AMDMode){
			if(AMDMode.StateName == "Checked"){
				advSettings.setAMDState("True");
			}else{
				advSettings.setAMDState("False");
			}
		}
		// Only noLog is also gated on controlIsEnabled, so a change on the disabled Mac control is
		// not written.
		if(obj == noLog && noLog.controlIsEnabled){
			if(noLog.StateName == "Checked"){
				advSettings.setunLogState("True");
			}else{
				advSettings.setunLogState("False");
			}
		}
		if(obj == popUp){
			if(popUp.StateName == "Checked"){
				advSettings.setFullSState("True");
			}else{
				advSettings.setFullSState("False");
			}
		}
		if(obj == extCharMode){
			if(extCharMode.StateName == "Checked"){
				advSettings.setCharState("True");
			}else{
				advSettings.setCharState("False");
			}
		}
		if(obj == showHideLauncher){
			if(showHideLauncher.StateName == "Checked"){
				advSettings.setLauncherState("True");
			}else{
				advSettings.setLauncherState("False");
			}
		}
		if(obj == x64But){
			if(x64But.StateName == "Checked"){
				advSettings.setx64State("True");
			}else{
				advSettings.setx64State("False");
			}
		}
	}
}
