using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class MainScreenTests
{
	[Fact]
	public void PlayStartsTheGameWithTheAdvancedFlagsAndCloses()
	{
		using Launch l = new Launch();
		l.AdvancedSettings(false, true);
		l.Start();
		Assert.True(l.Until(() => l.Line("Play") == "Play texture=playOn"));
		l.Do("click Play");
		Assert.True(l.Until(() => Engine.quit));
		// The LC_ALL=C part comes from the environment Play sets for the game; Dispose clears it
		// again.
		Assert.Equal("-popupwindow -nolog -force-gfx-st (LC_ALL=C)", l.GameArguments());
	}

	[Fact]
	public void PlayStaysOffWithoutTheGame()
	{
		using Launch l = new Launch();
		// With both players gone, Play stays off. The patcher fetch is awaited first, so the
		// button has settled before the click.
		File.Delete(l["KSP.x86_64"]);
		File.Delete(l["KSP.x86"]);
		l.Start();
		Assert.True(l.Printed("Downloaded fresh patcher!"));
		l.Do("click Play");
		Assert.Equal("Play texture=playOff", l.Line("Play"));
		Assert.DoesNotContain("Arguments:", l.Output);
		Assert.False(Engine.quit);
	}

	[Fact]
	public void SavedDontShowLauncherStartsTheGameAtOnce()
	{
		using Launch l = new Launch();
		l.AdvancedSettings(true, false);
		l.Start();
		// DONT_SHOW_LAUNCHER starts the game and quits without any click.
		Assert.True(l.Until(() => Engine.quit));
		Assert.NotNull(l.GameArguments());
		Assert.Contains("value=DISABLED", l.Output);
	}

	[Fact]
	public void SettingsButtonOpensTheSettingsScreen()
	{
		using Launch l = new Launch();
		l.Start();
		l.OpenSettings();
		Assert.NotNull(l.Line("SettingsUI"));
		Assert.Null(l.Line("Play"));
	}

	[Fact]
	public void ExitWaitsForTheStatsServerThenCloses()
	{
		using Launch l = new Launch();
		l.Start();
		// Clicked without running frames, so the launcher must not quit inside the click itself
		// but only after the stats request.
		Engine.Click(GameObject.Find("Exit"));
		Assert.False(Engine.quit);
		Assert.True(l.Until(() => Engine.quit));
		Assert.Contains("platform=Linux value=ENABLED", l.Output);
	}

	[Fact]
	public void BackgroundImageIsFetchedAndShown()
	{
		using Launch l = new Launch();
		l.Start();
		Assert.True(l.Until(() => l.Line("Background") == "Background texture=background.jpg"));
	}

	[Fact]
	public void ServerUnreachable_ErrorsArePrintedAndTheLauncherGoesOn()
	{
		using Launch l = new Launch();
		// Nothing is expected to listen on loopback port 1, so every request fails.
		l.Start("http://127.0.0.1:1");
		Assert.True(l.Printed("Error connecting to KSP home"));
		Assert.Contains("News.Awake: HttpRequestException", l.Output);
		// No texture on the line means no image was loaded.
		Assert.Equal("Background", l.Line("Background"));
		l.Do("click Settings");
		Assert.NotNull(l.Line("SettingsUI"));
	}

	[Fact]
	public void BannerIsShownAndOpensTheSite()
	{
		using Launch l = new Launch();
		l.Start();
		Assert.True(l.Until(() => l.Line("Banner") == "Banner texture=banner.png"));
		l.Do("click Banner");
		Assert.Contains("OpenURL https://launcher.example/flyer.php", l.Output);
	}

	[Fact]
	public void Demo_BannerOpensTheStoreAndUpdateNeverLights()
	{
		using Launch l = new Launch();
		// Branch NewDemo marks a demo build. Update must stay off even though 642 is older than
		// the server's 705.
		File.WriteAllText(l["buildID.txt"], "build id = 00642\n2026-11-20_10-00-00\nBranch: NewDemo\n");
		l.Start();
		Assert.True(l.Printed("Downloaded fresh patcher!"));
		l.Do("click Banner");
		Assert.Contains("OpenURL https://launcher.example/store/index.php?p=22", l.Output);
		Assert.Equal("Update", l.Line("Update"));
	}

	[Fact]
	public void UpdateLightsWhenANewerBuildIsOut()
	{
		using Launch l = new Launch();
		l.Start();
		Assert.True(l.Until(() => l.Line("Update") == "Update texture=updateOn"));
		Assert.Contains("Last BuildID: 705", l.Output);
		Assert.Contains("Downloaded fresh patcher!", l.Output);
		Assert.True(File.Exists(l["Patcher.zip"]));
		Assert.Null(l.Line("Check"));
	}

	[Fact]
	public void FailedPatcherFetch_UpdateStaysOff()
	{
		using Launch l = new Launch();
		// The local version file supplies 705 without the server, so only the patcher fetch fails.
		File.WriteAllText(l["KSP_LATEST_VERSION.vrs"], "BUILD = 705\n");
		l.Start("http://127.0.0.1:1");
		Assert.True(l.Printed("System.Net.WebException"));
		// Gives the launcher time to light Update wrongly before the check.
		l.Do("wait 0.2");
		Assert.Equal("Update", l.Line("Update"));
	}

	[Fact]
	public void CurrentPatcher_UpdateLightsWithoutAFetch()
	{
		using Launch l = new Launch();
		// A local Patcher identical to the server's needs no download, so no Patcher.zip appears.
		File.Copy(Path.Combine(Launch.Root, "stubs/LauncherServer/data/patcher/linux/Patcher"), l["Patcher"]);
		l.Start();
		Assert.True(l.Until(() => l.Line("Update") == "Update texture=updateOn"));
		Assert.Contains("ALLOW UPDATE? True", l.Output);
		Assert.False(File.Exists(l["Patcher.zip"]));
	}

	[Fact]
	public void LocalVersionFileIsReadInsteadOfTheServer()
	{
		using Launch l = new Launch();
		// A local build of 642 is no newer than the installed one: the patcher is still fetched,
		// but Update stays off.
		File.WriteAllText(l["KSP_LATEST_VERSION.vrs"], "BUILD = 642\n");
		l.Start();
		Assert.True(l.Printed("Last BuildID: 642"));
		Assert.True(l.Printed("Downloaded fresh patcher!"));
		l.Do("wait 0.2");
		Assert.Equal("Update", l.Line("Update"));
	}

	[Fact]
	public void UpdateStaysOffWhenTheServersBuildIsInstalled()
	{
		using Launch l = new Launch();
		// The installed build equals the server's 705. A differing Patcher is still replaced, yet
		// there is nothing to update.
		File.WriteAllText(l["buildID.txt"], "build id = 00705\n2026-12-01_10-00-00\nBranch: master\n");
		File.WriteAllText(l["Patcher"], "an older patcher");
		l.Start();
		Assert.True(l.Printed("Last BuildID: 705"));
		Assert.True(l.Printed("Downloaded fresh patcher!"));
		l.Do("wait 0.2");
		Assert.Equal("Update", l.Line("Update"));
	}

	[Fact]
	public void SteamInstallSkipsTheUpdateCheck()
	{
		using Launch l = new Launch();
		// A manifest two folders up marks a Steam install.
		File.WriteAllText(l["../../appmanifest_220200.acf"], "\"AppState\" { \"appid\" \"220200\" }\n");
		l.Start();
		Assert.Equal("Play texture=playOn", l.Line("Play"));
		l.Do("wait 0.5");
		Assert.DoesNotContain("patcher", l.Output.ToLowerInvariant());
		Assert.False(File.Exists(l["Patcher.zip"]));
	}

	[Fact]
	public void UpdateRunsThePatcherThenTurnsPlayAndSettingsBackOn()
	{
		using Launch l = new Launch();
		l.Start();
		Assert.True(l.Until(() => l.Line("Update") == "Update texture=updateOn"));
		Directory.SetCurrentDirectory(Launch.Root);
		l.Do("click Update");
		Assert.Equal("Play texture=playOff", l.Line("Play"));
		Assert.Equal("Settings texture=offTex", l.Line("Settings"));
		// Settings clicks are ignored while the patcher runs.
		l.Do("click Settings");
		Assert.Null(l.Line("SettingsUI"));
		Assert.True(l.Printed("Patcher exited!"));
		Assert.DoesNotContain("Could not StartPatcher", l.Output);
		// After patching, the local Patcher equals the server's copy.
		Assert.Equal(File.ReadAllText(Path.Combine(Launch.Root, "stubs/LauncherServer/data/patcher/linux/Patcher")), File.ReadAllText(l["Patcher"]));
		Assert.True(l.Until(() => l.Line("Play") == "Play texture=playOn" && l.Line("Settings") == "Settings texture=onTex"));
		// The logged path keeps "KSPLauncher_Data/.." as is, without normalising it.
		Assert.True(l.Printed("[Updater] Our own copy of " + l.Folder + "/KSPLauncher_Data/../Patcher has MD5 of c1e6"));
	}

	[Fact]
	public void CommunityLogoTintsOnHoverAndOpensItsSite()
	{
		using Launch l = new Launch();
		l.Start();
		l.Do("hover FACEBOOK");
		Assert.Equal("FACEBOOK colour=0.019,0.298,0.847", l.Line("FACEBOOK"));
		l.Do("hover TWITTER");
		// Hovering another logo clears the tint from the first.
		Assert.Equal("FACEBOOK", l.Line("FACEBOOK"));
		l.Do("click FACEBOOK");
		Assert.True(l.Printed("value=FACEBOOK"));
		Assert.Contains("OpenURL https://www.facebook.com/pages/Example-Game/000000000000000", l.Output);
	}

	[Fact]
	public void NewsFillsThePostsAndOpensThem()
	{
		using Launch l = new Launch();
		l.Start();
		Assert.Equal("Date text=\"Dec 10, 2026 -\"", l.Line("Date"));
		Assert.Equal("Title text=\"Update 0.90 is out\"", l.Line("Title"));
		Assert.Equal("Body text=\"The new update brings building upgrades, a new career mode and many...\"", l.Line("Body"));
		l.Do("click NewsPost2");
		Assert.Contains("OpenURL https://launcher.example/news/2", l.Output);
	}

	[Fact]
	public void NewsCleansDatesAndBodies()
	{
		// cleanDate and cleanBody need no scene, so News is built directly without a Launch.
		News news = new News();
		Assert.Equal("Dec 01, 2026", news.cleanDate("Mon, 01 Dec 2026 12:30:00"));
		// Tags are stripped, &#8217; becomes an apostrophe, and the text is cut with "..." added.
		Assert.Equal("It's here...", news.cleanBody("\n<p>It&#8217;s</p>\n<p>here now</p>"));
		// An 80-character body keeps its first 70 characters plus "...".
		Assert.Equal(new string('a', 70) + "...", news.cleanBody(new string('a', 80)));
		// A body that is empty after stripping gets no "...".
		Assert.Equal("", news.cleanBody("<p></p>"));
	}

	[Fact]
	public void WindowIsBorderless960x600AndCentred()
	{
		using Launch l = new Launch();
		// Runs the example build as its own process, so its window calls are printed to stdout.
		// "close" on stdin ends it.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(System.AppContext.BaseDirectory, "example.dll") + "\" \"" + l.Folder + "\"");
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.Environment["LAUNCHER_SERVER"] = Launch.Server;
		Process example = Process.Start(start);
		example.StandardInput.WriteLine("close");
		example.StandardInput.Close();
		string text = example.StandardOutput.ReadToEnd();
		example.WaitForExit();
		Assert.Contains("user32: SetWindowLong(-16, 0x80000)", text);
		// Centred on a 1920x1080 screen: (1920-960)/2 = 480 and (1080-600)/2 = 240.
		Assert.Contains("user32: SetWindowPos(x=480, y=240, 960x600)", text);
	}
}
