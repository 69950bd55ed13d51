/*
 * Drives the stubbed engine from the console. Main points the scenes at the install folder and at
 * LAUNCHER_SERVER when it is set, then runs 0.2 s of frames. After that it handles one typed
 * command per line until input ends, a line reads "close" or the launcher quits on its own. Each
 * command is echoed and handled by Command, which then runs another 0.2 s of frames so whatever
 * the command set off gets frames to happen. Show walks the objects from each root down and prints
 * the active ones with their look, text and control state.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

// Does Unity's part for the launcher: loads the scenes, runs frames and takes typed commands.
public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length != 1) {
			Console.WriteLine("usage: example <install folder>");
			return 1;
		}
		// An unset variable gives null, which makes Scenes use its built-in site.
		Scenes.Start(args[0], Environment.GetEnvironmentVariable("LAUNCHER_SERVER"));
		Frames(0.2);
		string line;
		// Engine.quit is tested first, so a quit during the last frames stops the loop before
		// ReadLine blocks for more input.
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "close") {
			Console.WriteLine("> " + line);
			Command(line);
		}
		// OnApplicationQuit handlers may cancel the quit, in which case the full five seconds of
		// frames run and Main still returns 0.
		if (!Engine.quit) {
			Application.Quit();
			Frames(5);
		}
		return 0;
	}

	public static void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		// Null when there is no second word, or when no object of that name is active in the
		// hierarchy, since Find skips inactive ones.
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		// Returns early, skipping the trailing 0.2 s, so "wait 1.5" runs exactly 1.5 s of frames;
		// the invariant culture makes "1.5" parse on any locale.
		if (verb == "wait" && words.Length == 2 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds)) {
			Frames(seconds);
			return;
		} else if (verb == "show") {
			Console.Write(Show());
		} else if ((verb == "click" || verb == "hover" || verb == "slide") && words.Length > 1 && target == null) {
			bool exists = Engine.all.Any(go => go.name == words[1]);
			Console.WriteLine(words[1] + (exists ? " is not active: nothing happens" : " is not on screen"));
		} else if (verb == "click" && words.Length == 2) {
			Engine.Click(target);
		} else if (verb == "hover" && words.Length == 2) {
			Engine.Hover(target);
		} else if (verb == "slide" && words.Length == 3 && target.GetComponent<UISlider>() != null
			&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) {
			target.GetComponent<UISlider>().Value = value;
		} else {
			Console.WriteLine("commands: click NAME, hover NAME, slide NAME VALUE, wait SECONDS, show, close");
		}
		Frames(0.2);
	}

	// Runs frames for that long, or until the launcher quits.
	public static void Frames(double seconds)
	{
		// The do-while runs at least one frame, even for "wait 0" or a negative time, and sleeps 5
		// ms between frames.
		Stopwatch clock = Stopwatch.StartNew();
		do {
			Engine.Frame();
			Thread.Sleep(5);
		} while (!Engine.quit && clock.Elapsed.TotalSeconds < seconds);
	}

	// One line per active object: name, texture, colour, text and control state; then the cursor.
	public static string Show()
	{
		StringBuilder screen = new StringBuilder();
		foreach (GameObject go in Engine.all) {
			// Only roots start a walk, so each child is printed once, indented under its parent.
			if (go.transform.parent == null) {
				Show(go, "", screen);
			}
		}
		screen.AppendLine("cursor: " + (Cursor.current == null ? "default" : Cursor.current.name));
		return screen.ToString();
	}

	static void Show(GameObject go, string indent, StringBuilder screen)
	{
		// Returning here also hides the whole subtree, because the children are never visited.
		if (!go.activeSelf) {
			return;
		}
		screen.Append(indent + go.name);
		Renderer r = go.GetComponent<Renderer>();
		if (r != null && r.material.mainTexture != null) {
			screen.Append(" texture=" + r.material.mainTexture.name);
		}
		// Objects without a Renderer count as white, so colour only appears for a tinted material.
		// Alpha is ignored; for example 1, 0.5, 0.5 prints "colour=1,0.5,0.5".
		Color c = r == null ? new Color(1f, 1f, 1f) : r.material.color;
		if (c.r != 1f || c.g != 1f || c.b != 1f) {
			screen.Append(string.Format(CultureInfo.InvariantCulture, " colour={0},{1},{2}", c.r, c.g, c.b));
		}
		TextMesh mesh = go.GetComponent<TextMesh>();
		SpriteText sprite = go.GetComponent<SpriteText>();
		// A TextMesh wins when an object carries both kinds of text.
		string text = mesh != null ? mesh.text : sprite != null ? sprite.Text : null;
		if (text != null) {
			screen.Append(" text=\"" + text + "\"");
		}
		AutoSpriteControlBase control = go.GetComponent<AutoSpriteControlBase>();
		if (control is UIButton) {
			screen.Append(" state=" + ((UIButton)control).state);
		} else if (control is UIStateToggleBtn) {
			screen.Append(" " + ((UIStateToggleBtn)control).StateName);
		} else if (control is UISlider) {
			screen.Append(" value=" + ((UISlider)control).Value.ToString("0.00", CultureInfo.InvariantCulture));
		}
		// "disabled" follows whatever state was printed, for any control type.
		if (control != null && !control.controlIsEnabled) {
			screen.Append(" disabled");
		}
		screen.AppendLine();
		foreach (Transform child in go.transform) {
			Show(child.gameObject, indent + "  ", screen);
		}
	}
}
