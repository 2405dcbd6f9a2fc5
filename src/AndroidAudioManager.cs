using UnityEngine;

/// <summary>
/// Holds the sound effects and plays them on a persistent object. AudioManager reads the clips by name.
/// </summary>
public class AndroidAudioManager : MonoBehaviour
{
	public static AndroidAudioManager instance;

	public AudioClip collision;
	public AudioClip click;
	public AudioClip boom;
	public AudioClip Coin;
	public AudioClip laser;
	public AudioClip bulletAdd;

	private AudioSource audioSource;

	static AndroidAudioManager()
	{
		GameObject container = new GameObject("android_audio_manager");
		DontDestroyOnLoad(container);
		instance = container.AddComponent<AndroidAudioManager>();
	}

	/// <summary>
	/// Loads the clips from Resources/Sounds, once.
	/// </summary>
	public void init()
	{
		if (audioSource != null)
			return;
		audioSource = gameObject.AddComponent<AudioSource>();
		collision = Resources.Load<AudioClip>("Sounds/collision");
		click = Resources.Load<AudioClip>("Sounds/click");
		boom = Resources.Load<AudioClip>("Sounds/boom");
		Coin = Resources.Load<AudioClip>("Sounds/Coin");
		laser = Resources.Load<AudioClip>("Sounds/laser");
		bulletAdd = Resources.Load<AudioClip>("Sounds/bulletAdd");
	}

	public void PlaySound(AudioClip clip)
	{
		if (clip == null || audioSource == null)
			return;
		audioSource.PlayOneShot(clip);
	}
}
