// Stand-ins for the ad and sign-in services (Unity Ads, AdMob through Prime31, Chartboost, Google Play
// Games), not the services themselves: each prints what the player would see and answers from the
// state that the game's own calls created.
namespace UnityEngine.Advertisements {
public enum ShowResult { Failed, Skipped, Finished }

public class ShowOptions {
	public Action<ShowResult> resultCallback;
}

public static class Advertisement {
	internal static bool initialized;

	public static void Initialize(string gameId) {
		initialized = true;
		Console.WriteLine("Unity Ads started for " + gameId);
	}

	// A video is watched to the end once Initialize has been called, and fails before.
	public static void Show(string placementId = "video", ShowOptions options = null) {
		var result = initialized ? ShowResult.Finished : ShowResult.Failed;
		Console.WriteLine($"Unity Ads {placementId}: {result}");
		options?.resultCallback?.Invoke(result);
	}
}
}

namespace Prime31 {
public static class AdMobAndroid {
	// Ready after a request, until it is displayed.
	internal static bool ready;
	public static bool isInterstitialReady() => ready;

	public static void requestInterstitial(string adUnitId) {
		ready = true;
		Console.WriteLine("AdMob interstitial requested for " + adUnitId);
	}

	public static void displayInterstitial() {
		if (ready) Console.WriteLine("AdMob interstitial shown");
		ready = false;
	}
}
}

namespace ChartboostSDK {
public enum CBLocation { MainMenu }

public static class Chartboost {
	public static void showInterstitial(CBLocation location) => Console.WriteLine("Chartboost interstitial at " + location);
}
}

namespace GooglePlayGames {
public class PlayGamesPlatform {
	// Makes Play Games the active social platform, so that sign-in can succeed.
	public static void Activate() {
		UnityEngine.Social.Active = new PlayGamesPlatform();
		Console.WriteLine("Play Games activated");
	}
}
}

// The scripts import this namespace but call nothing in it.
namespace GooglePlayGames.BasicApi {
static class Imported {}
}
