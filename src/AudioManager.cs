/*
 * Plays the game's sound effects through one shared component. Each Play method first asks
 * ShareUtils.getMusicState and returns silently when it is false. Otherwise it passes the matching
 * clip held by AndroidAudioManager.instance to that object's PlaySound, so the clips that actually
 * play live on that other object, not on this component.
 */
using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.

/// <summary>
/// AudioManager
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;
    /// <summary>
    /// sound effect collision
    /// </summary>
    private AudioClip audioClipCollision;
    /// <summary>
    /// sound effect click
    /// </summary>
    private AudioClip click;

    private AudioClip boom;

    private AudioClip Coin;

    private AudioClip laser;

    private AudioClip bulletAdd;

    /// <summary>
    /// audio source manage audioClipCollision
    /// </summary>
    private AudioSource audioSourceCollision;
    /// <summary>
    /// audio source manage click etc.
    /// </summary>
    private AudioSource audioSource;

    /// <summary>
    /// Lazily resolves the shared component. It reuses one already in the scene, or creates a
    /// GameObject named AudioManager, marks it to survive scene loads and attaches a new component
    /// to it. Later calls return the cached reference.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                if (instance == null)
                {
                    GameObject container = new GameObject("AudioManager");
                    DontDestroyOnLoad(container);
                    instance = container.AddComponent<AudioManager>();
                }
            }

            return instance;
        }
    }

    void Awake()
    {
    }

    /// <summary>
    /// play sound collision
    /// </summary>
    public void PlayCollision()
    {
        // The music-state flag gates every sound effect here, so turning it off mutes clicks,
        // collisions and all the others alike.
        if (ShareUtils.getMusicState() == false)
        {
            return;
        }
        AndroidAudioManager.instance.PlaySound(AndroidAudioManager.instance.collision);
    }

    /// <summary>
    /// play sound click
    /// </summary>
    public void PlayClick()
    {
        if (ShareUtils.getMusicState() == false)
        {
            return;
        }
        AndroidAudioManager.instance.PlaySound(AndroidAudioManager.instance.click);
    }

    public void PlayBoom()
    {
        if (ShareUtils.getMusicState() == false)
        {
            return;
        }
        AndroidAudioManager.instance.PlaySound(AndroidAudioManager.instance.boom);
    }

    public void PlayCoin()
    {
        if (ShareUtils.getMusicState() == false)
        {
            return;
        }
        AndroidAudioManager.instance.PlaySound(AndroidAudioManager.instance.Coin);
    }

    /// <summary>
    /// CellSuperLaser calls this after a laser sweeps its row or column.
    /// </summary>
    public void PlayLaser()
    {
        if (ShareUtils.getMusicState() == false)
        {
            return;
        }
        AndroidAudioManager.instance.PlaySound(AndroidAudioManager.instance.laser);
    }

    public void PlayBulletAdd()
    {
        if (ShareUtils.getMusicState() == false)
        {
            return;
        }
        AndroidAudioManager.instance.PlaySound(AndroidAudioManager.instance.bulletAdd);
    }


}
