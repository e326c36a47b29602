/*
 * Opens the way to the next checkpoint once the car reaches this one: when the car's front or rear
 * collider enters the trigger, the linked checkpoint is activated and this one is destroyed. A
 * checkpoint with no next checkpoint set ignores the car and stays in place.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour 
{
	Communicator stats;
	public GameObject nextCheckPoint;

	// Use this for initialization
	void Start () 
	{
		stats = Communicator.GetInstance ();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnTriggerEnter(Collider other)
	{
		if (nextCheckPoint != null) {
						if (other.gameObject.name == "FrontCarCollider" || other.gameObject.name == "RearCarCollider") {
								nextCheckPoint.gameObject.SetActive (true);
								Destroy (this.gameObject);
						}
				}
	}

}
