/*
 * Exercises the menu, level and trailer scripts end to end: each test loads a scene, issues
 * Program.Do commands as a player would, advances frames with Engine.Run, and then checks objects,
 * GameVars, PlayerPrefs and what the services printed. The constructor clears all static state,
 * installs the scene list and the fill hook, and redirects the console into a buffer. Said reads
 * that buffer and empties it, so a test can match only the output since its last call.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: the tests of this one class run one at a time, each from a cleared state.
public class GameTests {
	readonly StringWriter output = new();

	public GameTests() {
		Engine.Reset();
		// Engine.Reset does not touch GameVars, so its fields are cleared here.
		GameVars.isLoggedIn = GameVars.gameDone = GameVars.disableMusic = false;
		GameVars.timesFailed = 0;
		Program.Setup();
		// Everything printed from here on lands in the buffer, including LoadScene's own "load
		// scene" line.
		Console.SetOut(output);
	}

	// What the stand-ins printed since the last call.
	string Said() {
		var said = output.ToString();
		// Clearing the builder instead of creating a new writer keeps Console pointed at the same
		// buffer.
		output.GetStringBuilder().Clear();
		return said;
	}

	/// <summary>
	/// Find sees only active objects, so this throws NullReferenceException when the named object
	/// is inactive or absent.
	/// </summary>
	static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	static eventHandlerMain Menu() => Get<eventHandlerMain>("menu");
	static controlScript Hud() => Get<controlScript>("hud");

	static void Load(string scene) {
		SceneManager.LoadScene(scene);
		// LoadScene returns without switching when the name is not in the scene list, so this
		// check catches a misspelled scene.
		Assert.Equal(scene, SceneManager.GetActiveScene().name);
	}

	// Menu

	[Fact]
	public void MenuOpensWithTheStoredChoices() {
		// The state is set opposite to a fresh start, so each assertion below shows whether the
		// menu reset it or read it.
		GameVars.disableMusic = GameVars.gameDone = true;
		AudioListener.pause = true;
		Time.timeScale = 0;
		PlayerPrefs.SetInt("acceptPolicy", 1);
		Load("menu");
		Assert.False(AudioListener.pause);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Menu().GetComponent<AudioSource>().mute);
		Assert.Equal("musicOff", Get<Image>("btn_music").sprite.name);
		Assert.True(Menu().finishedGame.activeSelf);
		Assert.False(Menu().textHolder.activeSelf);
		Assert.Matches("Unity Ads started.*\nChartboost interstitial at MainMenu\nPlay Games activated", Said());
		// GameVars says the finished message shows once, so a second load expects it to be hidden.
		Load("menu");
		Assert.False(Menu().finishedGame.activeSelf);
	}

	[Fact]
	public void AcceptPolicyStartsTheServicesAndSignsInUnlessSignInFailedBefore() {
		Load("menu");
		Assert.True(Menu().textHolder.activeSelf);
		Assert.DoesNotContain("Unity Ads", Said());
		Program.Do("acceptPolicy");
		Assert.Equal(1, PlayerPrefs.GetInt("acceptPolicy"));
		Assert.False(Menu().textHolder.activeSelf);
		Assert.Matches("Unity Ads started.*\nChartboost.*\nPlay Games activated\nsign-in succeeded", Said());
		Assert.True(GameVars.isLoggedIn);
		// Once socialSignIn is set, accepting the policy again must not try to sign in.
		PlayerPrefs.SetInt("socialSignIn", 1);
		Program.Do("acceptPolicy");
		Assert.DoesNotContain("sign-in", Said());
	}

	[Theory]
	[InlineData("leaderBoardBtn", "leaderboard screen")]
	[InlineData("achievementsBtn", "achievements screen")]
	public void BoardButtonsSignInFirstThenOpen(string button, string screen) {
		Load("menu");
		Program.Do(button);
		// With no active platform, Authenticate fails and prints "sign-in failed".
		Assert.EndsWith("menu\nsign-in failed\n", Said());
		Assert.False(GameVars.isLoggedIn);
		Assert.Equal(1, PlayerPrefs.GetInt("socialSignIn"));
		GooglePlayGames.PlayGamesPlatform.Activate();
		// After activation, the first press only signs in, and the screen opens on the next press.
		Program.Do(button);
		Assert.DoesNotContain(screen, Said());
		Assert.True(GameVars.isLoggedIn);
		Program.Do(button);
		Assert.Equal(screen + "\n", Said());
	}

	[Fact]
	public void LinksOpenTheirPages() {
		Load("menu");
		// The load output is discarded here so that the match can be anchored with ^ and $.
		Said();
		foreach (var button in new[] { "leanMorePolicy", "social1Btn", "social2Btn", "rateGameBtn" })
			Program.Do(button);
		Assert.Matches("^open http.*privacy-policy.html\nopen https://www.facebook.com/.*\nopen https://www.twitter.com/.*\nopen market://details\\?id=com\\..*\n$", Said());
	}

	[Fact]
	public void StartGamePlaysLevelSelectAndCloseMessageHidesTheFinishedMessage() {
		GameVars.gameDone = true;
		Load("menu");
		Program.Do("startGameBtn");
		Assert.Contains("animation levelSelectAnimation on mainHolder", Said());
		Program.Do("closeMessage");
		Assert.False(Menu().finishedGame.activeSelf);
	}

	[Fact]
	public void MusicButtonTurnsTheMusicOffAndOn() {
		Load("menu");
		Program.Do("musicBtnClick");
		Assert.True(Menu().GetComponent<AudioSource>().mute);
		Assert.Equal("musicOff", Get<Image>("btn_music").sprite.name);
		Assert.True(GameVars.disableMusic);
		Program.Do("musicBtnClick");
		Assert.False(Menu().GetComponent<AudioSource>().mute);
		Assert.Equal("musicOn", Get<Image>("btn_music").sprite.name);
		Assert.False(GameVars.disableMusic);
	}

	[Fact]
	public void OnlyOnAuthCBSignsOutOnFailure() {
		Load("menu");
		GameVars.isLoggedIn = true;
		// Send converts the text after the name to the method's parameter type, here bool.
		Program.Do("OnAutoFirstTime false");
		Assert.True(GameVars.isLoggedIn);
		Assert.Equal(1, PlayerPrefs.GetInt("socialSignIn"));
		Program.Do("OnAutoFirstTime true");
		Assert.Equal(0, PlayerPrefs.GetInt("socialSignIn"));
		Program.Do("OnAuthCB false");
		Assert.False(GameVars.isLoggedIn);
		Assert.Equal(1, PlayerPrefs.GetInt("socialSignIn"));
		Program.Do("OnAuthCB true");
		Assert.True(GameVars.isLoggedIn);
		Assert.Equal(0, PlayerPrefs.GetInt("socialSignIn"));
	}

	// Level

	[Fact]
	public void LevelStartRequestsAnAdRunsTimeShowsTipsAndReadsTheLeaderboard() {
		Time.timeScale = 0;
		AudioListener.pause = true;
		Load("level1");
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Null(Hud().leaderBoardID);
		Assert.Matches("AdMob interstitial requested.*\nanimation textDown", Said());
		GameVars.isLoggedIn = true;
		Load("level2");
		Assert.Equal("YOUR_LEADERBOARD_ID_LEVEL2", Hud().leaderBoardID);
		// After the load line nothing else is printed, so level2 is expected to show neither the
		// ad request nor the tip.
		Assert.Equal("load scene level2\n", Said());
		Load("level15");
		Assert.Contains("animation textDown", Said());
	}

	[Fact]
	public void GearsGasAndBrakeDriveTheTruck() {
		Load("level3");
		var truck = Hud().vehicle;
		Program.Do("gasPedalDown");
		Assert.Equal(1, truck.gasInput);
		Program.Do("transmissionControlClick");
		Assert.Equal("reverse", Get<Image>("btn_transmission").sprite.name);
		Program.Do("gasPedalDown");
		Assert.Equal(-1, truck.gasInput);
		Program.Do("gasPedalUp");
		Assert.Equal(0, truck.gasInput);
		Program.Do("transmissionControlClick");
		Assert.Equal("forward", Get<Image>("btn_transmission").sprite.name);
		Program.Do("gasPedalDown");
		Assert.Equal(1, truck.gasInput);
		Program.Do("brakePedalDown");
		Assert.True(truck.brakeInput);
		Assert.Equal(0, truck.gasInput);
		Program.Do("brakePedalUp");
		Assert.False(truck.brakeInput);
	}

	[Fact]
	public void PauseStopsTimeAfterTheAnimationAndResumeStartsIt() {
		Load("level2");
		var buttons = GameObject.FindGameObjectsWithTag("controlButton").Select(b => b.GetComponent<Button>()).ToList();
		Program.Do("pauseBtn");
		Assert.All(buttons, b => Assert.False(b.interactable));
		Assert.True(AudioListener.pause);
		Assert.Contains("animation pauseUpAnimation", Said());
		// Run takes frames of 1/64 s: 0.9 rounds 57.6 up to 58 frames, and 0.1 rounds 6.4 down to
		// 6, so time stops exactly at 64 frames, which is one second.
		Engine.Run(0.9f);
		Assert.Equal(1, Time.timeScale);
		Engine.Run(0.1f);
		Assert.Equal(0, Time.timeScale);
		Program.Do("pauseResumeBtn");
		Assert.Contains("animation pauseDownAnimation", Said());
		// With timeScale at 0 the scaled clock does not advance, so resuming cannot rely on a
		// timed wait.
		Engine.Run(0.1f);
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.All(buttons, b => Assert.True(b.interactable));
		// Resuming halfway through the pause animation must not let that pause stop time later.
		Program.Do("pauseBtn");
		Engine.Run(0.5f);
		Program.Do("pauseResumeBtn");
		Engine.Run(1);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void FinishingUnlocksStoresTheBestTimeReportsAndStopsTime() {
		GameVars.isLoggedIn = true;
		Load("level15");
		// 42.7 s gives 2733 frames, about 42.703 s, and reads back as 42.
		Engine.Run(42.7f);
		Said();
		Program.Do("fireDone");
		Assert.Equal(1, PlayerPrefs.GetInt("level16"));
		Assert.Equal(42, PlayerPrefs.GetInt("level15_time"));
		Assert.Equal("Best Time: 42 sec", Hud().timeText.text);
		Assert.True(GameVars.gameDone);
		Assert.True(AudioListener.pause);
		Assert.Null(Hud().mainCamera.GetComponent<cameraRotation>());
		Assert.Matches("animation doneUpAnimation.*\nscore 42 sent to YOUR_LEADERBOARD_ID_LEVEL15\nachievement YOUR_ACHIEVEMENT_ID_LEVEL15 at 100%\n$", Said());
		Engine.Run(1);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("AdMob interstitial shown\n", Said());
		// Once the level is finished, a failure and a second finish must print nothing.
		Program.Do("fireFailed");
		Program.Do("fireDone");
		Engine.Run(1);
		Assert.Equal("", Said());

		// restartBtn reloads the level, which zeroes timeSinceLevelLoad. The 50 s run is slower
		// than 42 and keeps it, while the 39.2 s run stores 39.
		foreach (var (seconds, best) in new[] { (50f, 42), (39.2f, 39) }) {
			Program.Do("restartBtn");
			Engine.Run(seconds);
			Program.Do("fireDone");
			Assert.Equal(best, PlayerPrefs.GetInt("level15_time"));
		}
		Load("level4");
		Engine.Run(0.5f);
		Program.Do("fireDone");
		Assert.Equal(0, PlayerPrefs.GetInt("level4_time"));
	}

	[Fact]
	public void FailingShowsTheMessageKeepsTimeAndShowsAnAdEveryThirdFailure() {
		Load("level5");
		// Starting at 1, this failure makes 2 and shows no ad. The next one makes 3, which shows a
		// video and sets the count back to 0.
		GameVars.timesFailed = 1;
		Program.Do("fireFailed");
		Assert.True(AudioListener.pause);
		Engine.Run(1);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(2, GameVars.timesFailed);
		Program.Do("fireDone");
		Assert.DoesNotContain("Unity Ads", Said());
		Assert.Equal(0, PlayerPrefs.GetInt("level6"));
		Program.Do("restartBtn");
		Program.Do("fireFailed");
		Engine.Run(1);
		Assert.Equal(0, GameVars.timesFailed);
		Assert.Matches("animation failedUpAnimation.*\nUnity Ads video", Said());
	}

	[Fact]
	public void SkipLoadsTheNextLevelOnlyAfterAWatchedVideo() {
		Load("level3");
		// Before acceptPolicy initializes ads, Show reports Failed and the level stays. Afterwards
		// the video finishes, and level4 loads and unlocks.
		Program.Do("skipBtn");
		Assert.Equal("level3", SceneManager.GetActiveScene().name);
		Assert.Equal(0, PlayerPrefs.GetInt("level4"));
		Load("menu");
		Program.Do("acceptPolicy");
		Load("level3");
		Program.Do("skipBtn");
		Assert.Equal("level4", SceneManager.GetActiveScene().name);
		Assert.Equal(1, PlayerPrefs.GetInt("level4"));
	}

	[Fact]
	public void LevelButtonsLoadScenesHideButtonsAndCloseTheTip() {
		Load("level7");
		// restartBtn brings back all four removed buttons because Fill creates them again on the
		// reload.
		Program.Do("destroyButtons");
		Assert.Empty(GameObject.FindGameObjectsWithTag("controlButton"));
		Program.Do("closeMessage");
		Assert.Contains("animation textUp", Said());
		Program.Do("restartBtn");
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("controlButton").Length);
		Program.Do("nextBtn");
		Assert.Equal("level8", SceneManager.GetActiveScene().name);
		Program.Do("mainBtn");
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
	}

	// Trailer

	[Fact]
	public void TrailerHitchesOnceOnItsOwnTag() {
		Load("level1");
		var hitch = Get<attachTrailer>("hitch");
		var body = hitch.trailerModel.GetComponent<Rigidbody>();
		// Only a collider tagged Trailer hitches; an Untagged one leaves the trailer kinematic.
		Program.Do("trigger Untagged");
		Assert.True(body.isKinematic);
		Said();
		Program.Do("trigger Trailer");
		Assert.False(body.isKinematic);
		Assert.Null(GameObject.Find("trailerPlace"));
		Assert.False(hitch.support.activeSelf);
		var joint = hitch.GetComponent<CharacterJoint>();
		Assert.Same(body, joint.connectedBody);
		// Vector3 has no Equals override, so this compares field by field through
		// ValueType.Equals.
		Assert.Equal(hitch.attachPointTrailer.transform.position, joint.connectedAnchor);
		Assert.Equal(177, joint.swing1Limit.limit);
		Assert.Equal(177, joint.swing2Limit.limit);
		Assert.Equal("sound hitch at volume 1\n", Said());
		Assert.Equal(-4.5f, hitch.midPoint.transform.localPosition.z);
		var view = hitch.mainCam.GetComponent<cameraRotation>();
		Assert.Equal((15f, 17f, 17f), (view.distance, view.min, view.max));
		// The hitch sound source must still exist after 58 frames and be removed once 64 frames,
		// one second, have passed.
		Engine.Run(0.9f);
		Assert.NotNull(hitch.GetComponent<AudioSource>());
		Engine.Run(0.1f);
		Assert.Null(hitch.GetComponent<AudioSource>());
		// A second hitch must leave the midpoint as it was and add no second joint.
		Program.Do("trigger Trailer");
		Assert.Equal(-4.5f, hitch.midPoint.transform.localPosition.z);
		Assert.Single(hitch.gameObject.components.OfType<CharacterJoint>());
	}
}
