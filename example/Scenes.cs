/*
 * Builds the launcher's objects in code and starts it. Start moves into the install folder, sets
 * the data path there and picks the news URL. When a server is given, it also redirects requests
 * for the launcher's site to that server. It then resets the engine, registers the two scene
 * builders and loads scene 0. Each builder creates objects with Make, attaches scripts with Add
 * and wires scripts together by assigning their fields. Controls fills a screen's control and
 * SpriteText fields with new child objects.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using UnityEngine;

// The launcher's two scenes, built in code the way the Unity scenes held them, and the start that loads them.
public static class Scenes
{
	const string Site = "https://launcher.example/";
	static string newsURL;

	// Works in the install folder, points the launcher at the server (when given) and loads scene 0.
	public static void Start(string folder, string server)
	{
		folder = Path.GetFullPath(folder);
		// Later relative file paths resolve inside the install folder.
		Directory.SetCurrentDirectory(folder);
		Application.dataPath = Path.Combine(folder, "KSPLauncher_Data");
		Directory.CreateDirectory(Application.dataPath);
		newsURL = server == null ? Site + "news.xml" : server + "/news.xml";
		if (server != null) {
			ServerPrefix.server = server;
			// Registering the site's prefix routes every WebRequest.Create for a URL starting with
			// it through ServerPrefix.
			WebRequest.RegisterPrefix(Site, new ServerPrefix());
		}
		Engine.Reset();
		// The position in this array is the scene index used for loading: 0 is the main scene, 1
		// the settings scene.
		Engine.scenes = new Action[] { MainScene, SettingsScene };
		Engine.LoadScene(0);
	}

	static void MainScene()
	{
		GameObject background = Make("Background", null, "Logic", true);
		Add<Background>(background);
		Add<CFGFileOperator>(background);
		Play play = Add<Play>(Make("Play", null, null, true));
		GameObject updateObj = Make("Update", null, "Update", true);
		// As a child of Update, Check is seen by Find only while Update is active as well.
		GameObject check = Make("Check", updateObj.transform, null, false);
		UpdateKSP update = Add<UpdateKSP>(updateObj);
		update.check = check;
		update.checktext = check.AddComponent<TextMesh>();
		update.startGame = play;
		update.setting = Add<Settings>(Make("Settings", null, null, true));
		Add<Exit>(Make("Exit", null, "Exit", false));
		Add<Banner>(Make("Banner", null, null, true));
		GameObject newsObj = Make("News", null, null, false);
		Add<News>(newsObj).newsURL = newsURL;
		// Three NewsPost children under News, each holding Date, Title and Body children with a
		// TextMesh.
		for (int i = 1; i <= 3; i++) {
			GameObject post = Make("NewsPost" + i, newsObj.transform, null, false);
			Add<NewsPost>(post);
			foreach (string part in new[] { "Date", "Title", "Body" }) {
				Make(part, post.transform, null, false).AddComponent<TextMesh>();
			}
		}
		// Index i becomes the KSPSiteType with that value, and its member name becomes the object
		// name, covering values 0 to 7.
		KSPSite[] sites = new KSPSite[8];
		for (int i = 0; i < sites.Length; i++) {
			sites[i] = Add<KSPSite>(Make(((KSPSiteType)i).ToString(), null, null, true));
			sites[i].type = (KSPSiteType)i;
		}
		StatsCallHome stats = Add<StatsCallHome>(Make("StatsCallHome", null, null, false));
		// All eight sites share one StatsCallHome.
		foreach (KSPSite site in sites) {
			site.stcallhome = stats;
		}
		Add<WindowMan>(Make("WindowMan", null, null, false));
		Add<AdvancedSettings>(Make("AdvSettings", null, "SettingsObj", false));
	}

	static void SettingsScene()
	{
		SettingsUI ui = Add<SettingsUI>(Make("SettingsUI", null, null, false));
		Controls(ui);
		ui.graphicsObjs = Make("graphicsObjs", null, null, false).transform;
		ui.gs = Add<GraphicsScreen>(Make("GraphicsScreen", ui.graphicsObjs, null, false));
		Controls(ui.gs);
		GraphicsProfiles profiles = Add<GraphicsProfiles>(Make("GraphicsProfiles", ui.graphicsObjs, null, false));
		profiles.profileDropDown = Make("profileDropDown", profiles.transform, null, false).transform;
		Controls(profiles);
		// The preset buttons were created as children of profiles by Controls just above, so this
		// must come after that call. Moving them under the dropdown makes them active only while
		// the dropdown is.
		foreach (UIButton preset in new[] { profiles.minButton, profiles.lowButton, profiles.normButton, profiles.highButton, profiles.maxButton }) {
			preset.transform.parent = profiles.profileDropDown;
		}
		// The profiles and the settings UI work on the same GraphicsScreen.
		profiles.gs = ui.gs;
		ui.audioObjs = Make("audioObjs", null, null, false).transform;
		ui.ass = Add<AudioScreen>(Make("AudioScreen", ui.audioObjs, null, false));
		Controls(ui.ass);
		ui.advancedObjs = Make("advancedObjs", null, null, false).transform;
		ui.adv = Add<AdvancedScreen>(Make("AdvancedScreen", ui.advancedObjs, null, false));
		Controls(ui.adv);
	}

	/// <summary>
	/// A null tag leaves "Untagged". Shown objects get a Renderer, which is what lets Program.Show
	/// report a texture or colour.
	/// </summary>
	static GameObject Make(string name, Transform parent, string tag, bool shown)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		if (tag != null) {
			go.tag = tag;
		}
		if (shown) {
			go.AddComponent<Renderer>();
		}
		return go;
	}

	// Adds the script with its textures as blank placeholders named after their field.
	static T Add<T>(GameObject go) where T : MonoBehaviour
	{
		T script = go.AddComponent<T>();
		// Only public fields declared exactly as Texture2D are filled. Each gets a 0×0 texture
		// carrying the field's name, which Show and the cursor line then print.
		foreach (FieldInfo field in typeof(T).GetFields()) {
			if (field.FieldType == typeof(Texture2D)) {
				Texture2D texture = new Texture2D(0, 0);
				texture.name = field.Name;
				field.SetValue(script, texture);
			}
		}
		return script;
	}

	// Each EZ GUI control and text of a screen is a child object named after the field that holds it.
	static void Controls(MonoBehaviour screen)
	{
		foreach (FieldInfo field in screen.GetType().GetFields()) {
			// Matches fields of any control subtype as well as SpriteText. The component added has
			// the field's declared type, so the assignment always fits.
			if (typeof(AutoSpriteControlBase).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(SpriteText)) {
				field.SetValue(screen, Make(field.Name, screen.transform, null, false).AddComponent(field.FieldType));
			}
		}
	}

	// Sends the launcher's requests for its site to the server given by LAUNCHER_SERVER.
	class ServerPrefix : IWebRequestCreate
	{
		public static string server;

		public WebRequest Create(Uri uri)
		{
			return WebRequest.Create(server + uri.PathAndQuery);
		}
	}
}
