/*
 * Drives a graphics options screen: it builds a stepped list of display strings for each discrete
 * setting, loads the current values from CFGFileOperator's static fields into sliders, toggles and
 * labels, and keeps each label in step with its control while the user edits. Awake captures the
 * supported resolutions before Start builds the lists, and Start must build every list before
 * setInitialUIValues indexes into them. Every control reports through the one handler
 * graphicsChangedDel, which tells controls apart by reference. Nothing is written back until
 * commitCurrentSetting copies the controls into CFGFileOperator, and setGraphicsProfile moves all
 * controls to a named preset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class GraphicsScreen : MonoBehaviour {
	/// <summary>
	/// The UI fields come in groups per setting: a slider or toggle with its label, or a minus and
	/// plus button pair with its label.
	/// </summary>
	public UISlider terrainDetailSlider;
	public SpriteText terrainDetailLabel;
	public UIStateToggleBtn sm3ShaderBox;
	public SpriteText sm3ShaderLabel;
	public UIStateToggleBtn terrainScatterBox;
	public SpriteText terrainScatterLabel;
	public UISlider scatterDensitySlider;
	public SpriteText scatterDensityLabel;
	public UISlider renderQSlider;
	public SpriteText renderQLabel;
	public UIButton textureQMinusBut;
	public UIButton textureQPlusBut;
	public SpriteText textureQLabel;
	public UIStateToggleBtn fallBackShaderBox;
	public SpriteText fallBackShaderLabel;
	public UISlider aeroFXSlider;
	public SpriteText aeroFXLabel;
	public UIButton screenResMinusBut;
	public UIButton screenResPlusBut;
	public SpriteText screenResLabel;
	public UIStateToggleBtn fullScreenBox;
	public SpriteText fullScreenLabel;
	public UIButton antiAliasMinusBut;
	public UIButton antiAliasPlusBut;
	public SpriteText antiAliasLabel;
	public UIButton vSyncMinusBut;
	public UIButton vSyncPlusBut;
	public SpriteText vSyncLabel;
	public UIButton frameLimitMinusBut;
	public UIButton frameLimitPlusBut;
	public SpriteText frameLimitLabel;
	
	/// <summary>
	/// Filled from Screen.resolutions in Awake; its order sets the order of the resolution steps.
	/// </summary>
	public Resolution[] resolutions;
	
	/// <summary>
	/// Each DynamicUIElement pairs currentStep, an index into values, with totalSteps, the count of
	/// values; the minus and plus buttons move currentStep and the label shows values[currentStep].
	/// </summary>
	public DynamicUIElement renderQObj;
	public DynamicUIElement textureQObj;
	public DynamicUIElement aeroFXObj;
	public DynamicUIElement screenResObj;
	public DynamicUIElement antiAliasObj;
	public DynamicUIElement vSyncObj;
	public DynamicUIElement frameLimitObj;
	public DynamicUIElement terrainDetailObj;
	public DynamicUIElement scatterDensityObj;
	
	// Use this for initialization
	void Awake(){
		// Awake runs before Start, so this array is ready when Start sizes screenResObj from it.
		resolutions = Screen.resolutions;
	}
	
	void Start () {
		terrainDetailObj = new DynamicUIElement();
		// Slider positions 0, 0.5 and 1 correspond to these three names in setInitialUIValues,
		// graphicsChangedDel and commitCurrentSetting.
		terrainDetailObj.totalSteps = 3;
		terrainDetailObj.currentStep = 2;
		terrainDetailObj.values = new List<string>();
		terrainDetailObj.values.Add("Low");
		terrainDetailObj.values.Add("Default");
		terrainDetailObj.values.Add("High");
		
		scatterDensityObj = new DynamicUIElement();
		scatterDensityObj.totalSteps = 10;
		scatterDensityObj.currentStep = 9;
		scatterDensityObj.values = new List<string>();
		for (int i = 0; i < 10; i++) {
			scatterDensityObj.values.Add(Convert.ToString(i * 10));
		}
		
		renderQObj = new DynamicUIElement();
		// Six names map to slider positions 0 to 1 through a factor of 5: position 0.6 gives 3,
		// "Good".
		renderQObj.totalSteps = 6;
		renderQObj.currentStep = 5;
		renderQObj.values = new List<string>();
		renderQObj.values.Add("Fastest");
		renderQObj.values.Add("Fast");
		renderQObj.values.Add("Simple");
		renderQObj.values.Add("Good");
		renderQObj.values.Add("Beautiful");
		renderQObj.values.Add("Fantastic");
		
		textureQObj = new DynamicUIElement();
		// currentStep is set later from CFGFileOperator.textureQ. Index 0 is the highest texture
		// resolution, so a larger step means lower quality.
		textureQObj.totalSteps = 4;
		textureQObj.values = new List<string>();
		textureQObj.values.Add("Full Res");
		textureQObj.values.Add("Half Res");
		textureQObj.values.Add("Quarter Res");
		textureQObj.values.Add("Eight Res");
		
		aeroFXObj = new DynamicUIElement();
		// Four names map to slider positions through a factor of 3: position 0.66 gives
		// round(1.98) = 2, "Low".
		aeroFXObj.totalSteps = 4;
		aeroFXObj.currentStep = 3;
		aeroFXObj.values = new List<string>();
		aeroFXObj.values.Add("Minimal");
		aeroFXObj.values.Add("Very Low");
		aeroFXObj.values.Add("Low");
		aeroFXObj.values.Add("Normal");
		
		screenResObj = new DynamicUIElement();
		// One step per supported resolution, labelled "widthxheight", for example "1280x720"; the
		// last entry is the starting step until setInitialUIValues finds the configured one.
		screenResObj.totalSteps = resolutions.Length;
		screenResObj.currentStep = screenResObj.totalSteps - 1;
		screenResObj.values = new List<string>();
		foreach(Resolution res in resolutions) {
			screenResObj.values.Add(res.width.ToString() + "x" + res.height.ToString());
		}
		
		antiAliasObj = new DynamicUIElement();
		// The step index times 2 gives the stored sample count, with 6 replaced by 8 and 0 by 1 in
		// commitCurrentSetting.
		antiAliasObj.totalSteps = 4;
		antiAliasObj.currentStep = 3;
		antiAliasObj.values = new List<string>();
		antiAliasObj.values.Add("Off");
		antiAliasObj.values.Add("2x");
		antiAliasObj.values.Add("4x");
		antiAliasObj.values.Add("8x");
		
		vSyncObj = new DynamicUIElement();
		// The step index equals the stored vsync value, 0 to 2.
		vSyncObj.totalSteps = 3;
		vSyncObj.currentStep = 2;
		vSyncObj.values = new List<string>();
		vSyncObj.values.Add("Don't Sync");
		vSyncObj.values.Add("Every VBlank");
		vSyncObj.values.Add("Every Second VBlank");
		
		frameLimitObj = new DynamicUIElement();
		// Index 0 is "Default" (stored as -1) and indexes 1 to 7 are 60 to 180 FPS, from i = 3 to
		// 9 times 20; the stored limit is (step + 2) * 20, so step 3 is 100 FPS.
		frameLimitObj.totalSteps = 8;
		frameLimitObj.currentStep = frameLimitObj.totalSteps - 1;
		frameLimitObj.values = new List<string>();
		frameLimitObj.values.Add("Default");
		for (int i = 3; i < 10; i++) {
			frameLimitObj.values.Add(Convert.ToString(i * 20) + " FPS");
		}
		// Terrain Detail Events
		terrainDetailSlider.AddValueChangedDelegate(graphicsChangedDel);
		
		// SM3 Shder Events
		sm3ShaderBox.SetValueChangedDelegate(graphicsChangedDel);
		
		// Terrain Scatter Events
		terrainScatterBox.SetValueChangedDelegate(graphicsChangedDel);
		
		// Scatter Density Events
		scatterDensitySlider.SetValueChangedDelegate(graphicsChangedDel);
		
		// Render Quality Events
		renderQSlider.SetValueChangedDelegate(graphicsChangedDel);
		
		// Texture Quality Events
		textureQMinusBut.SetValueChangedDelegate(graphicsChangedDel);
		// Both buttons feed the same handler, which branches on which one was pressed.
		textureQPlusBut.SetValueChangedDelegate(graphicsChangedDel);
		
		// File Fallback Shader Events
		fallBackShaderBox.SetValueChangedDelegate(graphicsChangedDel);
		
		// Aero FX Events
		aeroFXSlider.SetValueChangedDelegate(graphicsChangedDel);
		
		// Screen Resolution Events
		screenResMinusBut.SetValueChangedDelegate(graphicsChangedDel);
		screenResPlusBut.SetValueChangedDelegate(graphicsChangedDel);
		
		// Full Screen Events
		fullScreenBox.SetValueChangedDelegate(graphicsChangedDel);
		
		// Anti Aliasing Events
		antiAliasMinusBut.SetValueChangedDelegate(graphicsChangedDel);
		antiAliasPlusBut.SetValueChangedDelegate(graphicsChangedDel);
		
		// VSync Events
		vSyncMinusBut.SetValueChangedDelegate(graphicsChangedDel);
		vSyncPlusBut.SetValueChangedDelegate(graphicsChangedDel);
		
		// Frame Limit Events
		frameLimitMinusBut.SetValueChangedDelegate(graphicsChangedDel);
		frameLimitPlusBut.SetValueChangedDelegate(graphicsChangedDel);
		
		// Set Initial UI Values
		setInitialUIValues();
	}
	
	/// <summary>
	/// Reads each setting from CFGFileOperator and puts it on its control: sliders get the value as
	/// both defaultValue and Value, toggles get "Checked" or "Unchecked" with a matching label, and
	/// stepped settings get currentStep and label. Only antialias and the frame limit are clamped
	/// to their list's range; the others index the lists directly.
	/// </summary>
	void setInitialUIValues() {
		// Terrain Detail
		switch (CFGFileOperator.terrainDetail) {
			// The stored strings carry a leading space, so they must match " Low", " Default" or "
			// High" exactly; anything else puts the slider at 0.
			case " Default" :
				terrainDetailSlider.defaultValue = 0.5f;
				terrainDetailSlider.Value = 0.5f;
				break;
			case " Low" :
				terrainDetailSlider.defaultValue = 0.0f;
				terrainDetailSlider.Value = 0.0f;
				break;
			case " High" :
				terrainDetailSlider.defaultValue = 1f;
				terrainDetailSlider.Value = 1f;
				break;
			default :
				terrainDetailSlider.defaultValue = 0f;
				terrainDetailSlider.Value = 0f;
				break;
		}
	
		// SM3 Shader
		if (CFGFileOperator.sm3Terrain) {
			// graphicsChangedDel and commitCurrentSetting compare StateName against the same
			// "Checked" string set here.
			sm3ShaderBox.SetToggleState("Checked");
			sm3ShaderLabel.Text = "Enabled";
		} else {
			sm3ShaderBox.SetToggleState("Unchecked");
			sm3ShaderLabel.Text = "Disabled";
		}

		// Terrain Scatter
		if (CFGFileOperator.terrainScatters) {
			terrainScatterBox.SetToggleState("Checked");
			terrainScatterLabel.Text = "Enabled";
		} else {
			terrainScatterBox.SetToggleState("Unchecked");
			terrainScatterLabel.Text = "Disabled";
		}
		
		// Fallback Part Shader
		if (CFGFileOperator.fallbackPartShader) {
			fallBackShaderBox.SetToggleState("Checked");
			fallBackShaderLabel.Text = "Enabled";
		} else {
			fallBackShaderBox.SetToggleState("Unchecked");
			fallBackShaderLabel.Text = "Disabled";
		}
		
		// Fullscreen
		if (CFGFileOperator.fullScreen) {
			fullScreenBox.SetToggleState("Checked");
			fullScreenLabel.Text = "Enabled";
		} else {
			fullScreenBox.SetToggleState("Unchecked");
			fullScreenLabel.Text = "Disabled";
		}
		
		// Scatter Density
		scatterDensitySlider.defaultValue = CFGFileOperator.scatterDensity;
		scatterDensitySlider.Value = CFGFileOperator.scatterDensity;
		// Rounding to one decimal before "0%" formatting shows whole tens: 0.47 becomes 0.5 and
		// displays "50%".
		scatterDensityLabel.Text = Math.Round(scatterDensitySlider.Value, 1).ToString("0%");

		// Render Quality
		renderQSlider.defaultValue = CFGFileOperator.renderQ / 5;
		renderQSlider.Value = CFGFileOperator.renderQ / 5;
		renderQLabel.Text = renderQObj.values[(int) CFGFileOperator.renderQ];
		

		// Aero FX
		aeroFXSlider.defaultValue = CFGFileOperator.aeroFXQ / 3;
		aeroFXSlider.Value = CFGFileOperator.aeroFXQ / 3;
		aeroFXLabel.Text = aeroFXObj.values[(int) CFGFileOperator.aeroFXQ];
		
		
		// Texture Quality
		textureQLabel.Text = textureQObj.values[(int) CFGFileOperator.textureQ];
		textureQObj.currentStep = (int) CFGFileOperator.textureQ;
		
		// Screen Resolution
		if (screenResObj.values.Contains(CFGFileOperator.resolution)) {
			screenResLabel.Text = CFGFileOperator.resolution;
			screenResObj.currentStep = screenResObj.values.IndexOf(screenResLabel.Text);
		}
		
		// Anti Aliasing
		antiAliasObj.currentStep = (int) Math.Floor(CFGFileOperator.antialias / 2);
		if (antiAliasObj.currentStep > 3) {
			antiAliasObj.currentStep = 3;
		}
		antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
		
		// VSync
		vSyncObj.currentStep = (int) CFGFileOperator.vsync;
		vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
			
		// Frame Limit
		if (CFGFileOperator.fpsLimit > 0) {
			// A positive limit maps to step fpsLimit / 20 - 2, clamped to 1 through 7: 60 gives 1
			// "60 FPS", 120 gives 4 "120 FPS", 30 gives -0.5, truncated to 0 and raised to 1.
			frameLimitObj.currentStep = Math.Min(Math.Max((int) (CFGFileOperator.fpsLimit * 0.05 - 2), 1), frameLimitObj.totalSteps - 1);
		} else {
			// Zero or a negative limit is shown as "Default".
			frameLimitObj.currentStep = 0;
		}
		frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
	}
	
	/// <summary>
	/// Handles every control's change callback, identified by reference, by refreshing only that
	/// control's label; it never writes to CFGFileOperator. Stepped buttons move currentStep by one
	/// and do nothing at either end of their list.
	/// </summary>
	void graphicsChangedDel(IUIObject obj) {
		if (obj == terrainDetailSlider) {
			// Bands: below 0.5 Low, 0.5 up to 0.66 Default, above 0.66 High, the same bands
			// commitCurrentSetting stores.
			if (terrainDetailSlider.Value >= 0 && terrainDetailSlider.Value < 0.5f) {
				terrainDetailLabel.Text = "Low";
			} 
			if (terrainDetailSlider.Value >= 0.5f && terrainDetailSlider.Value < 0.66)
			{
				terrainDetailLabel.Text = "Default";
			}
			if (terrainDetailSlider.Value > 0.66 && terrainDetailSlider.Value <= 1) {
				terrainDetailLabel.Text = "High";
			}
		} else if (obj == sm3ShaderBox) {
			if (sm3ShaderBox.StateName == "Checked") {
				sm3ShaderLabel.Text = "Enabled";
			} else {
				sm3ShaderLabel.Text = "Disabled";
			}
		} else if (obj == terrainScatterBox) {
			if (terrainScatterBox.StateName == "Checked") {
				terrainScatterLabel.Text = "Enabled";
			} else {
				terrainScatterLabel.Text = "Disabled";
			}	
		} else if (obj == fullScreenBox) {
			if (fullScreenBox.StateName == "Checked") {
				fullScreenLabel.Text = "Enabled";
			} else {
				fullScreenLabel.Text = "Disabled";
			}
		} else if (obj == fallBackShaderBox) {
			if (fallBackShaderBox.StateName == "Checked") {
				fallBackShaderLabel.Text = "Enabled";
			} else {
				fallBackShaderLabel.Text = "Disabled";
			}
		} else if (obj == textureQPlusBut) {
			if (textureQObj.currentStep != 0) {
				textureQObj.currentStep--;
				textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
			}
		} else if (obj == textureQMinusBut) {
			if (textureQObj.currentStep != textureQObj.totalSteps - 1) {
				textureQObj.currentStep++;
				textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
			}
		} else if (obj == screenResMinusBut) {	
			// Resolution steps follow the order of Screen.resolutions.
			if (screenResObj.currentStep != 0) {
				screenResObj.currentStep--;
				screenResLabel.Text = screenResObj.values[screenResObj.currentStep];
			}
		} else if (obj == screenResPlusBut) {
			if (screenResObj.currentStep < screenResObj.totalSteps - 1) {
				screenResObj.currentStep++;
				Debug.Log("Step: " + screenResObj.currentStep.ToString());
				screenResLabel.Text = screenResObj.values[screenResObj.currentStep];
			}
		} else if (obj == antiAliasMinusBut) {
			if (antiAliasObj.currentStep > 0) {
				antiAliasObj.currentStep--;
				Debug.Log("Step: " + screenResObj.currentStep.ToString());
				antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
			}
		} else if (obj == antiAliasPlusBut) {
			if (antiAliasObj.currentStep < antiAliasObj.totalSteps - 1) {
				antiAliasObj.currentStep++;
				antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
			}
		} else if (obj == vSyncMinusBut) {
			if (vSyncObj.currentStep != 0) {
				vSyncObj.currentStep--;
				vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
			}
		} else if (obj == vSyncPlusBut) {
			if (vSyncObj.currentStep != vSyncObj.totalSteps - 1) {
				vSyncObj.currentStep++;
				vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
			}
		} else if (obj == frameLimitMinusBut) {
			if (frameLimitObj.currentStep != 0) {
				frameLimitObj.currentStep--;
				frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
			}
		} else if (obj == frameLimitPlusBut) {
			if (frameLimitObj.currentStep != frameLimitObj.totalSteps - 1) {
				frameLimitObj.currentStep++;
				frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
			}
		} else if (obj == scatterDensitySlider) {
			// Same rounding as setInitialUIValues, so 0.83 shows "80%".
			scatterDensityLabel.Text = Math.Round(scatterDensitySlider.Value, 1).ToString("0%");
        } else if (obj == renderQSlider) {
			// The 0 to 1 slider scaled to 0 to 5 and rounded picks the name: 0.45 gives 2.25,
			// rounded to 2, "Simple".
			int renderQRounded = (int) Math.Round(renderQSlider.Value * 5);
			renderQLabel.Text = renderQObj.values[renderQRounded];
		} else if (obj == aeroFXSlider) {
			// Scaled to 0 to 3 and rounded: 0.33 gives 0.99, rounded to 1, "Very Low".
			int aeroFXRounded = (int) Math.Round(aeroFXSlider.Value * 3);
			aeroFXLabel.Text = aeroFXObj.values[aeroFXRounded];
		}
	}
	
	/// <summary>
	/// Copies every control's current state into CFGFileOperator's fields, converting each back to
	/// its stored form; graphicsChangedDel only updates labels, so this is the one place edits
	/// reach CFGFileOperator.
	/// </summary>
	public void commitCurrentSetting() {
		
		// Terrain Detail
        if (terrainDetailSlider.Value >= 0f && terrainDetailSlider.Value < 0.5f)
            CFGFileOperator.terrainDetail = " Low";
        else if (terrainDetailSlider.Value >= 0.5f && terrainDetailSlider.Value < 0.66f)
            CFGFileOperator.terrainDetail = " Default";
		else
			CFGFileOperator.terrainDetail = " High";
		
		// SM3 Shader
		if (sm3ShaderBox.StateName == "Checked") {
			CFGFileOperator.sm3Terrain = true;
		} else {
			CFGFileOperator.sm3Terrain = false;
		}
		
		// Terrain Scatters
		if (terrainScatterBox.StateName == "Checked") {
			CFGFileOperator.terrainScatters = true;
		} else {
			CFGFileOperator.terrainScatters = false;
		}
		
		// Fullscreen
		if (fullScreenBox.StateName == "Checked") {
			CFGFileOperator.fullScreen = true;
		} else {
			CFGFileOperator.fullScreen = false;
		}
		
		// Fallback Part Shader
		if (fallBackShaderBox.StateName == "Checked") {
			CFGFileOperator.fallbackPartShader = true;
		} else {
			CFGFileOperator.fallbackPartShader = false;
		}
		
		// Scatter Density
		CFGFileOperator.scatterDensity = scatterDensitySlider.Value;
		
		// Render Quality
		CFGFileOperator.renderQ = renderQSlider.Value * 5;
		
		// Aero FX
		CFGFileOperator.aeroFXQ = aeroFXSlider.Value * 3;
		
		// Texture Quality
		CFGFileOperator.textureQ = textureQObj.currentStep;
		
		// Screen Size
		CFGFileOperator.resolution = screenResObj.values[screenResObj.currentStep];
		
		// VSync
		CFGFileOperator.vsync = vSyncObj.currentStep;
		
		// Antialias
		CFGFileOperator.antialias = antiAliasObj.currentStep * 2;
		// Steps 0 to 3 give 0, 2, 4 and 6; these cases turn 6 into 8 and 0 into 1, so the stored
		// counts are 1, 2, 4 and 8, which setInitialUIValues maps back to the same steps.
		if (CFGFileOperator.antialias == 6) {
			CFGFileOperator.antialias = 8;
		} else if (CFGFileOperator.antialias == 0) {
			CFGFileOperator.antialias = 1;
		}
		
		// Frame Limit
		if (frameLimitObj.currentStep == 0) {
			// -1 stands for "Default"; setInitialUIValues reads any value that isn't positive back
			// as step 0.
			CFGFileOperator.fpsLimit = -1;
		} else {
			// Inverse of the mapping in setInitialUIValues: step 4 gives 120, which reads back as
			// step 4.
			CFGFileOperator.fpsLimit = (frameLimitObj.currentStep + 2) * 20;
		}
	}
	
	/// <summary>
	/// Moves all controls to one of five presets, MINIMUM, LOW, NORMAL, HIGH or MAXIMUM; any other
	/// string changes nothing. It sets slider values and toggle states and, for stepped settings,
	/// both currentStep and label; nothing is stored until commitCurrentSetting runs.
	/// </summary>
	public void setGraphicsProfile(string profile) {
		switch (profile) {
			case "MINIMUM" :
				terrainDetailSlider.Value = 0f;
				sm3ShaderBox.SetToggleState("Unchecked");
				terrainScatterBox.SetToggleState("Unchecked");
				scatterDensitySlider.Value = 0f;
				renderQSlider.Value = 0f;
				// Indexing from the list's length picks the last entry, "Eight Res", the lowest
				// texture quality.
				textureQObj.currentStep = textureQObj.values.Count - 1;
				textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
				fallBackShaderBox.SetToggleState("Checked");
				aeroFXSlider.Value = 0f;
				antiAliasObj.currentStep = 0;
				antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
				vSyncObj.currentStep = 0;
				vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
				frameLimitObj.currentStep = 0;
				frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
				break;
			case "LOW" :
				terrainDetailSlider.Value = 0f;
				sm3ShaderBox.SetToggleState("Unchecked");
				terrainScatterBox.SetToggleState("Unchecked");
				scatterDensitySlider.Value = 0f;
				// 2/5 times 5 is 2, "Simple".
				renderQSlider.Value = 2f/5f;
				textureQObj.currentStep = textureQObj.values.Count - 1;
				textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
				fallBackShaderBox.SetToggleState("Checked");
				// 0.33 times 3 rounds to 1, "Very Low".
				aeroFXSlider.Value = 0.33f;
				antiAliasObj.currentStep = 0;
				antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
				vSyncObj.currentStep = 0;
				vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
				// Step 1 is "60 FPS".
				frameLimitObj.currentStep = 1;
				frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
				break;
			case "NORMAL" :
				// 0.6 falls in the Default band of 0.5 up to 0.66.
				terrainDetailSlider.Value = 3f/5f;
				sm3ShaderBox.SetToggleState("Checked");
				terrainScatterBox.SetToggleState("Unchecked");
				scatterDensitySlider.Value = 0f;
				renderQSlider.Value = 3f/5f;
				// Count - 2 is index 2, "Quarter Res".
				textureQObj.currentStep = textureQObj.values.Count - 2;
				textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
				fallBackShaderBox.SetToggleState("Unchecked");
				aeroFXSlider.Value = 0.66f;
				antiAliasObj.currentStep = 1;
				antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
				// The last vSync step is "Every Second VBlank".
				vSyncObj.currentStep = vSyncObj.values.Count - 1;
				vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
				// 8 / 2 is integer division done before the floor, giving step 4, "120 FPS".
				frameLimitObj.currentStep = (int) Math.Floor((double) (frameLimitObj.totalSteps / 2));
				frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
				break;
			case "HIGH" :
				terrainDetailSlider.Value = 1f;
				sm3ShaderBox.SetToggleState("Checked");
				terrainScatterBox.SetToggleState("Checked");
				scatterDensitySlider.Value = 0.5f;
				renderQSlider.Value = 4f/5f;
				// Count - 3 is index 1, "Half Res".
				textureQObj.currentStep = textureQObj.values.Count - 3;
				textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
				fallBackShaderBox.SetToggleState("Unchecked");
				aeroFXSlider.Value = 1f;
				antiAliasObj.currentStep = 2;
				antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
				vSyncObj.currentStep = vSyncObj.values.Count - 1;
				vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
				// 2 * 8 / 3 is integer division, 16 / 3 = 5, so the step is "140 FPS".
				frameLimitObj.currentStep = (int) Math.Floor((double) (2 * frameLimitObj.totalSteps / 3));
				frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
				break;
			case "MAXIMUM" :
				terrainDetailSlider.Value = 1f;
				sm3ShaderBox.SetToggleState("Checked");
				terrainScatterBox.SetToggleState("Checked");
				scatterDensitySlider.Value = 1f;
				renderQSlider.Value = 1f;
				textureQObj.currentStep = 0;
				textureQLabel.Text = textureQObj.values[textureQObj.currentStep];
				fallBackShaderBox.SetToggleState("Unchecked");
				aeroFXSlider.Value = 1f;
				// The last antialias step is "8x".
				antiAliasObj.currentStep = antiAliasObj.values.Count - 1;
				antiAliasLabel.Text = antiAliasObj.values[antiAliasObj.currentStep];
				// Count - 2 is index 1, "Every VBlank".
				vSyncObj.currentStep = vSyncObj.values.Count - 2;
				vSyncLabel.Text = vSyncObj.values[vSyncObj.currentStep];
				// The last frame limit step is "180 FPS".
				frameLimitObj.currentStep = frameLimitObj.values.Count - 1;
				frameLimitLabel.Text = frameLimitObj.values[frameLimitObj.currentStep];
				break;
		}
	}
}
