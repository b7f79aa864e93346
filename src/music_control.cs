using UnityEngine;

/// <summary>
/// Holds the theme and plays the game's sounds.
/// </summary>
public class music_control : MonoBehaviour
{
    public AudioSource _theme;

    public void _play(AudioSource sound, float volume)
    {
        sound.volume = volume;
        sound.Play();
    }
}
