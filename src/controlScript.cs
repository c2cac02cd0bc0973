using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

using System;
using System.IO;
using System.Xml;
using Prime31;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

[System.Serializable]
public class controlScript : MonoBehaviour {
	public DriveScript vehicle;
	public GameObject hudHolder;
	
	private bool reverse;
	
	private Image transmissionControl;
	private Sprite forwardControl;
	public Sprite reverseControl;
	private bool isPause;
	
	public Text timeText;
	
	public bool lastLevel;
	
	//hide camera switches when failed or finished
	public Camera mainCamera;
	private GameObject[] controlBtns;
	public Parkingspace parkingScript;
	public string leaderBoardID;
	
	private bool oneTimeDisplay;
	private bool failed;
	private bool finished;
 
	//ad handling
	public virtual void  Start (){

		// Request only if none is loaded, so a ready interstitial is kept for the finish screen.
		if(!Prime31.AdMobAndroid.isInterstitialReady())
			Prime31.AdMobAndroid.requestInterstitial("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");


		// timeScale and audio pause are global and a finished or paused level leaves them stopped.
		// Reset both on every level load, including restart.
		Time.timeScale = 1;
		AudioListener.pause = false;
		
		//load gears buttons
		transmissionControl = GameObject.Find("btn_transmission").GetComponent<Image>();
		forwardControl = transmissionControl.sprite;

		//load all control btns
		controlBtns = GameObject.FindGameObjectsWithTag("controlButton");

		
		//find game achievement id
		if(GameVars.isLoggedIn == true){
			// Only when signed in. Otherwise leaderBoardID keeps its inspector value. The text of
			// the level element whose id equals the scene name becomes the ID. With no match it
			// stays unchanged, and with several matches the last one wins.
			TextAsset xmlFile = Resources.Load ("levelData") as TextAsset;
			if(xmlFile != null){
				XmlTextReader reader = new XmlTextReader(new StringReader(xmlFile.text));
				// No external resources are resolved while reading the level file.
				reader.XmlResolver = null;
				while(reader.Read()){
					if(reader.NodeType == XmlNodeType.Element){
						if(reader.Name == "level"){
							if(reader.GetAttribute("id") == SceneManager.GetActiveScene().name){ 
								leaderBoardID = reader.ReadElementString();
							}
						}
					}
				}
			}
		}
		
		//load only one tip on level start
		if(SceneManager.GetActiveScene().name == "level1"){
			hudHolder.GetComponent<Animation>().Play("textDown");
		}else if(SceneManager.GetActiveScene().name == "level15"){
			hudHolder.GetComponent<Animation>().Play("textDown");
		}
	    
   }

   public virtual void  transmissionControlClick (){
		if (reverse == false) {
			reverse = true;
			transmissionControl.sprite = reverseControl;
		} else {
			reverse = false;
			transmissionControl.sprite = forwardControl;
		}
   }
   
   public virtual void  gasPedalDown (){
		// Throttle sign follows the transmission toggle: +1 forward, -1 reverse.
		if(reverse == false) vehicle.gasInput = 1;
		if(reverse == true) vehicle.gasInput = -1;
   }
   
   public virtual void  gasPedalUp (){
		vehicle.gasInput = 0;
   }
   
   public virtual void  brakePedalDown (){
		vehicle.brakeInput = true;
		// Braking cuts the throttle, so gas must be pressed again after the brake.
		vehicle.gasInput = 0;
   }
   
   public virtual void  brakePedalUp (){
		vehicle.brakeInput = false;
   }
   
   public virtual void  pauseBtn (){
		AudioListener.pause = true;
		
		foreach (var btn in controlBtns) {
			btn.GetComponent<Button>().interactable = false;
		}
		
		//load text animation
		hudHolder.GetComponent<Animation>().Play("pauseUpAnimation");
		
		//wait for animation to finish
		StartCoroutine(waitTime(hudHolder.GetComponent<Animation>().clip.length, false, false));
   }
   
   public virtual void  pauseResumeBtn (){
		AudioListener.pause = false;
		// Zero delay, so waitTime flips timeScale back from 0 to 1. If another waitTime is still
		// running, this call does nothing, and that one leaves time running as the sound is back on.
		StartCoroutine(waitTime(0, false, false));
		
		//load arrow animations
		hudHolder.GetComponent<Animation>().Play("pauseDownAnimation");

		//re-enable all control btns
		foreach (var btn in controlBtns) {
			btn.GetComponent<Button>().interactable = true;
		}
   }

   public virtual void  closeMessage (){
		hudHolder.GetComponent<Animation>().Play("textUp");
   }
   
   public virtual void  restartBtn (){
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
   }
   
   public virtual void  mainBtn (){
		SceneManager.LoadScene(1);
   }
   
   public virtual void  fireDone (){
		// Does nothing once the level has failed or finished.
		if (failed == false && finished == false) {
			finished = true;
			hudHolder.GetComponent<Animation>().Play("doneUpAnimation");
			// Removing the rotation script freezes the camera behind the result text.
			Destroy(mainCamera.GetComponent<cameraRotation>());

			//wait for text animation to end to pause game
			StartCoroutine(waitTime(hudHolder.GetComponent<Animation>().clip.length, false, true));

			AudioListener.pause = true;
			
			//unlock next level
			PlayerPrefs.SetInt(parkingScript.nextLevelName, 1);
			
			//track time
			float finishTime = Time.timeSinceLevelLoad;
			
			// Best time is stored in whole seconds, with 0 meaning "no record". A first finish at
			// 42.7 s stores 42. A later 39.2 s beats 42 and stores 39. A run under 1 s stores 0
			// and so counts as no record.
			if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_time", 0) == 0)
				PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_time", (int)finishTime);
			
			if(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_time", 0) > finishTime)
				PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "_time", (int)finishTime);
			
			timeText.text = "Best Time: " + PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_time") + " sec";
			
			// Tells the main menu to show the finished message on its next load.
			if(lastLevel == true)
				GameVars.gameDone = true;


			//submit achievements
			if(GameVars.isLoggedIn == true){
				// Reports the stored best time, not this run's time.
				Social.ReportScore(PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + "_time"), leaderBoardID, OnSubmitScore);
				
				// Achievements exist only for levels 1, 3, 5, 10 and 15, and each is reported as
				// complete.
				if(SceneManager.GetActiveScene().name == "level1"){
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL1", 100.0f, OnSubmitAchievement);
				}else if(SceneManager.GetActiveScene().name == "level3"){
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL3", 100.0f, OnSubmitAchievement);
				}else if(SceneManager.GetActiveScene().name == "level5"){
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL5", 100.0f, OnSubmitAchievement);
				}else if(SceneManager.GetActiveScene().name == "level10"){
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL10", 100.0f, OnSubmitAchievement);
				}else if(SceneManager.GetActiveScene().name == "level15"){
					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LEVEL15", 100.0f, OnSubmitAchievement);
				}
			}
		}
   }
   
   public virtual void  nextBtn (){
		SceneManager.LoadScene(parkingScript.nextLevelName);
   }
   
   public virtual void  fireFailed (){
		if (finished == false && failed == false) {
			hudHolder.GetComponent<Animation>().Play("failedUpAnimation");
			
			//wait for text animation to end to pause game
			StartCoroutine(waitTime(hudHolder.GetComponent<Animation>().clip.length, true, false));
			
			AudioListener.pause = true;
			
			failed = true;
		}
   }
   
   public virtual void  destroyButtons (){
		//destroy all control btns
		foreach (var btn in controlBtns) {
			btn.SetActive(false);
		}
   }

   //IENUMERATOR
   private IEnumerator  waitTime ( float time ,  bool failed ,  bool finished  ){
		// A call made while another is still waiting is dropped, not queued.
		if (isPause == false) {
			isPause = true;
			yield return new WaitForSeconds (time);
			
			//pause time
			if (Time.timeScale == 0) {
				// Acts as a toggle: paused time resumes. Otherwise time stops, except after a
				// failure, where the scene keeps running behind the message, or after a resume.
				Time.timeScale = 1; // resume
			}else if (failed == false && AudioListener.pause == true) {
				Time.timeScale = 0; // pause all scripts
			}
			
			//show ad when failed or finished
			if (failed == true) {
				if(oneTimeDisplay == false){
					// timesFailed increments on the first two failures and the third shows the ad
					// and resets it, so an ad plays every third failure. oneTimeDisplay limits
					// this to once per scene load.
					if(GameVars.timesFailed > 1) {
						//show add
						Advertisement.Show();
						GameVars.timesFailed = 0;
					} else {
						GameVars.timesFailed++;
					}
					
					oneTimeDisplay = true;
				}
			}else if (finished == true) {
				if(oneTimeDisplay == false){
					Prime31.AdMobAndroid.displayInterstitial();
					oneTimeDisplay = true;
				}
			}
			
			isPause = false;
		}
   }
   
   //skip
   public virtual void  skipBtn (){
			ShowOptions options = new ShowOptions();
			options.resultCallback = handleShowResult;
			Advertisement.Show("rewardedVideo", options);
   }
   
   private void  handleShowResult ( ShowResult result  ){
		// Only a fully watched video unlocks and loads the next level. A skipped or failed video
		// changes nothing.
		if (result == ShowResult.Finished) {
			PlayerPrefs.SetInt(parkingScript.nextLevelName, 1);
			SceneManager.LoadScene(parkingScript.nextLevelName);
		}
   }
   
   //google play
   public virtual void  OnSubmitScore ( bool result  ){
   }
   
   public virtual void  OnSubmitAchievement ( bool result  ){
   }

}
