/*
 * Counts the car's crashes into objects tagged "Crasher", playing a hit sound for each counted
 * one. Collisions within one second of the last counted crash are ignored, and reaching three
 * crashes sets Communicator's isCrashed flag.
 */
using UnityEngine;

public class CrashDetector : MonoBehaviour
{
		Communicator stats;

		float lastCrashTime;

		public AudioClip hitSound;
		private AudioSource hitSoundSource;
		


		// Use this for initialization

		void Start () 
		{
		stats = Communicator.GetInstance ();
		

		hitSoundSource = gameObject.AddComponent<AudioSource> ();
		hitSoundSource.clip = hitSound;
		hitSoundSource.loop = false;
		hitSoundSource.playOnAwake = false;
	}
	
	// Update is called once per frame
	void Update () {
	
		}

		void OnCollisionEnter (Collision other)
		{
	
		    // lastCrashTime starts at 0, so hits in the first second after the level loads are not
		    // counted either.
		    if (other.collider.tag == "Crasher" && Time.timeSinceLevelLoad > (lastCrashTime + 1)) {
					hitSoundSource.Play();
					stats.crashCount ++;
					lastCrashTime = Time.timeSinceLevelLoad;
					// Equality means the flag is set once, on the third counted crash.
					if (stats.crashCount == 3) {
							stats.isCrashed = true;

					}

			}
	
		}

}
