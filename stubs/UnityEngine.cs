// Stand-in for the Unity engine, not the engine itself: the members that the game's scripts call,
// kept to the engine's rules that they rely on, printing what a player would see or hear.
using System.Collections;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {

public class Object {
	public string name { get; set; }
	public override string ToString() => name;

	// Takes an object out of the scene, or a component off its object.
	public static void Destroy(Object obj) {
		if (obj is GameObject gameObject) Engine.objects.Remove(gameObject);
		else if (obj is Component component) component.gameObject.components.Remove(component);
	}
}

public class GameObject : Object {
	public string tag { get; set; } = "Untagged";
	public bool activeSelf { get; private set; } = true;
	public readonly List<Component> components = new();
	public Transform transform => GetComponent<Transform>();

	// Like the engine's, a new object joins the active scene.
	public GameObject(string name, params Type[] componentTypes) {
		this.name = name;
		Add(new Transform());
		foreach (var type in componentTypes) Add((Component)Activator.CreateInstance(type));
		Engine.objects.Add(this);
	}

	// Both see only active objects.
	public static GameObject Find(string name) => Engine.objects.Find(o => o.activeSelf && o.name == name);
	public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(o => o.activeSelf && o.tag == tag).ToArray();

	public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
	public void SetActive(bool value) => activeSelf = value;

	Component Add(Component component) {
		component.gameObject = this;
		component.name = name;
		components.Add(component);
		return component;
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component {
	// Runs the routine at once up to its first yield; the engine's frames resume it.
	public void StartCoroutine(IEnumerator routine) => Engine.Step(routine);
}

public class Transform : Component {
	public Vector3 position, localPosition;
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public override string ToString() => $"({x}, {y}, {z})";
}

public class Rigidbody : Component {
	public bool isKinematic;
}

public class Collider : Component {}
public class Camera : Component {}
public class Sprite : Object {}
public class AudioClip : Object {}

public class CharacterJoint : Component {
	public Rigidbody connectedBody;
	public Vector3 connectedAnchor;
	public SoftJointLimit swing1Limit, swing2Limit;
}

public struct SoftJointLimit {
	public float limit;
	public override string ToString() => limit.ToString();
}

public class AudioSource : Component {
	public bool mute;
	public AudioClip clip;
	public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine($"sound {clip} at volume {volumeScale}");
}

public static class AudioListener {
	public static bool pause;
}

public class Animation : Component {
	public AnimationClip clip;
	public void Play(string animation) => Console.WriteLine($"animation {animation} on {name}");
}

public class AnimationClip : Object {
	public float length;
}

public class TextAsset : Object {
	public string text;
}

public static class Resources {
	// Reads the file that Game.csproj ships in the output folder's Resources/.
	public static Object Load(string path) {
		var file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
		return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
	}
}

public static class PlayerPrefs {
	// Kept for the whole run, across scene loads.
	public static readonly Dictionary<string, int> saved = new();
	public static int GetInt(string key, int defaultValue = 0) => saved.GetValueOrDefault(key, defaultValue);
	public static void SetInt(string key, int value) => saved[key] = value;
}

public static class Time {
	public static float timeScale = 1;
	public static float timeSinceLevelLoad { get; internal set; }
}

// Counts scaled time.
public class WaitForSeconds {
	internal readonly float seconds;
	public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Application {
	public static void OpenURL(string url) => Console.WriteLine("open " + url);
}

public static class Social {
	// The platform that PlayGamesPlatform.Activate makes active; with none, sign-in fails.
	public static object Active;
	public static readonly LocalUser localUser = new();

	public static void ReportScore(long score, string board, Action<bool> callback) {
		Console.WriteLine($"score {score} sent to {board}");
		callback(localUser.authenticated);
	}

	public static void ReportProgress(string achievement, double progress, Action<bool> callback) {
		Console.WriteLine($"achievement {achievement} at {progress}%");
		callback(localUser.authenticated);
	}

	public static void ShowLeaderboardUI() => Console.WriteLine("leaderboard screen");
	public static void ShowAchievementsUI() => Console.WriteLine("achievements screen");
}
}

namespace UnityEngine.SocialPlatforms {
public class LocalUser {
	public bool authenticated;

	public void Authenticate(Action<bool> callback) {
		authenticated = Social.Active != null;
		Console.WriteLine("sign-in " + (authenticated ? "succeeded" : "failed"));
		callback(authenticated);
	}
}
}

namespace UnityEngine.UI {
public class Image : Component {
	public Sprite sprite;
}

public class Button : Component {
	public bool interactable = true;
}

public class Text : Component {
	public string text;
}
}
