using UnityEngine;

/// <summary>
/// A gem between bricks; it travels and is removed as a Brick does.
/// </summary>
public class Ruby : MonoBehaviour
{
	private void FixedUpdate()
	{
		if (GameManager.instance.IsPlaying())
		{
			this.transform.MoveLocalZ(-Pipe.MOVE_SPEED);
		}
	}

	private void Update()
	{
		if (this.transform.position.z < -12f)
		{
			Destroy(this.gameObject);
		}
	}
}
