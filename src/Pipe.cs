using UnityEngine;

/// <summary>
/// A tunnel segment; GameManager moves and recycles it.
/// </summary>
public class Pipe : MonoBehaviour
{
	// Distance that pipes, bricks and gems travel in each FixedUpdate.
	public static float MOVE_SPEED = 0.5f;
}
