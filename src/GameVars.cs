// State that the menu and the levels share, kept across scene loads.
[System.Serializable]
public class GameVars {
	public static bool isLoggedIn;
	// Set when the last level is finished, so the menu shows the finished message once.
	public static bool gameDone;
	public static bool disableMusic;
	// Failures since the last ad; every third failure shows one.
	public static int timesFailed;
}
