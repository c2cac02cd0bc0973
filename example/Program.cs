// Plays the engine's part for the game's scripts: the build list, each scene's objects as its scene
// file would hold them, and the player's commands, one a line from standard input (see README).
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from standard input: Setup installs the scene list and the fill hook, Main opens
/// the menu, and each input line is echoed with a "&gt; " prefix and then run through Do, so the
/// output reads as a transcript.
/// </summary>
public static class Program {
	public static void Main() {
		Setup();
		// Index 1 is "menu" in the list that Setup builds, so the splash scene at index 0 is never
		// loaded.
		SceneManager.LoadScene(1);
		// The loop ends at the end of input, when ReadLine returns null.
		for (string line; (line = Console.ReadLine()) != null;) {
			Console.WriteLine("> " + line);
			Do(line);
		}
	}

	public static void Setup() {
		// The list holds 17 names: splash at 0, menu at 1, then level1 to level15 at 2 to 16, so
		// level n sits at build index n + 1.
		Engine.scenes = new[] { "splash", "menu" }.Concat(Enumerable.Range(1, 15).Select(n => "level" + n)).ToArray();
		// LoadScene calls this hook after clearing the old scene and before Awake and Start, so
		// the objects that Fill creates receive both calls.
		Engine.fill = Fill;
	}

	public static void Do(string command) {
		// The split happens at the first space only, so an argument may itself contain spaces;
		// when there is no space, arg is null.
		var words = command.Split(' ', 2);
		var arg = words.Length > 1 ? words[1] : null;
		switch (words[0]) {
			// The invariant culture makes "0.5" parse the same way in any locale.
			case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "load": SceneManager.LoadScene(arg); break;
			case "show": Show(); break;
			case "trigger":
				// The constructor adds the object to the scene, so it is destroyed right after the
				// send to keep it out of later Find, Send and show output.
				var other = new GameObject("other") { tag = arg };
				Engine.Send("OnTriggerEnter", other.AddComponent<Collider>());
				UnityEngine.Object.Destroy(other);
				break;
			default:
				// Send returns how many active scripts had the method, so zero means the word
				// matched nothing in this scene.
				if (Engine.Send(words[0], arg) == 0)
					Console.WriteLine($"no script in {SceneManager.GetActiveScene().name} has {words[0]}");
				break;
		}
	}

	/// <summary>
	/// The new object joins the active scene at once, and the method returns its single component
	/// of type T.
	/// </summary>
	static T Add<T>(string name) where T : Component => new GameObject(name, typeof(T)).GetComponent<T>();

	/// <summary>
	/// Each scene name that matches neither branch, such as splash, loads empty.
	/// </summary>
	static void Fill(string scene) {
		if (scene == "menu") {
			Add<Image>("btn_music").sprite = new Sprite { name = "musicOn" };
			var menu = new GameObject("menu", typeof(AudioSource), typeof(eventHandlerMain)).GetComponent<eventHandlerMain>();
			menu.mainHolder = new GameObject("mainHolder", typeof(Animation));
			menu.textHolder = new GameObject("policyText");
			menu.finishedGame = new GameObject("finishedGame");
			// The object starts inactive, so GameObject.Find cannot see it until something
			// activates it.
			menu.finishedGame.SetActive(false);
			menu.musicOffBtn = new Sprite { name = "musicOff" };
		} else if (scene.StartsWith("level")) {
			// The buttons are not kept in variables because the constructor already places them in
			// the scene, where the controlButton tag finds them.
			foreach (var name in new[] { "btn_transmission", "btn_gas", "btn_brake", "btn_pause" })
				new GameObject(name, typeof(Button)) { tag = "controlButton" };
			// The sprite name is what the tests compare to track the gear.
			GameObject.Find("btn_transmission").AddComponent<Image>().sprite = new Sprite { name = "forward" };
			var camera = new GameObject("mainCamera", typeof(Camera), typeof(cameraRotation));

			var hud = Add<controlScript>("hud");
			hud.hudHolder = hud.gameObject;
			hud.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "hudText", length = 1 };
			hud.vehicle = Add<DriveScript>("truck");
			hud.timeText = Add<Text>("timeText");
			hud.mainCamera = camera.GetComponent<Camera>();
			hud.parkingScript = Add<Parkingspace>("parkingSpace");
			// scene[5..] drops the "level" prefix: for level7, int.Parse("7") + 1 yields "level8".
			hud.parkingScript.nextLevelName = "level" + (int.Parse(scene[5..]) + 1);
			hud.reverseControl = new Sprite { name = "reverse" };
			hud.lastLevel = scene == "level15";

			var hitch = Add<attachTrailer>("hitch");
			hitch.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "hitch" };
			var trailer = Add<Rigidbody>("trailer");
			trailer.isKinematic = true;
			hitch.trailerModel = trailer.transform;
			hitch.support = new GameObject("support");
			hitch.attachPointTrailer = new GameObject("attachPointTrailer");
			hitch.attachPointTrailer.transform.position = new Vector3(0, 1, -6);
			hitch.midPoint = new GameObject("midPoint");
			hitch.trailerPlace = new GameObject("trailerPlace");
			hitch.mainCam = camera;
		}
	}

	static void Show() {
		Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, timeScale {Time.timeScale}, AudioListener.pause {AudioListener.pause}");
		Console.WriteLine("PlayerPrefs: " + string.Join(", ", PlayerPrefs.saved.Select(p => p.Key + "=" + p.Value)));
		Console.WriteLine("GameVars: " + Fields(typeof(GameVars), null));
		foreach (var o in Engine.objects)
			Console.WriteLine($"  {o.name} ({(o.activeSelf ? "active" : "inactive")}): "
				+ string.Join("; ", o.components.Select(c => c.GetType().Name + " " + Fields(c.GetType(), c))));
	}

	/// <summary>
	/// With a null target, the method lists public static fields, as for GameVars; otherwise it
	/// lists the instance fields of that component. Properties such as name are left out.
	/// </summary>
	static string Fields(Type type, object target) => string.Join(", ", type
		.GetFields(BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance))
		.Select(f => f.Name + "=" + f.GetValue(target)));
}
