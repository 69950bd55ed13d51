/*
 * Shows the audio values held in CFGFileOperator's static fields on sliders and a toggle, and
 * keeps a text label beside each control in step as the user moves it. It writes the control
 * values back to those fields on request. Start hooks one shared change handler to every control,
 * then fills the controls through initUI. Nothing reaches CFGFileOperator until
 * commitCurrentSetting is called.
 */
using UnityEngine;

public class AudioScreen : MonoBehaviour {
	public UISlider spaceCraftSlider;
	public SpriteText spaceCraftTag;
	public UISlider ambienceSlider;
	public SpriteText ambienceTag;
	public UISlider uiSlider;
	public SpriteText uiTag;
	public UISlider musicSlider;
	public SpriteText musicTag;
	public UISlider voicesSlider;
	public SpriteText voicesTag;
	public UISlider thresholdSlider;
	public SpriteText thresholdTag;
	public UISlider responsivenessSlider;
	public SpriteText responsivenessTag;
	public UIStateToggleBtn normalizerBox;
	public SpriteText normalizerTag;

	// Use this for initialization
	void Start () {
		spaceCraftSlider.AddValueChangedDelegate(audioChangedDel);
		ambienceSlider.AddValueChangedDelegate(audioChangedDel);
		uiSlider.AddValueChangedDelegate(audioChangedDel);
		musicSlider.AddValueChangedDelegate(audioChangedDel);
		voicesSlider.AddValueChangedDelegate(audioChangedDel);
		thresholdSlider.AddValueChangedDelegate(audioChangedDel);
		responsivenessSlider.AddValueChangedDelegate(audioChangedDel);
		normalizerBox.SetValueChangedDelegate(audioChangedDel);

		initUI();

	}

	void initUI(){
		spaceCraftSlider.defaultValue = CFGFileOperator.shipVol;
		spaceCraftSlider.Value = CFGFileOperator.shipVol;
		ambienceSlider.defaultValue = CFGFileOperator.ambienceVol;
		ambienceSlider.Value = CFGFileOperator.ambienceVol;
		uiSlider.defaultValue = CFGFileOperator.uiVol;
		uiSlider.Value = CFGFileOperator.uiVol;
		musicSlider.defaultValue = CFGFileOperator.musicVol;
		musicSlider.Value = CFGFileOperator.musicVol;
		voicesSlider.defaultValue = CFGFileOperator.voicesVol;
		voicesSlider.Value = CFGFileOperator.voicesVol;
		// Threshold and responsiveness are stored on other scales, so they are divided by 5 and 32
		// here and multiplied back for the labels and on commit. A stored threshold of 2.5 puts
		// the slider at 0.5 and the label at '2.5'. A responsiveness of 16 gives 0.5 and '16'.
		thresholdSlider.defaultValue = CFGFileOperator.normalizerThreshold / 5.0f;
		thresholdSlider.Value = CFGFileOperator.normalizerThreshold / 5.0f;
		responsivenessSlider.defaultValue = CFGFileOperator.normalizerResponsiveness / 32.0f;
		responsivenessSlider.Value = CFGFileOperator.normalizerResponsiveness /32.0f;

		// The toggle is driven by state name, and the handler and commit test the same 'Checked'
		// name, so these strings must match the toggle's states.
		if(CFGFileOperator.normalizerOnOff){
			normalizerBox.SetToggleState("Checked");
			normalizerTag.Text = "Enabled";
		}else{
			normalizerBox.SetToggleState("Unchecked");
			normalizerTag.Text = "Disabled";
		}

		// Volumes are rounded to two places and then shown as percentages, so 0.756 becomes 0.76
		// and reads '76%'.
		this.spaceCraftTag.Text = System.Math.Round(spaceCraftSlider.Value, 2).ToString("0%");
		this.ambienceTag.Text = System.Math.Round(ambienceSlider.Value, 2).ToString("0%");
		this.uiTag.Text = System.Math.Round(uiSlider.Value, 2).ToString("0%");
		this.musicTag.Text = System.Math.Round(musicSlider.Value, 2).ToString("0%");
		this.voicesTag.Text = System.Math.Round(voicesSlider.Value, 2).ToString("0%");
		this.thresholdTag.Text = System.Math.Round(thresholdSlider.Value * 5.0f, 2).ToString("0.0");
		this.responsivenessTag.Text = System.Math.Round(responsivenessSlider.Value * 32.0f, 2).ToString("0");
	}

	/// <summary>
	/// One handler serves all eight controls. It finds the sender by reference and refreshes only
	/// that control's label, leaving CFGFileOperator untouched.
	/// </summary>
	void audioChangedDel(IUIObject obj){
		if(obj == spaceCraftSlider){
			this.spaceCraftTag.Text = System.Math.Round(spaceCraftSlider.Value, 2).ToString("0%");
		}else if(obj == ambienceSlider){
			this.ambienceTag.Text = System.Math.Round(ambienceSlider.Value, 2).ToString("0%");
		}else if(obj == uiSlider){
			this.uiTag.Text = System.Math.Round(uiSlider.Value, 2).ToString("0%");
		}else if(obj == musicSlider){
			this.musicTag.Text = System.Math.Round(musicSlider.Value, 2).ToString("0%");
		}else if(obj == voicesSlider){
			this.voicesTag.Text = System.Math.Round(voicesSlider.Value, 2).ToString("0%");
		}else if(obj == thresholdSlider){
			this.thresholdTag.Text = System.Math.Round(thresholdSlider.Value * 5.0f, 2).ToString("0.0");
		}else if(obj == responsivenessSlider){
			this.responsivenessTag.Text = System.Math.Round(responsivenessSlider.Value * 32.0f, 2).ToString("0");
		}else if(obj == normalizerBox){
			// Any state other than 'Checked' counts as disabled.
			if(normalizerBox.StateName == "Checked"){
				normalizerTag.Text = "Enabled";
			}else{
				normalizerTag.Text = "Disabled";
			}
		}
	}

	/// <summary>
	/// Copies every control into CFGFileOperator, undoing the 5 and 32 scalings; the volumes go
	/// back as they are.
	/// </summary>
	public void commitCurrentSetting(){
		if(normalizerBox.StateName == "Checked"){
			CFGFileOperator.normalizerOnOff = true;
		}else{
			CFGFileOperator.normalizerOnOff = false;
		}
		CFGFileOperator.ambienceVol = ambienceSlider.Value;
		CFGFileOperator.uiVol = uiSlider.Value;
		CFGFileOperator.musicVol = musicSlider.Value;
		CFGFileOperator.voicesVol = voicesSlider.Value;
		CFGFileOperator.shipVol = spaceCraftSlider.Value;
		CFGFileOperator.normalizerThreshold = thresholdSlider.Value * 5.0f;
		CFGFileOperator.normalizerResponsiveness = responsivenessSlider.Value * 32.0f;
	}
}
