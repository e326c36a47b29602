// Stand-in for the Unity engine's GUI, audio and physics components: they hold what the scripts
// set; nothing is drawn, played or simulated.
namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class GUITexture : Component
	{
		public Rect pixelInset;
		public Texture texture;
		public Color color = new Color (0.5f, 0.5f, 0.5f, 0.5f);

		// In screen pixels: the transform's position as a fraction of the screen, plus pixelInset.
		public Rect GetScreenRect ()
		{
			Vector3 position = transform.position;
			return new Rect (position.x * Screen.width + pixelInset.x, position.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}

		public bool HitTest (Vector2 screenPosition)
		{
			return GetScreenRect ().Contains (screenPosition);
		}
	}

	public class GUIText : Component
	{
		public string text = "";
		public int fontSize;
		public Vector2 pixelOffset;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1;
		public float pitch = 1;
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}
	}

	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		Vector3 bodyVelocity;
		public Vector3 centerOfMass;
		public float drag;
		public RigidbodyConstraints constraints;

		// A body frozen on every axis doesn't move.
		public Vector3 velocity {
			get { return constraints == RigidbodyConstraints.FreezeAll ? Vector3.zero : bodyVelocity; }
			set { bodyVelocity = value; }
		}
	}

	public class Collider : Component
	{
	}

	public class WheelCollider : Collider
	{
		public float rpm;
		public float motorTorque;
		public float steerAngle;
	}

	public class Collision
	{
		public Collider collider;
	}
}
