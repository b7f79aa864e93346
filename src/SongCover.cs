using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class SongCover : MonoBehaviour
{
    public TMP_Text _textName;

    /// <summary>
    /// Custom method
    /// Shows the song's name; a click on the cover selects the song and loads the game.
    /// </summary>
    /// <param name="index">The song's index in SongManager.Init.songCollection.</param>
    public void Setup(int index)
    {
        AudioClip song  = SongManager.Init.songCollection[index];
        _textName.text  = song.name;

        GetComponent<Button>().onClick.AddListener(() =>
        {
            SongManager.Init.selectedSong = song;
            SceneManager.LoadScene("Game");
        });
    }
}
