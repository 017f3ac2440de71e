using UnityEngine;

/// <summary>
/// The main camera's sounds: button and store clips, and the menu's background music.
/// </summary>
public class SoundController : MonoBehaviour {

    public AudioClip button;
    public AudioClip storeOpen;
    public AudioClip success;
    public AudioClip fail;
    public AudioClip mainBg;

    /// <summary>
    /// Plays the clip at the camera.
    /// </summary>
    public void play(AudioClip clip)
    {
        play(clip, transform.position);
    }

    public void play(AudioClip clip, Vector3 position)
    {
        AudioSource.PlayClipAtPoint(clip, position);
    }

    /// <summary>
    /// Loops the background music on the camera.
    /// </summary>
    public void playMainBg()
    {
        AudioSource source = GetComponent<AudioSource>();
        source.clip = mainBg;
        source.loop = true;
        source.Play();
    }
}
