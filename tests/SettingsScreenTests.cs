using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsScreenTests
{
	/// <summary>
	/// The caller owns the returned Launch and must dispose it.
	/// </summary>
	static Launch Open()
	{
		Launch l = new Launch();
		l.Start();
		l.OpenSettings();
		return l;
	}

	[Fact]
	public void TabsShowTheirControlsAndButtonsSaveOrGoBack()
	{
		using Launch l = Open();
		string original = File.ReadAllText(l["settings.cfg"]);
		Assert.Equal("graphics state=2", l.Line("graphics"));
		l.Do("click audio");
		Assert.Equal("audio state=2", l.Line("audio"));
		Assert.NotNull(l.Line("spaceCraftSlider"));
		Assert.Null(l.Line("renderQSlider"));
		l.Do("click advanced");
		Assert.Equal("advanced state=2", l.Line("advanced"));
		Assert.NotNull(l.Line("AMDMode"));
		Assert.Null(l.Line("spaceCraftSlider"));
		l.Do("click cancel");
		Assert.NotNull(l.Line("Play"));
		// Cancel must leave settings.cfg unchanged byte for byte.
		Assert.Equal(original, File.ReadAllText(l["settings.cfg"]));
		l.Do("click Settings");
		l.Do("click apply");
		Assert.StartsWith("// KSP Game Settings", File.ReadAllText(l["settings.cfg"]));
		Assert.NotNull(l.Line("SettingsUI"));
		l.Do("click accept");
		Assert.NotNull(l.Line("Play"));
	}

	[Theory]
	[InlineData("")]
	[InlineData("de-DE")]
	public void SettingsFileIsBackedUpAndSavedKeepingItsNodes(string culture)
	{
		using Launch l = new Launch();
		// Set before Start, so both reading and saving run under it.
		CultureInfo.CurrentCulture = new CultureInfo(culture);
		l.Start();
		l.OpenSettings();
		string[] original = File.ReadAllLines(l["settings.cfg"]);
		// Opening the settings backs up the file unchanged.
		Assert.Equal(original, File.ReadAllLines(l["KSPLauncher_Data/settings.cfg.bak"]));
		l.Do("slide terrainDetailSlider 1");
		l.Do("click accept");
		string[] saved = File.ReadAllLines(l["settings.cfg"]);
		// Below PITCH_DOWN, the only line expected to change is the preset, which follows the
		// terrain slider.
		string[] nodes = original.SkipWhile(line => line != "PITCH_DOWN").Select(line => line == "\tpreset = Default" ? "\tpreset = High" : line).ToArray();
		Assert.Equal(nodes, saved.SkipWhile(line => line != "PITCH_DOWN"));
		// Saved values use "KEY =value" with no space after "=" and a dot as the decimal
		// separator.
		Assert.Contains("QUALITY_PRESET =3", saved);
		Assert.Contains("PLANET_SCATTER_FACTOR =0.5", saved);
		Assert.Contains("MUSIC_VOLUME =0.5", saved);
	}

	[Fact]
	public void MissingSettingsFileIsRebuiltFromTheBackup()
	{
		using Launch l = new Launch();
		// Only the backup is left, so settings.cfg must be rebuilt from it.
		File.Move(l["settings.cfg"], l["KSPLauncher_Data/settings.cfg.bak"]);
		l.Start();
		Assert.Equal("SETTINGS_FILE_VERSION = 1.0.0", l.Setting("SETTINGS_FILE_VERSION"));
		Assert.Equal("SCREEN_RESOLUTION_WIDTH = 1280", l.Setting("SCREEN_RESOLUTION_WIDTH"));
		l.OpenSettings();
		Assert.Equal("screenResLabel text=\"1280x720\"", l.Line("screenResLabel"));
	}

	[Fact]
	public void SettingsFileOfAnotherVersionIsNotUsed()
	{
		using Launch l = new Launch();
		// No backup exists, so a 0.9.0 file is reported and left untouched.
		string other = File.ReadAllText(l["settings.cfg"]).Replace("SETTINGS_FILE_VERSION = 1.0.0", "SETTINGS_FILE_VERSION = 0.9.0");
		File.WriteAllText(l["settings.cfg"], other);
		l.Start();
		Assert.Contains("Incompatible backup file", l.Output);
		Assert.Equal(other, File.ReadAllText(l["settings.cfg"]));
	}

	[Fact]
	public void SettingsFileOfAnotherVersionIsRebuiltFromAGoodBackup()
	{
		using Launch l = new Launch();
		File.Copy(l["settings.cfg"], l["KSPLauncher_Data/settings.cfg.bak"]);
		File.WriteAllText(l["settings.cfg"], File.ReadAllText(l["settings.cfg"]).Replace("SETTINGS_FILE_VERSION = 1.0.0", "SETTINGS_FILE_VERSION = 0.9.0"));
		l.Start();
		Assert.Equal("SETTINGS_FILE_VERSION = 1.0.0", l.Setting("SETTINGS_FILE_VERSION"));
		l.OpenSettings();
		Assert.Equal("renderQLabel text=\"Good\"", l.Line("renderQLabel"));
		l.Do("click accept");
		Assert.Equal("MUSIC_VOLUME =0.5", l.Setting("MUSIC_VOLUME"));
	}

	[Fact]
	public void GraphicsControlsStartFromTheFileChangeWithinTheirRangesAndSave()
	{
		using Launch l = Open();
		Assert.Equal("terrainDetailLabel text=\"Default\"", l.Line("terrainDetailLabel"));
		Assert.Equal("scatterDensityLabel text=\"50%\"", l.Line("scatterDensityLabel"));
		Assert.Equal("renderQLabel text=\"Good\"", l.Line("renderQLabel"));
		Assert.Equal("aeroFXLabel text=\"Low\"", l.Line("aeroFXLabel"));
		Assert.Equal("antiAliasLabel text=\"2x\"", l.Line("antiAliasLabel"));
		Assert.Equal("vSyncLabel text=\"Every VBlank\"", l.Line("vSyncLabel"));
		Assert.Equal("frameLimitLabel text=\"60 FPS\"", l.Line("frameLimitLabel"));
		Assert.Equal("sm3ShaderLabel text=\"Enabled\"", l.Line("sm3ShaderLabel"));
		l.Do("click textureQPlusBut");
		Assert.Equal("textureQLabel text=\"Full Res\"", l.Line("textureQLabel"));
		l.Do("click textureQMinusBut");
		Assert.Equal("textureQLabel text=\"Half Res\"", l.Line("textureQLabel"));
		// Each control stops at its end. Half Res minus three gives Quarter, Eight, Eight. 2x plus
		// three gives 4x, 8x, 8x. 60 FPS minus three gives Default, Default, Default.
		for (int i = 0; i < 3; i++) {
			l.Do("click textureQMinusBut");
			l.Do("click antiAliasPlusBut");
			l.Do("click vSyncPlusBut");
			l.Do("click frameLimitMinusBut");
		}
		// Five steps up lead from 1280x720 to 1920x1080.
		for (int i = 0; i < 5; i++) {
			l.Do("click screenResPlusBut");
		}
		l.Do("slide renderQSlider 2");
		l.Do("slide aeroFXSlider 0");
		l.Do("click fullScreenBox");
		l.Do("slide terrainDetailSlider 0.8");
		Assert.Equal("terrainDetailLabel text=\"High\"", l.Line("terrainDetailLabel"));
		Assert.Equal("textureQLabel text=\"Eight Res\"", l.Line("textureQLabel"));
		Assert.Equal("antiAliasLabel text=\"8x\"", l.Line("antiAliasLabel"));
		Assert.Equal("vSyncLabel text=\"Every Second VBlank\"", l.Line("vSyncLabel"));
		Assert.Equal("frameLimitLabel text=\"Default\"", l.Line("frameLimitLabel"));
		Assert.Equal("screenResLabel text=\"1920x1080\"", l.Line("screenResLabel"));
		Assert.Equal("renderQLabel text=\"Fantastic\"", l.Line("renderQLabel"));
		Assert.Equal("aeroFXLabel text=\"Minimal\"", l.Line("aeroFXLabel"));
		Assert.Equal("fullScreenLabel text=\"Enabled\"", l.Line("fullScreenLabel"));
		l.Do("click apply");
		// Eight Res is saved as 3, and Default frame limit as -1.
		Assert.Equal(new[] { "TEXTURE_QUALITY =3", "ANTI_ALIASING =8", "SYNC_VBL =2", "FRAMERATE_LIMIT =-1", "SCREEN_RESOLUTION_WIDTH =1920", "QUALITY_PRESET =5", "AERO_FX_QUALITY =0", "FULLSCREEN =True" },
			new[] { "TEXTURE_QUALITY", "ANTI_ALIASING", "SYNC_VBL", "FRAMERATE_LIMIT", "SCREEN_RESOLUTION_WIDTH", "QUALITY_PRESET", "AERO_FX_QUALITY", "FULLSCREEN" }.Select(l.Setting));
		Assert.Contains("\tpreset = High", File.ReadAllLines(l["settings.cfg"]));
	}

	[Theory]
	[InlineData("20", "60 FPS")]
	[InlineData("240", "180 FPS")]
	public void FrameLimitOutsideTheListStartsAtTheNearestLimit(string limit, string label)
	{
		using Launch l = new Launch();
		// 20 lies below the listed limits and goes up to 60. 240 lies above them and goes down to
		// 180.
		File.WriteAllText(l["settings.cfg"], File.ReadAllText(l["settings.cfg"]).Replace("FRAMERATE_LIMIT = 60", "FRAMERATE_LIMIT = " + limit));
		l.Start();
		l.OpenSettings();
		Assert.Equal("frameLimitLabel text=\"" + label + "\"", l.Line("frameLimitLabel"));
	}

	[Theory]
	[InlineData("minButton", "Minimum", "Fastest", "Eight Res", "Off", "Default")]
	[InlineData("lowButton", "Low", "Simple", "Eight Res", "Off", "60 FPS")]
	[InlineData("normButton", "Normal", "Good", "Quarter Res", "2x", "120 FPS")]
	[InlineData("highButton", "High", "Beautiful", "Half Res", "4x", "140 FPS")]
	[InlineData("maxButton", "Maximum", "Fantastic", "Full Res", "8x", "180 FPS")]
	public void PresetSetsEveryGraphicsControl(string button, string preset, string render, string texture, string antiAlias, string frameLimit)
	{
		using Launch l = Open();
		// The preset list is hidden until dropper is clicked and closes again on a pick.
		Assert.Null(l.Line("profileDropDown"));
		l.Do("click dropper");
		Assert.NotNull(l.Line("profileDropDown"));
		l.Do("click " + button);
		Assert.Null(l.Line("profileDropDown"));
		Assert.Equal("currentSel text=\"" + preset + "\"", l.Line("currentSel"));
		Assert.Equal(new[] { render, texture, antiAlias, frameLimit },
			new[] { "renderQLabel", "textureQLabel", "antiAliasLabel", "frameLimitLabel" }.Select(name => GameObject.Find(name).GetComponent<SpriteText>().Text));
	}

	[Fact]
	public void AudioShowsPercentagesAndIsSavedOnlyOnceSeen()
	{
		using Launch l = Open();
		// Accepting before the audio tab has been opened keeps the file's music volume.
		l.Do("click accept");
		Assert.Equal("MUSIC_VOLUME =0.5", l.Setting("MUSIC_VOLUME"));
		l.Do("click Settings");
		l.Do("click audio");
		Assert.Equal("spaceCraftTag text=\"80%\"", l.Line("spaceCraftTag"));
		// Threshold shows one decimal, and responsiveness shows a whole number.
		Assert.Equal("thresholdTag text=\"3.0\"", l.Line("thresholdTag"));
		Assert.Equal("responsivenessTag text=\"16\"", l.Line("responsivenessTag"));
		Assert.Equal("normalizerTag text=\"Enabled\"", l.Line("normalizerTag"));
		l.Do("slide musicSlider 0.25");
		l.Do("click normalizerBox");
		Assert.Equal("musicTag text=\"25%\"", l.Line("musicTag"));
		Assert.Equal("normalizerTag text=\"Disabled\"", l.Line("normalizerTag"));
		l.Do("click accept");
		Assert.Equal("MUSIC_VOLUME =0.25", l.Setting("MUSIC_VOLUME"));
		Assert.Equal("SOUND_NORMALIZER_ENABLED =False", l.Setting("SOUND_NORMALIZER_ENABLED"));
	}

	[Fact]
	public void MistypedNumbersPrintTheCommands()
	{
		using Launch l = Open();
		l.Do("wait soon");
		l.Do("slide renderQSlider high");
		// Each of the two mistyped numbers prints the command list once, so splitting on it gives
		// 3 parts.
		Assert.Equal(3, l.Output.Split("commands: click NAME").Length);
		// The bad slide leaves render quality unchanged.
		Assert.Equal("renderQLabel text=\"Good\"", l.Line("renderQLabel"));
	}

	[Fact]
	public void AdvancedTogglesAreSavedAndUnavailableOptionsIgnoreClicks()
	{
		using Launch l = Open();
		string bak = l["KSPLauncher_Data/E5150.cfg.bak"];
		// Without AdvancedSettings, the backup opened here holds AMD_MODE = False.
		Assert.Contains("AMD_MODE = False", File.ReadAllLines(bak));
		l.Do("click advanced");
		l.Do("click AMDMode");
		l.Do("click extCharMode");
		// popUp is unavailable on Linux, the platform each test runs as.
		l.Do("click popUp");
		Assert.Equal("popUp Unchecked disabled", l.Line("popUp"));
		Assert.Equal("popUpText text=\"This option is unavailable for this platform\"", l.Line("popUpText"));
		l.Do("click accept");
		string[] saved = File.ReadAllLines(bak);
		Assert.Contains("AMD_MODE = True", saved);
		Assert.Contains("EXT_CHAR_MODE = True", saved);
		// The ignored popUp click leaves FRAMELESS_WINDOW at False.
		Assert.Contains("FRAMELESS_WINDOW = False", saved);
	}
}
