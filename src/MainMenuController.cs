/*
 * Drives the main menu across two screens tracked by gameState: the button menu and the
 * level-selection grid. Start initialises in-app billing, loads the shared Communicator and sizes
 * elements from the screen. After an ad-removal purchase, the play button keeps its scene size and
 * the removeAds button is blanked. LateUpdate quits on Escape and routes touches to the handler
 * for the current screen. A button acts when the first touch ends over it.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {

	Communicator stats;

	//Main menu buttons

	public GUITexture play;
    public GUITexture rate;
	public GUITexture moreGames;
	public GUITexture removeAds;

	public GUITexture mainMenuGUI;
	public GameObject levels;
	public GUITexture backButton;

	/// <summary>
	/// Starts at 0, so the menu buttons respond first; it is set to 1 while the level grid is
	/// shown.
	/// </summary>
	int gameState;	//0-mainMenu, 1-level

    public GUITexture background;

	private string Key = "YOUR_GOOGLE_PLAY_LICENSE_KEY"; 
	
	void Start () {

		IABAndroid.init(Key);//初始化

		stats = Communicator.GetInstance();//gave saved instance
		
		// Asign postitions and sizes of GUI elements depending on the screen resolution
		if (stats.saveGame.isInappDone == false) {
			// Sized only when no purchase is recorded; otherwise the inset set in the scene is
			// kept.
			play.pixelInset = new Rect (0, 0, Screen.width / 4.8192f, Screen.height / 6.751f);
		} 
        rate.pixelInset = new Rect(0, 0, Screen.width / 4.8192f, Screen.height / 6.751f);
		moreGames.pixelInset = new Rect (0, 0, Screen.width / 4.8192f, Screen.height / 6.751f);
		mainMenuGUI.pixelInset = new Rect (0, 0, Screen.width / 5.1063f, Screen.height / 1.28f);
		// Square, using width/7.5 for both sides, e.g. 256 at 1920 wide.
		removeAds.pixelInset = new Rect (0, 0, Screen.width / 7.5f, Screen.width / 7.5f);
		if (stats.saveGame.isInappDone) {
			removeAds.texture = null;
		}
		backButton.pixelInset = new Rect(0, 0, Screen.width / 15f, Screen.width / 15);
        background.pixelInset = new Rect(0, 0, Screen.width, Screen.height);

	}

	// Update is called once per frame
	void Update () {


	}

	void LateUpdate () {

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }

		// Checking touchCount first lets the handlers call GetTouch(0) without a missing touch.
		if (Input.touchCount > 0) {
            if (gameState == 0)
            {
				MainMenuButtonActive();
			}
			if(gameState == 1){
				BackButtonActive();
			}
		}
	}

	//Main menu button tap detection
	void MainMenuButtonActive () {
		if (play.HitTest (Input.GetTouch (0).position)) {
			if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				// Hides the menu and shows the level grid, so LateUpdate then sends touches to
				// BackButtonActive.
				play.gameObject.SetActive(false);
				levels.SetActive(true);
				backButton.gameObject.SetActive(true);
				mainMenuGUI.gameObject.SetActive(false);
				removeAds.gameObject.SetActive(false);
				gameState = 1;
			}
		}

        if (rate.HitTest(Input.GetTouch(0).position))
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.carparking");
            }
        }
        if (moreGames.HitTest(Input.GetTouch(0).position))
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
            }
        }
        if (removeAds.HitTest(Input.GetTouch(0).position))
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
				// A purchase removes the ads for good: it is saved, and the button loses its texture as in Start.
				if (IABAndroid.purchaseProduct("remove_ads")) {
					stats.saveGame.isInappDone = true;
					stats.SaveDataToFile();
					removeAds.texture = null;
				}
            }
        }

    }

	/// <summary>
	/// Reverses the screen swap made by MainMenuButtonActive and returns gameState to 0.
	/// </summary>
	void BackButtonActive () {
		if (backButton.HitTest (Input.GetTouch (0).position)) {
			if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				play.gameObject.SetActive(true);
				levels.SetActive(false);
				backButton.gameObject.SetActive(false);
				mainMenuGUI.gameObject.SetActive(true);
				removeAds.gameObject.SetActive(true);
				gameState = 0;
			}
		}
	}
}
