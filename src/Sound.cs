using UnityEngine;

public class Sound : MonoBehaviour
{
	public enum Button
	{
		Default
	}

	public enum Others
	{
		Scored,
		Collect
	}

	public static Sound instance;

	public AudioSource audioSource;

	public AudioClip[] buttonClips;

	public AudioClip[] otherClips;

	private void Awake()
	{
		Sound.instance = this;
	}

	public void PlayButton(Sound.Button type)
	{
		this.audioSource.PlayOneShot(this.buttonClips[(int)type]);
	}

	public void Play(Sound.Others type, float volume)
	{
		this.audioSource.PlayOneShot(this.otherClips[(int)type], volume);
	}
}
