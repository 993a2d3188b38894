using Bravivio;
using UnityEngine;

/// <summary>
/// The ball: it collects gems, breaks on a brick unless in super status, and shows the selected
/// ball.
/// </summary>
public class Player : MonoBehaviour
{
	public Material[] ballMaterials;

	private bool super;

	private void OnEnable()
	{
		this.ShowBall();
	}

	public void ShowBall()
	{
		this.GetComponent<Renderer>().material = this.ballMaterials[Utils.GetSelectedBallIndex()];
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<Ruby>() != null)
		{
			Destroy(other.gameObject);
			GameManager.instance.OnCollectRuby();
		}
		else if (other.GetComponent<Brick>() != null && !this.super)
		{
			this.gameObject.SetActive(false);
			GameManager.instance.OnPlayerBreak();
		}
	}

	/// <summary>
	/// Shows the ball again and lets it pass through bricks for two seconds.
	/// </summary>
	public void SuperStatus()
	{
		this.gameObject.SetActive(true);
		this.super = true;
		Timer.Schedule(this, 2f, delegate
		{
			this.super = false;
		});
	}
}
