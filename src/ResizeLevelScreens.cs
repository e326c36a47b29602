/*
 * Sets up one level-select button and sizes it and its label to the screen. It turns the button
 * green when its number is within the levelCompleted preference that GameController raises on
 * success. Only a green button loads its level when tapped.
 */
using UnityEngine;

public class ResizeLevelScreens : MonoBehaviour {

    Communicator stats;

	// Use this for initialization
	void Start () {
        // Makes sure level 1 is unlocked on the first run.
        if (PlayerPrefs.GetInt("levelCompleted") < 1)
        {
            PlayerPrefs.SetInt("levelCompleted", 1);
            PlayerPrefs.Save();
        }
        
        // The child label must hold an integer; a button labelled 3 turns green when
        // levelCompleted is 4.
        if (int.Parse(transform.GetComponentInChildren<GUIText>().text) <= PlayerPrefs.GetInt("levelCompleted"))
        {
            guiTexture.color = Color.green;
        }
        

        stats = Communicator.GetInstance();

        gameObject.guiTexture.pixelInset = new Rect(0, 0, Screen.width / 15f, Screen.width / 15f);

        // An x offset of 10, 6 or 4 set in the scene picks a screen-relative offset; any other
        // value keeps its offset.
        if (transform.GetChild(0).gameObject.guiText.pixelOffset.x == 10)
        {
            transform.GetChild(0).gameObject.guiText.pixelOffset = new Vector2(Screen.width / 48f, Screen.width / 48f);
        }
        else if (transform.GetChild(0).gameObject.guiText.pixelOffset.x == 6)
        {
            transform.GetChild(0).gameObject.guiText.pixelOffset = new Vector2(Screen.width / 80f, Screen.width / 48f);
        }
        else if (transform.GetChild(0).gameObject.guiText.pixelOffset.x == 4)
        {
            transform.GetChild(0).gameObject.guiText.pixelOffset = new Vector2(Screen.width / 120f, Screen.width / 48f);
        }
              
        transform.GetChild(0).gameObject.guiText.fontSize = Mathf.RoundToInt(Screen.width / 60f);

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void LateUpdate() {
        if (Input.touchCount > 0)
        {
            if (guiTexture.HitTest(Input.GetTouch(0).position))
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended && guiTexture.color == Color.green)
                {
                    // The scene to load is the object's name parsed as an integer, not the label
                    // text.
                    Application.LoadLevel(int.Parse(GetComponent<Transform>().gameObject.name));
                }
            }
        }
    }
}
