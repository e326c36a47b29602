using UnityEngine;

public class InitializeChartBoost : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Init runs every time this object is enabled. OnDisable destroys the plugin, so the two calls
	/// stay paired.
	/// </summary>
	void OnEnable () {
		Chartboost.CBBinding.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
		
	}
	
	// Ensure we handle the pause event and set this in the Chartboost plugin
	// The plugin will then do the right things to ensure the video is closed down if needed and to pause audio if needed
	// You should call this even if you don't use video ads
	void OnApplicationPause (bool paused) {
		Chartboost.CBBinding.pause(paused);
	}
	
	// Call destroy during OnDisable to ensure we are cleaning up and removing any safe frame views that may be around from a video that wasn't fully dismissed
	void OnDisable() {
		Chartboost.CBBinding.destroy();
	}
}
