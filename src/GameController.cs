/*
 * Runs one parking level as a state machine kept in the shared Communicator's gameState: 0 waits
 * for a tap, 1 is play, 5 is paused and 4 shows the end screen. Start sizes the GUI from the
 * screen dimensions and freezes time until TapToStartActive switches to play. While playing,
 * Update polls the parking and crash flags held in Communicator, and either check moves to state 4
 * through GameEndGuiActive. That method grades stars, saves results and shows ads. The end-screen
 * buttons then reload this level, load the menu or advance.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public int level;
	/// <summary>
	/// Shared Communicator fetched in Start, which runs before the first Update reads gameState
	/// from it.
	/// </summary>
	Communicator stats;

    public GUITexture restartButton;        //0
    public GUITexture nextLevelButton;      //1
    public GUITexture mainMenuButton;       //2
    public GUITexture missionEndScreen;     //3
    public GUIText missionEndText;          //4
    public GUITexture missionStars;         //5
    public GUIText missionEndTime;          //6
    public GUIText tapToStartText;          //7
    public GUITexture tapToStartScreen;     //8
    public GUIText timeElapsed;             //9
    public GUITexture damage_1;             //10
    public GUITexture damage_2;             //11
    public GUITexture damage_3;             //12
    public GUITexture restartOnScreenButton;//13
    public GUITexture changeCamera;         //14

    /// <summary>
    /// Completion thresholds in seconds, checked by GameEndGuiActive. Under starTime_3 earns three
    /// stars, under starTime_2 two and under starTime_1 one, so they are expected to rise from 3 to
    /// 1.
    /// </summary>
    public float starTime_1;
    public float starTime_2;
    public float starTime_3;

    /// <summary>
    /// Indexed by star count 0 to 3, so it needs at least four textures.
    /// </summary>
    public Texture[] stars;

    public GameObject player;
    public GameObject cameraTarget;

    public GUITexture pauseButton;
    public GUIText pauseText;
    public GUIText levelNumber;

    public GameObject contentRequester;

    // Use this for initialization
    void Start()
    {
        stats = Communicator.GetInstance();

        Chartboost.CBBinding.cacheInterstitial("Default");

		// State 0 makes Update call TapToStartActive until the first touch.
		stats.gameState = 0;

        stats.level = level;

        // Buttons are sized from width alone so they stay square; at 1920 pixels wide each is 128
        // by 128.
        restartButton.pixelInset = new Rect(0, 0, Screen.width / 15f, Screen.width / 15f);
        restartOnScreenButton.pixelInset = new Rect(0, 0, Screen.width / 15f, Screen.width / 15f);
        nextLevelButton.pixelInset = new Rect(0, 0, Screen.width / 15f, Screen.width / 15f);
        mainMenuButton.pixelInset = new Rect(0, 0, Screen.width / 15f, Screen.width / 15f);
        missionEndScreen.pixelInset = new Rect(0, 0, Screen.width / 1.875f, Screen.height / 1.25f);
        missionStars.pixelInset = new Rect(0, 0, Screen.width / 3.7209f, Screen.height / 5.8181f);
        missionEndText.fontSize = Mathf.RoundToInt(Screen.width / 24);
        missionEndTime.fontSize = Mathf.RoundToInt(Screen.width / 24);
        tapToStartText.fontSize = Mathf.RoundToInt(Screen.width / 15);
        tapToStartScreen.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
        damage_1.pixelInset = new Rect(0, 0, Screen.width / 24, Screen.height / 13.33f);
        damage_2.pixelInset = new Rect(0, 0, Screen.width / 24, Screen.height / 13.33f);
        damage_3.pixelInset = new Rect(0, 0, Screen.width / 24, Screen.height / 13.33f);
        timeElapsed.fontSize = Mathf.RoundToInt(Screen.width / 32);
        changeCamera.pixelInset = new Rect(0, 0, Screen.width / 15f, Screen.width / 15f);

        // Freezes the scene behind the tap-to-start screen; TapToStartActive sets the scale back
        // to 1.
        Time.timeScale = 0;


        GameObject.Find("Level").guiText.fontSize = Mathf.RoundToInt(Screen.width / 32);
        // The label shows the scene build index, not the level field.
        GameObject.Find("Level").guiText.text = "Level " + Application.loadedLevel;
        levelNumber = GameObject.Find("Level").guiText;
        // The pause button, pause text and level label stay hidden until the player taps to start.
        levelNumber.gameObject.SetActive(false);

        pauseButton = GameObject.Find("PauseButton").guiTexture;
        pauseButton.pixelInset = new Rect(0, 0, Screen.width / 15f, Screen.width / 15f);

        pauseText = GameObject.Find("Paused").guiText;
        pauseText.fontSize = Mathf.RoundToInt(Screen.width / 8);

        pauseButton.gameObject.SetActive(false);
        pauseText.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The state checks are not exclusive: when this block or TapToStartActive sets state 1,
        // the play block below still runs in the same frame.
        if (stats.gameState == 5)
        {
            if (Input.touchCount > 0)
            {
                pauseText.gameObject.SetActive(false);
                stats.gameState = 1;
                Time.timeScale = 1;
            }
        }

        if (stats.gameState == 0)
        {
            TapToStartActive();
        }

        if (stats.gameState == 1)
        {
            // Escape discards the shared Communicator and returns to scene 0.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                stats.DestroyInstance();
                Application.LoadLevel(0);
            }

            // Either of the first two checks can set state 4; the remaining calls still run for
            // this frame, and the play block stops from the next frame on.
            CheckIfCarIsParked();
            CheckIfCrashed();
            CalculateAndPrintTime();
            RestartOnScreenButtonActive();
            ChangeCameraButtonActive();
        }

        if (stats.gameState == 4)
        {
            GameEndButtonsTouchDetection();
        }
    }

    // This function should be called from another script to initiate end of the level or crash scene and to take care of all GUI elements
    public void ShowGameEndMenu(bool isSuccess)     //true success, false otherwise
    {
        if (isSuccess)
        {
            missionEndText.text = "Complete";
            nextLevelButton.gameObject.SetActive(true);
        }
        else if (!isSuccess)
        {
            missionEndText.text = "Failed";
        }

        missionEndScreen.gameObject.SetActive(true);
        missionStars.gameObject.SetActive(true);
        missionEndText.gameObject.SetActive(true);
        missionEndTime.gameObject.SetActive(true);
        restartButton.gameObject.SetActive(true);
        mainMenuButton.gameObject.SetActive(true);
        // The final visibility of the next-level button follows isSuccess, whatever the branch
        // above did.
        nextLevelButton.gameObject.SetActive(isSuccess);
    }

    // Should be called only when user reaches the parking position or crashes
    // Checking tap detection for buttons that pop up when the module is parked ( restart, main menu or next level
    public void GameEndButtonsTouchDetection()
    {
        // Only the first touch is checked, and a button acts when that touch ends over it.
        if (Input.touchCount > 0)
        {
            // if restartButton is tapped restart current level
            if (restartButton.HitTest(Input.GetTouch(0).position))
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    stats.DestroyInstance();
                    Application.LoadLevel(Application.loadedLevelName);
                    // Returning keeps later buttons from also reacting to the same touch.
                    return;
                }
            }
            // if mainMenuButton is tapped start main menu level
            if (mainMenuButton.HitTest(Input.GetTouch(0).position))
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    stats.DestroyInstance();
                    Application.LoadLevel(0);
                    return;
                }
            }
            // if nextLevelButton is tapped jump to the next level. Level id = current level id + 1
            if (nextLevelButton.HitTest(Input.GetTouch(0).position))
            {
                // The next level is refused after a crash even if the button is hit.
                if (Input.GetTouch(0).phase == TouchPhase.Ended && stats.isCrashed == false)
                {
					stats.DestroyInstance();
					// Scene 35 wraps to scene 1; otherwise the next build index loads, e.g. scene
					// 12 loads 13.
					if(Application.loadedLevel != 35){
							Application.LoadLevel(Application.loadedLevel + 1); 
						}else{
							Application.LoadLevel(1);
						}
                    
                }
            }
        }
    }


    //If both triggers are triggered and the car is slower then 1 unit/s then the car is successfully parked && level is finished
    public void CheckIfCarIsParked()
    {
        if (stats.isRearTriggered && stats.isFrontTriggered && stats.carVelocity < 1)
        {
            //Save completition level for the player in case of success
            if(PlayerPrefs.GetInt("levelCompleted") < Application.loadedLevel + 1)
            {
                // levelCompleted holds the highest unlocked scene index. Finishing scene 5 stores
                // 6 unless a higher value is already saved, and ResizeLevelScreens compares its
                // button numbers against it.
                PlayerPrefs.SetInt("levelCompleted", Application.loadedLevel + 1);
            }
            PlayerPrefs.Save();

            // State 4 stops this check from repeating and hands Update to
            // GameEndButtonsTouchDetection; a timeScale of 0 freezes the car behind the end
            // screen.
            stats.gameState = 4;
            GameEndGuiActive();
            Time.timeScale = 0;
        }
    }

    //Check level of crash
    public void CheckIfCrashed()
    {
        // Icons match the exact crash count, and the activeSelf checks skip icons already on, so
        // at most one icon is switched on per frame.
        if (stats.crashCount == 1 && damage_1.gameObject.activeSelf == false)
        {
            damage_1.gameObject.SetActive(true);
        }
        else if (stats.crashCount == 2 && damage_2.gameObject.activeSelf == false)
        {
            damage_2.gameObject.SetActive(true);
        }
        else if (stats.crashCount == 3 && damage_3.gameObject.activeSelf == false)
        {
            damage_3.gameObject.SetActive(true);
        }
    
        // A crash ends the level the same way parking does; GameEndGuiActive then relabels the
        // result as a crash.
        if (stats.isCrashed)
        {
            stats.gameState = 4;
            GameEndGuiActive();
            Time.timeScale = 0;
        }
    }

    //Start the game when the user taps the screen
    public void TapToStartActive()
    {
        // The q key starts the level too, without a touch.
        if (Input.touchCount > 0 || Input.GetKeyUp("q"))
        {
            Debug.Log("caching Adss");
            Chartboost.CBBinding.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
            Chartboost.CBBinding.cacheInterstitial("Default");

            
            // Switches to play, swaps the start overlay for the in-game display and unfreezes
            // time.
            stats.tapTopStartPressed = true;
            stats.gameState = 1;
            tapToStartScreen.gameObject.SetActive(false);
            tapToStartText.gameObject.SetActive(false);
            timeElapsed.gameObject.SetActive(true);
            restartOnScreenButton.gameObject.SetActive(true);
            changeCamera.gameObject.SetActive(true);
            pauseButton.gameObject.SetActive(true);
            levelNumber.gameObject.SetActive(true);

            Time.timeScale = 1;
        }
    }

    //Calculate time in level end [Minute : second]. Second is rounded to the rounded value. Minute is not.
    public void CalculateAndPrintTime()
    {
        // Example: 125.6 seconds gives 2 minutes and 5.6 rounded to 6, shown as "2 : 6" with no
        // zero padding.
        timeElapsed.text = Mathf.FloorToInt(Time.timeSinceLevelLoad / 60) + " : " + Mathf.Round(Time.timeSinceLevelLoad % 60);
    }

    //Initiate all game end elemtens : buttons, tex and stars
    public void GameEndGuiActive()
    {
        missionEndScreen.gameObject.SetActive(true);
        // Shows the clock text as last printed by CalculateAndPrintTime.
        missionEndTime.text = timeElapsed.text;
        missionEndTime.gameObject.SetActive(true);

       
        //Asign end results - stars, text  depending on the completion time 
        if (Time.timeSinceLevelLoad < starTime_3)
        {
            missionStars.texture = stars[3];
            stats.numberOfStars = 3;
        }
        else if (Time.timeSinceLevelLoad < starTime_2)
        {
            missionStars.texture = stars[2];
            stats.numberOfStars = 2;
        }
        else if(Time.timeSinceLevelLoad < starTime_1)
        {
            missionStars.texture = stars[1];
            stats.numberOfStars = 1;
        }
        else if (Time.timeSinceLevelLoad > starTime_1)
        {
            missionStars.texture = stars[0];
            stats.numberOfStars = 0;
            missionEndText.text = "Too Slow";
        }

        // After a crash an interstitial is always shown and failCount is saved. Otherwise the ad
        // shows only while no ad-removal purchase is recorded; MainMenuController sets
        // isInappDone.
        if (stats.isCrashed)
        {
            missionEndText.text = "Crashed";
            Debug.Log("Showing Add...");
            Chartboost.CBBinding.showInterstitial("Default");
            stats.saveGame.failCount++;
            stats.SaveDataToFile();
            missionStars.texture = stars[0];
           
        }		 
		else if (stats.saveGame.isInappDone == false) {
			Chartboost.CBBinding.showInterstitial("Default");
		}
			

        missionStars.gameObject.SetActive(true);
        missionEndText.gameObject.SetActive(true);
        restartButton.gameObject.SetActive(true);
        mainMenuButton.gameObject.SetActive(true);
        // The next-level button appears only after a successful park.
        if (stats.isCrashed == false)
        {
            nextLevelButton.gameObject.SetActive(true);
        }

        // Time is rounded up to whole seconds, e.g. 41.2 is stored as 42.
        stats.completionTime = Mathf.CeilToInt(Time.timeSinceLevelLoad);
        stats.SaveDataToFile();
        
    } 
    
    /// <summary>
    /// Handles the in-game restart and pause buttons during play.
    /// </summary>
    public void RestartOnScreenButtonActive()
    {
        if (Input.touchCount > 0)
        {
            if (restartOnScreenButton.HitTest(Input.GetTouch(0).position))
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    stats.DestroyInstance();
                    Application.LoadLevel(Application.loadedLevelName);
                }
            }

            if (pauseButton.HitTest(Input.GetTouch(0).position))
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // State 5 with timeScale 0 pauses the game; Update resumes on a later touch.
                    stats.gameState = 5;
                    pauseText.gameObject.SetActive(true);
                    Time.timeScale = 0;
                }
            }
        }
    }

    public void ChangeCameraButtonActive()
    {
        if (Input.touchCount > 0)
        {
            if (changeCamera.HitTest(Input.GetTouch(0).position))
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // Each tap cycles the state 0, 1, 2 and back to 0.
                    stats.currentCameraState++;

                    if (stats.currentCameraState == 3)
                    {
                        stats.currentCameraState = 0;
                    }
                }
            }
        }

        // The view is reapplied every frame from the stored state by turning cameraTarget about
        // its vertical axis: 0 degrees for 0, 90 for 1 and -90 for 2.
        if (stats.currentCameraState == 1)
        {
            cameraTarget.transform.localEulerAngles = new Vector3(0, 90, 0);
        }
        else if (stats.currentCameraState == 2)
        {
            cameraTarget.transform.localEulerAngles = new Vector3(0, -90, 0);
        }
        else if (stats.currentCameraState == 3)
        {
            cameraTarget.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else if (stats.currentCameraState == 0)
        {
            cameraTarget.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

}
