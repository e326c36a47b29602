using UnityEngine;

/// <summary>
/// The steering wheel. While a touch is on the wheel, angle is that touch's clockwise angle in
/// degrees around the wheel's centre, from straight up; with no touch on it, angle is 0.
/// </summary>
public class rotatingGuiTexture : MonoBehaviour
{
	public float angle;

	void Update ()
	{
		angle = 0;
		for (int i = 0; i < Input.touchCount; i++) {
			Vector2 touch = Input.GetTouch (i).position;
			if (guiTexture.HitTest (touch)) {
				Rect wheel = guiTexture.GetScreenRect ();
				angle = Mathf.Atan2 (touch.x - (wheel.x + wheel.width / 2), touch.y - (wheel.y + wheel.height / 2)) * Mathf.Rad2Deg;
			}
		}
	}
}
