// Stand-in for the Unity engine's scene loading and player loop, with the host side that the start
// uses to play the engine's part: the build list, the hook that fills a loaded scene, and frames.
using System.Collections;
using System.Globalization;
using ChartboostSDK;
using Prime31;
using UnityEngine.Advertisements;

namespace UnityEngine {

public static class Engine {
	const float frame = 1 / 64f;
	// The build list of scene names, and what fills a scene with its objects when it loads.
	public static string[] scenes = {};
	public static Action<string> fill;
	public static readonly List<GameObject> objects = new();
	// Each running coroutine, with the scaled time at which its wait is over.
	internal static readonly Dictionary<IEnumerator, float> routines = new();

	// Runs the engine's frames for that many seconds of real time.
	public static void Run(float seconds) {
		for (int i = (int)Math.Round(seconds / frame); i > 0; i--) {
			Time.timeSinceLevelLoad += frame * Time.timeScale;
			foreach (var (routine, until) in routines.ToList())
				if (until <= Time.timeSinceLevelLoad && routines.ContainsKey(routine)) Step(routine);
		}
	}

	internal static void Step(IEnumerator routine) {
		routines.Remove(routine);
		if (routine.MoveNext())
			routines[routine] = Time.timeSinceLevelLoad + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
	}

	// Calls the public method of that name on each script of the active objects, with the argument
	// converted to its parameter, and runs it as a coroutine where it returns one. Returns how many had it.
	public static int Send(string method, object arg = null) {
		int count = 0;
		foreach (var script in objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList()) {
			var found = script.GetType().GetMethod(method);
			if (found == null) continue;
			count++;
			var parameters = found.GetParameters();
			var result = found.Invoke(script, parameters.Length == 0 ? null
				: new[] { arg is string text ? Convert.ChangeType(text, parameters[0].ParameterType, CultureInfo.InvariantCulture) : arg });
			if (result is IEnumerator routine) script.StartCoroutine(routine);
		}
		return count;
	}

	// Clears the state of the engine and services, as at a new run.
	public static void Reset() {
		objects.Clear();
		routines.Clear();
		PlayerPrefs.saved.Clear();
		Time.timeScale = 1;
		AudioListener.pause = false;
		Social.Active = null;
		Social.localUser.authenticated = false;
		AdMobAndroid.ready = false;
		Advertisement.initialized = false;
	}
}
}

namespace UnityEngine.SceneManagement {
public struct Scene {
	public string name;
}

public static class SceneManager {
	static Scene active;
	public static Scene GetActiveScene() => active;
	public static void LoadScene(int sceneBuildIndex) => LoadScene(Engine.scenes[sceneBuildIndex]);

	// Drops the old scene's objects and coroutines, lets the host fill the new one, then calls
	// Awake and then Start on its scripts.
	public static void LoadScene(string sceneName) {
		Console.WriteLine("load scene " + sceneName);
		if (!Engine.scenes.Contains(sceneName)) {
			Console.WriteLine(sceneName + " is not in the build list");
			return;
		}
		Engine.objects.Clear();
		Engine.routines.Clear();
		Time.timeSinceLevelLoad = 0;
		active.name = sceneName;
		Engine.fill?.Invoke(sceneName);
		Engine.Send("Awake");
		Engine.Send("Start");
	}
}
}
