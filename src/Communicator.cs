/*
 * Holds state shared between scripts as one lazily created instance: game state, start and pause
 * flags, trigger and crash results, car speed, camera state and the loaded save data. The first
 * GetInstance loads save data through FileManager, writing a fresh GameStats to disk when nothing
 * can be read back. Per-level results are copied into the save object and written out by
 * SaveDataToFile.
 */
using UnityEngine;

public class Communicator
{
	public static Communicator instance;

	public GameStats saveGame;

	public int level;
	public int gameState;

	public bool isFrontTriggered = false;
	public bool isRearTriggered = false;

	public bool tapTopStartPressed = false;
	public bool isPaused = false;

	public float carVelocity;		// magitude of car (to be used for skid sound)

	public bool isCrashed = false;

	public int crashCount;
	public int numberOfStars;
	public int completionTime;
	
	public int currentCameraState;
	
	public bool playSkidSound;

	Communicator()
	{

	}

	public static Communicator GetInstance()
	{
		if(instance == null)
		{
			instance = new Communicator();		
			instance.LoadDataFromFile();
		}
		return instance;
	}

	// kind of garbage collector, to be called in mainmenu when game sesstion completes
	public void DestroyInstance()
	{
		// Once cleared, the next GetInstance builds a new instance with default fields and reloads
		// save data from the file.
		instance = null;
	}
	
	public void SaveDataToObject()
	{
		// Stores the current level's results at index level, so level must be a valid index into
		// both collections.
		saveGame.completionTime[level] = completionTime;
		
		saveGame.numberOfStars[level] = numberOfStars;
	}
	
	public void SaveDataToFile()
	{
		SaveDataToObject();
		
		// Copies this level's results first, then writes the whole save object.
		Assets.Scripts.FileManager.getInstance().InserToFile(saveGame);
	}

	public void LoadDataFromFile()
	{

		GameStats stats = Assets.Scripts.FileManager.getInstance().fetchStats();
		if( stats == null)
		{
			// A missing, empty or unreadable file all end here, and the fresh object is written
			// straight back.
			saveGame = new GameStats();
			
			Assets.Scripts.FileManager.getInstance().InserToFile(saveGame);
		}
		else
		{
			saveGame = Assets.Scripts.FileManager.getInstance().fetchStats();
		}
		
		
	}
	
}
