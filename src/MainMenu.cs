using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
	public string     	_RateURL;
	public string       _MoreURL;
    public SongCover    _prefabCover;
    public GameObject   _PanelTittle, _PanelMenu, _CoverParent;
    
	public TMP_Text    textHighScore;
    
    protected AudioSource _audio;

	/// <summary>
	/// Custom method
	/// Start this instance.
	/// </summary>
    private IEnumerator Start()
    {
		_audio   			= GetComponent<AudioSource>();
        _PanelMenu.SetActive(false);
		_PanelTittle.SetActive(true);
        // Waits one frame so SongManager.Init is ready before it is read.
        yield return new WaitForEndOfFrame();

		textHighScore.text 			= SongManager.Init.HighScore.ToString();
        _audio.clip                  
            = SongManager.Init.selectedSong;
        _audio.Play();

        // One cover is made per song, and each is given its index in the collection.
        for (int i = 0; i < SongManager.Init.songCollection.Length; i++)
        {
            SongCover cover = Instantiate(_prefabCover);
            cover.transform.parent = _CoverParent.transform;

            cover.Setup(i);
        }
    }

    /// <summary>
    /// When "Play" button pressed
    /// </summary>
    public void ClickPlay()
    {
		_PanelMenu.SetActive(true);
		_PanelTittle.SetActive(false);
    }
    /// <summary>
    /// When "More" button pressed
    /// </summary>
	public void ClickMore()
	{
		Application.OpenURL(_MoreURL);
	}

	/// <summary>
	/// When "Rate" button pressed
	/// </summary>
    public void ClickRate()
    {
        Application.OpenURL(_RateURL);
    }

	/// <summary>
	/// When "Exit" button pressed
	/// </summary>
    public void ClickExit()
    {
        Application.Quit();
    }

	/// <summary>
	/// Custom method
	/// Update this instance.
	/// </summary>
	private void Update()
	{
        // Escape, or the Android back button, quits from the menu.
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
	}
}
