/*
 * Runs a play session. Start waits one second, plays the selected song and sets play. Update then
 * raises speed each frame, spawns notes on a random ButtonSpawner at random gaps and, once the
 * audio stops while unpaused, starts WaitForEnd. ShowCombo is the scoring entry used by
 * ButtonChecker and ButtonDisabler; it changes score and combo, which Update writes to the UI
 * texts. The pause, resume, retry and home buttons toggle Time.timeScale, the audio and
 * SongManager.Init.Pause, the shared flag that notes and checkers read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
    public ButtonSpawner[]      _spawner;
    /// <summary>
    /// ShowCombo plays entries 0 to 3 for PERFECT, GREAT, BAD and MISS, so at least four are
    /// needed.
    /// </summary>
    public ParticleSystem[]     _comboParticle;
    
	[Header("Score")]
	[Tooltip("0 = Perfect Score, 1 = Great Score, 2 = Bad Score")]
	public int[]                scoreIncreaser  = new int[3];
	
    [Header("UI")]
    public GameObject           _gameOverScreen;
    public GameObject           _newHighScoreView;
    public GameObject           _pauseScreen;

    [Header("Spawn")]
    public float minSpawnTime;
    public float maxSpawnTime;

    [Header("Speed")]
    public float startSpeed;
    public float speedMultiplier;
    /// <summary>
    /// Grows by speedMultiplier per second while playing; notes move by it, and ButtonChecker
    /// shortens its hold interval with it.
    /// </summary>
    public float speed { protected set; get; }

    public TMP_Text textScore;
    public TMP_Text textCombo;
    public TMP_Text textHighScore;
    protected int _score;
    protected int _combo;
    protected AudioSource _audio;
    /// <summary>
    /// Seconds until the next spawn; starting at 0 makes the first note appear on the first played
    /// frame.
    /// </summary>
    protected float spawnTime;
    /// <summary>
    /// Gates speed growth, spawning and the end check; false during the one-second lead-in and
    /// after the song ends.
    /// </summary>
    protected bool play;


    /// <summary>
    /// IEnumerator Start
    /// </summary>
    /// <returns></returns>
    IEnumerator Start()
    {

        _Advertisements_admin.Instance._check_banner_action(_action.Start_Game, _action.Start_Game);

        Input.multiTouchEnabled = true;

        
        Resources.UnloadUnusedAssets();
            /// <summary> variables </summary>
            play        = false;
            _score      = 0;
            _combo      = 0;
            _audio      = GetComponent<AudioSource>();
            _gameOverScreen.SetActive(false);
            _newHighScoreView.SetActive(false);

            /// <summary> 1 sec </summary>
            yield return new WaitForSeconds(1);
            _audio.clip      = SongManager.Init.selectedSong;
            _audio.Play();
            speed           = startSpeed;
            spawnTime       = 0f;
            play = true;
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // Texts are refreshed before the play check so they stay current during the lead-in and on
        // the game over screen.
        textScore.text      = _score.ToString();
        textCombo.text      = _combo.ToString();  
        textHighScore.text  = SongManager.Init.HighScore.ToString();
        
        if (!play)
            return;

        // Linear growth: with startSpeed 0.1 and speedMultiplier 0.01, speed is 0.4 after 30
        // seconds; while paused, timeScale 0 makes deltaTime 0, so it holds.
        speed += speedMultiplier * Time.deltaTime;
        CountSpawn();

        // The pause check matters because ClickPause also pauses the audio; without it, pausing
        // would end the song.
        if (_audio.isPlaying == false && !SongManager.Init.Pause)
        {
            print("Audio stop");
			
			// Starts only once, because WaitForEnd clears play before its first yield, so Update
			// returns early from the next frame.
			StartCoroutine("WaitForEnd");
        }
    }

    /// <summary>
    /// Waits for the remaining notes, then shows the game over screen
    /// </summary>
    /// <returns>null</returns>
    IEnumerator WaitForEnd()
    {
        play = false;
        bool wait = true;
        // Polls once a frame until no spawner reports an active note.
        while (wait)
        {
            wait = false;
            for (int i = 0; i < _spawner.Length; i++)
                if (!_spawner[i].CheckDone())
                {
                    wait = true;
                    break;
                }

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(3);
		
		//Call Advertisements event
		_Advertisements_admin.Instance._check_banner_action(_action.Game_Over, _action.Game_Over);
		
        // Setting Pause stops note movement and checker input behind the game over screen.
        SongManager.Init.Pause          = true;
        _gameOverScreen.SetActive(true);

        // Only a strictly higher score replaces the high score, which is also stored under
        // BestScore in PlayerPrefs.
        if (SongManager.Init.HighScore < _score)
        {
            _newHighScoreView.SetActive(true);
            SongManager.Init.HighScore  = _score;
            PlayerPrefs.SetInt("BestScore", _score);
        }
    }

    /// <summary>
    /// When 'Home' pressed go back to main_menu
    /// </summary>
    public void ClickHome()
    {
        // Time scale is restored because a paused game would otherwise stay frozen after the scene
        // change.
        Time.timeScale = 1f;
        SongManager.Init.Pause = false;
        SceneManager.LoadScene("Main Menu");
    }

    /// <summary>
    /// When 'Retry' pressed reload the scene
    /// </summary>
    public void ClickRetry()
    {
		//Call Advertisements event
		_Advertisements_admin.Instance._check_banner_action(_action.Retry_Game, _action.Retry_Game);
		
        // Resume runs first so the reloaded scene starts with time running and Pause cleared.
        ClickResume();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

	/// <summary>
	/// When 'Exit' pressed quit the application
	/// </summary>
    public void ClickExit()
    {
        Application.Quit();
    }

    /// <summary>
    /// When 'Resume' pressed unpause the audio and timescale
    /// </summary>
    public void ClickResume()
    {
		_pauseScreen.SetActive(false);
		
        Time.timeScale          = 1f;
        SongManager.Init.Pause  = false;
        _audio.UnPause();
    }

    /// <summary>
    /// when 'Pause' pressed pause the audio and timescale
    /// </summary>
    public void ClickPause()
    {
		_pauseScreen.SetActive(true);
		
		Time.timeScale          = 0f;
        SongManager.Init.Pause  = true;
        _audio.Pause();
    }

    /// <summary>
    /// Custom Method Spawns the button
    /// </summary>
    protected void CountSpawn()
    {
        spawnTime -= Time.deltaTime;

        if (spawnTime < 0)
        {
            // Integer Random.Range excludes the maximum, so lineNumber is a valid index from 0 to
            // _spawner.Length - 1.
            int lineNumber  = Random.Range(0, _spawner.Length);
            _spawner[lineNumber].SpawnButton();
            // Float Random.Range includes both ends, so the gap lies in [minSpawnTime,
            // maxSpawnTime].
            spawnTime       = Random.Range(minSpawnTime, maxSpawnTime);
        }
    }

    /// <summary>
    /// When Note pressed
    /// </summary>
    /// <param name="combo"></param>
    public void ShowCombo(string combo)
    {
        // An unknown string changes nothing; each graded hit extends the combo, and MISS resets it
        // to 0.
        switch (combo)
        {
            case "PERFECT":
				_score += scoreIncreaser[0];
                _combo++;
                _comboParticle[0].Play();
                break;
            case "GREAT":
				_score += scoreIncreaser[1];
                _combo++;
                _comboParticle[1].Play();
                break;
            case "BAD":
				_score += scoreIncreaser[2];
                _combo++;
                _comboParticle[2].Play();
                break;
            case "MISS":
                _comboParticle[3].Play();
                _combo = 0;
                break;
        }
    }
}
