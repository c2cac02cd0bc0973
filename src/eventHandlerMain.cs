/*
 * Runs the main menu. Awake restores sound and time, then applies the music choice held in
 * GameVars to this object's AudioSource and the music button sprite. Start shows the finished-game
 * panel when a level has set GameVars.gameDone, and starts ads and Google Play Games only if the
 * policy flag in PlayerPrefs is 1; otherwise acceptPolicy stores the flag and starts them. The
 * leaderboard and achievement buttons try a sign-in while GameVars.isLoggedIn is false, and the
 * auth callbacks set that flag and the socialSignIn value.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

using System;
using Prime31;

using ChartboostSDK;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

[System.Serializable]
public class eventHandlerMain : MonoBehaviour {

	public GameObject mainHolder;
	public GameObject textHolder;
	public GameObject finishedGame;

	private Image musicBtn;
	private Sprite musicOnBtn;
	public Sprite musicOffBtn;

	public virtual void  Awake (){
		//load and save music button sprite
		musicBtn = GameObject.Find("btn_music").GetComponent<Image>();
		// The scene's starting sprite is kept as the "on" image so musicBtnClick can put it back
		// later.
		musicOnBtn = musicBtn.sprite;

		// AudioListener.pause and timeScale are global and stay set across scene loads, and a level
		// leaves sound off after pausing, failing or finishing, and time stopped after pausing or
		// finishing. Reset both so the menu has sound and its animations run.
		AudioListener.pause = false;
		Time.timeScale = 1;



		//turn music on or off. Load setting
		musicBtn = GameObject.Find("btn_music").GetComponent<Image>();
		musicOnBtn = musicBtn.sprite;
		
		AudioListener.pause = false;
		if(GameVars.disableMusic == true){
			GetComponent<AudioSource>().mute = true;
			musicBtn.sprite = musicOffBtn;
		}else{
			GetComponent<AudioSource>().mute = false;
		}

   }

	//ad handling
	public virtual void  Start (){
		if(GameVars.gameDone == true){
			finishedGame.SetActive(true);
			// Clearing the flag means the panel shows once per finished game, not on every later
			// menu load.
			GameVars.gameDone = false;
		}

		// GetInt returns 0 for a missing key, so on a first launch the policy text stays up and no
		// ads or sign-in start.
		if(PlayerPrefs.GetInt("acceptPolicy") == 1){
			textHolder.SetActive(false);
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");

			//show add
			Chartboost.showInterstitial(CBLocation.MainMenu);
			PlayGamesPlatform.Activate();
		}

   }

   //button events
   public virtual void  acceptPolicy (){
		PlayerPrefs.SetInt("acceptPolicy", 1);
		textHolder.SetActive(false);
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
		
		//show add
		Chartboost.showInterstitial(CBLocation.MainMenu);
		PlayGamesPlatform.Activate();
		
		// socialSignIn is 0 when unset or after a successful sign-in and 1 after a failed one, so
		// a failed sign-in stops this automatic attempt.
		if(PlayerPrefs.GetInt("socialSignIn") == 0)
			Social.localUser.Authenticate(OnAutoFirstTime);
		
   }

   //button events
   public virtual void  leanMorePolicy (){
		Application.OpenURL("http://www.truckstudio.example/privacy-policy.html");
   }

   public virtual void  leaderBoardBtn (){
		// A sign-in does not open the UI; the player presses again once OnAuthCB has set
		// isLoggedIn.
		if(GameVars.isLoggedIn == false)
			Social.localUser.Authenticate(OnAuthCB);
		else{
			Social.ShowLeaderboardUI();
		}
   }
   
   public virtual void  achievementsBtn (){
		if(GameVars.isLoggedIn == false)
			Social.localUser.Authenticate(OnAuthCB);
		else{
			Social.ShowAchievementsUI();
		}
   }

   public virtual void  social1Btn (){
		Application.OpenURL("https://www.facebook.com/TruckStudioOfficial");
   }

   public virtual void  social2Btn (){
		Application.OpenURL("https://www.twitter.com/TruckStudioOfficial");
   }
   
   public virtual void  startGameBtn (){
		mainHolder.GetComponent<Animation>().Play("levelSelectAnimation");
   }

   //button events
   public virtual void  rateGameBtn (){
		Application.OpenURL("market://details?id=" + "com.truckstudio.trucksim3dbusrecovery");
   }
   
   public virtual void  closeMessage (){
		finishedGame.SetActive(false);
   }
	
   public virtual void  musicBtnClick (){
		// Mute, sprite and GameVars.disableMusic change together, so Awake rebuilds the same state
		// on the next menu load.
		if(GameVars.disableMusic == false){
			GetComponent<AudioSource>().mute = true;
			musicBtn.sprite = musicOffBtn;
			GameVars.disableMusic = true;
		}else{
			GetComponent<AudioSource>().mute = false;
			musicBtn.sprite = musicOnBtn;
			GameVars.disableMusic = false;
		}
   }
   
   public virtual void  OnAuthCB ( bool result  ){
		if (result) {
			GameVars.isLoggedIn = true;
			PlayerPrefs.SetInt("socialSignIn", 0);
		} else {
			GameVars.isLoggedIn = false;
			PlayerPrefs.SetInt("socialSignIn", 1);
		}
   }
   
   /// <summary>
   /// Unlike OnAuthCB, a failure here leaves GameVars.isLoggedIn unchanged.
   /// </summary>
   public virtual void  OnAutoFirstTime ( bool result  ){
   		if (result) {
			GameVars.isLoggedIn = true;
			PlayerPrefs.SetInt("socialSignIn", 0);
		} else {
			PlayerPrefs.SetInt("socialSignIn", 1);
		}
   }

}
