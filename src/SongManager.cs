using UnityEngine;

public class SongManager : MonoBehaviour
{
    public static SongManager Init;

    public AudioClip[]  songCollection;
    public AudioClip    selectedSong;
    public int          HighScore;
    public bool         Pause;

    /// <summary>
    /// Custom method
    /// Awake this instance: the first copy is kept across scene loads, a later one removes itself.
    /// </summary>
    private void Awake()
    {
        if (Init != null && Init != this)
        {
            Destroy(gameObject);
            return;
        }

        Init            = this;
        DontDestroyOnLoad(gameObject);
        selectedSong    = songCollection[0];
        // GameManager writes the best score under "BestScore".
        HighScore       = PlayerPrefs.GetInt("BestScore");
    }
}
