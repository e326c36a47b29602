/*
 * Turns this object smoothly toward an active object tagged "direction". Update refreshes the
 * tagged list each frame, and LateUpdate, which runs after it, picks the target and rotates.
 */
using UnityEngine;

public class DirectionalArrowScript : MonoBehaviour
{
	
	private Transform Target;
	private GameObject[] targets;
	public float damping;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		targets = GameObject.FindGameObjectsWithTag("direction");
	}
	
	void LateUpdate ()
	{
		// When several are active the last in the array wins; when none is, Target keeps the
		// previous choice if that object still exists.
		for(int i = 0;i<targets.Length;i++)
		{
			if(targets[i].gameObject.activeSelf)
			{
				Target = targets[i].transform;
			}
			
		} 
		if(Target)
		{
			var rot = Quaternion.LookRotation(Target.position - transform.position);
			// Moves deltaTime times damping of the way each frame, e.g. damping 2 at 60 frames per
			// second turns about 3% toward the target.
			transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * damping);
		}
	}
}
