/*
 * Drives a wheel-collider car from on-screen touch buttons, publishing its speed and reading game
 * state through the shared Communicator. Each LateUpdate shows or hides the touch GUI by game
 * state, derives engine RPM and picks a gear, then turns touches on the accelerator, gear and
 * brake textures into wheel torque, braking and a forward/reverse flip. The steering angle comes
 * from a rotatingGuiTexture on the steering object, and a keyboard path overrides steering and
 * torque in the Windows editor. The gear index picks a ratio, while a separate ±1 direction value
 * gives the sign of the torque.
 */
using UnityEngine;
using System;

public class CarScript : MonoBehaviour
{
	
	public WheelCollider FrontLeftWheel;
	public WheelCollider FrontRightWheel;
	public WheelCollider RearLeftWheel;
	public WheelCollider RearRightWheel;
	
	public float EngineTorque = 600.0f;
	public float MaxEngineRPM = 3000.0f;
	public float MinEngineRPM = 1000.0f;
	/// <summary>
	/// Indexed by CurrentGear every frame for RPM and torque, so it needs at least one entry.
	/// </summary>
	public float[] GearRatio;
	/// <summary>
	/// Index into GearRatio, chosen by ShiftGears.
	/// </summary>
	public int CurrentGear = 0;
	public float EngineRPM;

	public GameObject steering;
	public float angle;
	public float turnMultiplier;

	public GUITexture gearHead; 
	public Texture gearHeadReverse;
	/// <summary>
	/// Not a gear index: 1 drives forward, -1 reverse, and it multiplies every touch torque value.
	/// </summary>
	public int currentGear = 1;

	public GUITexture accelerator;
	public GUITexture brake;
	/// <summary>
	/// 1 while accelerating and 0 while braking; a factor in both torque and the brake's target
	/// velocity.
	/// </summary>
	public float move = 1f;

	public GameObject COG;

	private Communicator stats;

	public GameObject rearLightLeft;
	public GameObject rearLightRight;

	public AudioClip skidSound;
	private AudioSource skidSoundSource;

	public Boolean useKeyboard = false;
		
	
	void Start()
	{
		stats = Communicator.GetInstance ();

		// Moves the rigidbody's center of mass to the COG child; LateUpdate sets it again each
		// frame so moving COG takes effect.
		rigidbody.centerOfMass = COG.transform.localPosition;

		// Button sizes scale with the screen, e.g. on 1300 by 700 the gear button is about 99 by
		// 140 pixels.
		gearHead.pixelInset = new Rect (0, 0, Screen.width / 13.15f, Screen.height / 5.0f);
		brake.pixelInset = new Rect (0, 0, Screen.width / 7.5f, Screen.height / 5.0f);
		accelerator.pixelInset = new Rect (0, 0, Screen.width / 7.5f, Screen.height / 2.5f);

		skidSoundSource = gameObject.AddComponent<AudioSource>();
		skidSoundSource.clip = skidSound;
		skidSoundSource.loop = true;
		skidSoundSource.volume = 0.6f;
		skidSoundSource.playOnAwake = false;
    }

    void LateUpdate() 
	{
		// playing the skid sound whenever car is skidding
		if(stats.playSkidSound && !skidSoundSource.isPlaying)
		{
			// The isPlaying check keeps the looping clip from restarting every frame.
			skidSoundSource.Play();
		} else if(!stats.playSkidSound)
		{
			skidSoundSource.Stop();
		}

		// Published for other scripts through Communicator, which only stores it.
		stats.carVelocity = gameObject.rigidbody.velocity.magnitude;

		// hide all the GUI stuff if game is completed
		if (stats.gameState == 4) {

			gearHead.gameObject.SetActive(false);
			accelerator.gameObject.SetActive(false);
			brake.gameObject.SetActive(false);
			steering.gameObject.SetActive(false);
		} 

		// show the GUI at start of each level
		if (stats.gameState == 1 && stats.tapTopStartPressed && !stats.isPaused && !gearHead.gameObject.activeSelf) {

			// Reached only while the gear button is inactive, so the GUI is re-enabled once after
			// being hidden, not every frame.
			gearHead.gameObject.SetActive(true);
			accelerator.gameObject.SetActive(true);
			brake.gameObject.SetActive(true);
			steering.gameObject.SetActive(true);
		}

		rigidbody.centerOfMass = COG.transform.localPosition;

		// calculating steering
		angle = steering.GetComponent<rotatingGuiTexture>().angle;

		// calculating drag
		rigidbody.drag = rigidbody.velocity.magnitude / 250;

		// calulcating engine RPM
		EngineRPM = (FrontLeftWheel.rpm + FrontRightWheel.rpm) / 2 * GearRatio[CurrentGear];
		// Runs after EngineRPM is set, so the torque below already uses the gear it chooses.
		ShiftGears();

		// set audio pitch depending on velocity
		audio.pitch = 0.2f + rigidbody.velocity.magnitude * 0.03f;
		// Pitch grows 0.03 per unit of speed from 0.2, e.g. speed 20 gives 0.8, and is held at 1
		// from about 26.7 upward.
		if (audio.pitch > 1)
		{
			audio.pitch = 1;
		}

		// mute audio if game completed
		if (stats.gameState == 4) 
		{
			audio.volume = 0;
		}

		// moving car with GUI
		if(Input.touchCount > 1) 
		{
			// Car movement
			if(accelerator.HitTest(Input.GetTouch(1).position))
			{
				move = 1; 
				// Lifts the freeze the brake applies below 1 unit/s, so the car can move off
				// again.
				rigidbody.constraints = RigidbodyConstraints.None;
				// Torque per wheel is EngineTorque over the current ratio times direction, e.g.
				// 600 with ratio 2 in reverse gives -300.
				FrontRightWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * move * currentGear;
				FrontLeftWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * move * currentGear;
				RearLeftWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * move * currentGear;
				RearRightWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * move * currentGear;
			}

			// gear shift
			if(gearHead.HitTest(Input.GetTouch(1).position))
			{
				// Flips only when the touch ends, so holding the button toggles once rather than
				// every frame.
				if(Input.GetTouch(1).phase == TouchPhase.Ended)
				{
					currentGear =  -1 * currentGear;
					if(currentGear == 1)
					{
						// Camera state 0 goes with forward and 3 with reverse; other scripts read
						// it through Communicator.
						stats.currentCameraState = 0;
					}else if (currentGear == -1)
					{
						stats.currentCameraState = 3;
					}
					// Passing the field by ref leaves the previous texture in gearHeadReverse, so
					// the next press swaps back.
					SwapTextures(ref gearHead, ref gearHeadReverse);
				}
			}

			// brake
			if(brake.HitTest(Input.GetTouch(1).position))
			{
				move = 0; 
				// With move at 0 the target velocity is a zero vector, so the Lerp below removes
				// 10% of the velocity per frame, e.g. 10 becomes 9, then 8.1.
				var vel = transform.forward * currentGear * EngineTorque * move;
				if (rigidbody.velocity.magnitude < 1f)
				{
					// Below 1 unit/s the body is frozen outright, since the Lerp alone only
					// approaches zero.
					rigidbody.constraints = RigidbodyConstraints.FreezeAll;
				}
				else {
					rigidbody.velocity = new Vector3(Mathf.Lerp(rigidbody.velocity.x, vel.x, 0.1f), Mathf.Lerp(rigidbody.velocity.y, vel.y, 0.1f), Mathf.Lerp(rigidbody.velocity.z, vel.z, 0.1f));
				}
				// This touch-1 brake clears only the rear wheels' torque; the touch-0 brake below
				// clears all four.
				RearLeftWheel.motorTorque = 0;
				RearRightWheel.motorTorque = 0;
				if(!rearLightLeft.activeSelf)
				{
					TurnOnRearLights();
				}
			}
			// The lights go off only when the braking touch lifts while still over the brake.
			if(brake.HitTest(Input.GetTouch(1).position))
			{
				if(Input.GetTouch(1).phase == TouchPhase.Ended)
				{
					TurnOffRearLights();
				}
			}
		}


		// Touch 0 is processed after touch 1, so when they disagree, e.g. one on the accelerator
		// and one on the brake, touch 0's writes are the ones kept.
		if(Input.touchCount > 0)
		{
			// Car movement
			if(accelerator.HitTest(Input.GetTouch(0).position))
			{
				move = 1; 
				rigidbody.constraints = RigidbodyConstraints.None;
				FrontLeftWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * move * currentGear;
				FrontRightWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * move * currentGear;
				RearLeftWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * move * currentGear;
				RearRightWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * move * currentGear;
			}

			// gear shift
			if(gearHead.HitTest(Input.GetTouch(0).position))
			{
				if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					currentGear =  -1 * currentGear;
					if(currentGear == 1)
					{
						stats.currentCameraState = 0;
					}else if (currentGear == -1)
					{
						stats.currentCameraState = 3;
					}
					SwapTextures(ref gearHead, ref gearHeadReverse);
				}
			}

			// brake
			if(brake.HitTest(Input.GetTouch(0).position))
			{
				move = 0; 
				var vel = transform.forward * currentGear * EngineTorque * move;
				if (rigidbody.velocity.magnitude < 1f)
				{
					rigidbody.constraints = RigidbodyConstraints.FreezeAll;
				}
				else {
					rigidbody.velocity = new Vector3(Mathf.Lerp(rigidbody.velocity.x, vel.x, 0.1f), Mathf.Lerp(rigidbody.velocity.y, vel.y, 0.1f), Mathf.Lerp(rigidbody.velocity.z, vel.z, 0.1f));
				}
				FrontLeftWheel.motorTorque = 0;
				FrontRightWheel.motorTorque = 0;
				RearLeftWheel.motorTorque = 0;
				RearRightWheel.motorTorque = 0;
				if(!rearLightLeft.activeSelf)
				{
					TurnOnRearLights();
				}
			}
			if(brake.HitTest(Input.GetTouch(0).position))
			{
				if(Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					TurnOffRearLights();
				}
			}
		}
		// still touch
		if(Input.touchCount > 1)
		{
			// Torque is cut unless some touch is on the accelerator; with two touches, both must
			// miss it.
			if(!accelerator.HitTest(Input.GetTouch(1).position))
			{
				if(!accelerator.HitTest(Input.GetTouch(0).position))
				{
					FrontLeftWheel.motorTorque = 0;
					FrontRightWheel.motorTorque = 0;
					RearLeftWheel.motorTorque = 0;
					RearRightWheel.motorTorque = 0;
				}
			}
		} else if(Input.touchCount > 0)
		{
			if(!accelerator.HitTest(Input.GetTouch(0).position))
			{
				FrontLeftWheel.motorTorque = 0;
				FrontRightWheel.motorTorque = 0;
				RearLeftWheel.motorTorque = 0;
				RearRightWheel.motorTorque = 0;
			}
		}else if(Input.touchCount == 0)
		{
			// With no touches the car coasts with zero torque.
			FrontLeftWheel.motorTorque = 0;
			FrontRightWheel.motorTorque = 0;
			RearLeftWheel.motorTorque = 0;
			RearRightWheel.motorTorque = 0;
		}

		// Maps the steering texture's rotation onto a wheel angle, e.g. 90 degrees with
		// turnMultiplier 40 gives 10.
		FrontLeftWheel.steerAngle = turnMultiplier * (angle/360);
		FrontRightWheel.steerAngle = turnMultiplier * (angle/360);

		// desktop testing
		if (Application.platform == RuntimePlatform.WindowsEditor && useKeyboard) 
		{
			// Runs after the touch code, so in the Windows editor with useKeyboard set, the axes
			// replace its steering and torque each frame.
			FrontLeftWheel.steerAngle = turnMultiplier * Input.GetAxis("Horizontal");
			FrontRightWheel.steerAngle = turnMultiplier * Input.GetAxis("Horizontal");
		
			// No direction sign here: the Vertical axis's own sign picks forward or reverse.
			FrontLeftWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * Input.GetAxis("Vertical");
			FrontRightWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * Input.GetAxis("Vertical");
			RearLeftWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * Input.GetAxis("Vertical");
			RearRightWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * Input.GetAxis("Vertical");
		}
		

	}
	
	public void ShiftGears()
	{
		int AppropriateGear;
		// At or above the maximum, takes the lowest-index ratio that brings front-left wheel RPM
		// times ratio under it, e.g. ratios 4, 2, 1 and wheel RPM 1000 give 4000, then gear 1 at
		// 2000; if none fits, the gear is kept.
		if ( EngineRPM >= MaxEngineRPM ) {
			AppropriateGear = CurrentGear;
			
			for ( int i = 0; i < GearRatio.Length; i ++ ) {
				if ( FrontLeftWheel.rpm * GearRatio[i] < MaxEngineRPM ) {
					AppropriateGear = i;
					break;
				}
			}
			
			CurrentGear = AppropriateGear;
		}
		
		// At or below the minimum, searches from the last ratio down for the first that lifts
		// front-left wheel RPM times ratio above it, keeping the gear if none does.
		if ( EngineRPM <= MinEngineRPM ) {
			AppropriateGear = CurrentGear;
			
			for ( int j = GearRatio.Length-1; j >= 0; j -- ) {
				if ( FrontLeftWheel.rpm * GearRatio[j] > MinEngineRPM ) {
					AppropriateGear = j;
					break;
				}
			}
			
			CurrentGear = AppropriateGear;
		}
	}

	/// <summary>
	/// Works by ref so the caller's second variable ends up holding the texture taken off the
	/// GUITexture.
	/// </summary>
	public void SwapTextures(ref GUITexture x, ref Texture y)
	{
		Texture temp = x.texture;
		x.texture = y;
		y = temp;
	}

	public void TurnOnRearLights()
	{
		rearLightLeft.gameObject.SetActive(true);
		rearLightRight.gameObject.SetActive(true);
	}
	public void TurnOffRearLights()
	{
		rearLightLeft.gameObject.SetActive(false);
		rearLightRight.gameObject.SetActive(false);
	}
}
