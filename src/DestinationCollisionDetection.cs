/*
 * Tracks whether the car's front and rear colliders are inside the destination, with one instance
 * on a trigger named "FrontCollider" and another on "RearCollider". Each sets its own Communicator
 * flag when the matching car collider enters and clears it when that collider leaves; other
 * pairings change nothing.
 */
using UnityEngine;

public class DestinationCollisionDetection : MonoBehaviour 
{
	Communicator stats;

	// Use this for initialization
	void Start () {
	
		stats = Communicator.GetInstance ();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
		// Logs every entering object's name, matched or not.
		Debug.Log (other.gameObject.name);
		if (other.gameObject.name == "FrontCarCollider" && this.gameObject.name == "FrontCollider") {

			stats.isFrontTriggered = true;

		} else if(other.gameObject.name == "RearCarCollider" && this.gameObject.name == "RearCollider")
		{
			stats.isRearTriggered = true;

		}


	}
	void OnTriggerExit(Collider other)
	{
		// Clears a flag only if it is currently set.
		if (other.gameObject.name == "FrontCarCollider" && this.gameObject.name == "FrontCollider" && stats.isFrontTriggered) {
			
			stats.isFrontTriggered = false;
			
		} 
		else if(other.gameObject.name == "RearCarCollider" && this.gameObject.name == "RearCollider" && stats.isRearTriggered)
		{
			stats.isRearTriggered = false;
			
		}
	}

}
