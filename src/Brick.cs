/*
 * Obstacle ring that travels toward the player along negative z on each physics step while the
 * game is playing. Depending on its randomly chosen type it stays still, spins one way, or swings
 * back and forth. It calls onPassed once when it passes the player and destroys itself further
 * back. GameManager sets colorIndex and onPassed before Start runs.
 */
using System;
using UnityEngine;

public class Brick : MonoBehaviour
{
	public enum RotateType
	{
		Static,
		TwoWay,
		OneWay
	}
	public bool noOneWay;

	private float oneWaySpeed = 0.8f;
	private float twoWaySpeed = 1.5f;

	private Brick.RotateType rotateType;

	private bool clockwise = true;

	[HideInInspector]
	public int colorIndex;
	public Material [] materials;
	public Renderer[] renderers;
	public Action onPassed;
	private bool scored;

	void Start()
	{
		// Range(-3, 3) over ints yields -3 to 2, so the starting angle is one of -60, -40, -20, 0,
		// 20 or 40 degrees.
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(-3, 3) * 20));
		// With noOneWay the range is 0 to 1, giving only Static or TwoWay; otherwise all three
		// types are possible.
		rotateType = (Brick.RotateType)UnityEngine.Random.Range(0, noOneWay ? 2 : 3);
		clockwise = UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f;
		foreach (var renderer in renderers) {
			renderer.material = materials[colorIndex];
		}
	}

    void FixedUpdate()
	{
        // Below score 15 every brick holds still. At each multiple of 10, every brick rolls a coin
        // independently on each physics step while the score stays there, so the last roll before
        // the score moves is the one that sticks.
        if (GameManager.instance.Score < 15)
		{
			oneWaySpeed = 0;
			twoWaySpeed = 0;
        }
		else
		{
            if (GameManager.instance.Score % 10 == 0)
            {
				if(UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f)
				{
					oneWaySpeed = 0.8f;
					twoWaySpeed = 1.5f;
				}
				else
				{
					oneWaySpeed = 0;
					twoWaySpeed = 0;
				}
            }
        }
		if (GameManager.instance.IsPlaying()) {
			if (rotateType == Brick.RotateType.OneWay) {
				transform.Rotate(0, 0, clockwise ? -1f * oneWaySpeed : oneWaySpeed);
			} else {
				if (rotateType == Brick.RotateType.TwoWay) {
					Quaternion rot = transform.localRotation;
					// For a pure z rotation the quaternion z equals sin(angle/2), so a magnitude
					// over 0.5 means past about 60 degrees. The direction then flips back, keeping
					// the swing near plus or minus 60.
					if (System.Math.Abs(rot.z) > 0.5f) {
						clockwise = transform.localRotation.z > 0;
					}
					transform.Rotate(0, 0, clockwise ? -1f * twoWaySpeed : twoWaySpeed);
				}
			}
			transform.MoveLocalZ(-Pipe.MOVE_SPEED);
		}
	}

	void Update()
	{
		Vector3 pos = transform.position;
		if (pos.z < -12f) {
			Destroy(gameObject);
			return;
		}
		// The scored flag limits the callback to one call per brick, even though the position test
		// stays true on later frames.
		if (transform.position.z < -1f && !scored && GameManager.instance.IsPlaying ()) {
			if (this.onPassed != null) {
				this.onPassed();
			}
			scored = true;
		}
	}
}
