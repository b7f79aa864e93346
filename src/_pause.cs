/*
 * Pauses and resumes play by setting Time.timeScale, muting the theme and disabling _gamecontroll,
 * whose Update moves rows by a fixed amount per frame and would otherwise keep running. Retry
 * restores all of these before calling _gamecontroll._retrygame.
 */
using UnityEngine;

public class _pause : MonoBehaviour {

    public GameObject  _pausehud;	

    public void _pause_game()
    {
        Time.timeScale = 0;
        GetComponent<music_control>()._theme.mute = true;
        GetComponent<_gamecontroll>().enabled = false;
        _pausehud.SetActive(true);
    }
    public void _resume()
    {
        Time.timeScale = 1;
        GetComponent<music_control>()._theme.mute = false;
        GetComponent<_gamecontroll>().enabled = true;
        _pausehud.SetActive(false);
    }
    public void _retrygame()
    {
        GetComponent<music_control>()._theme.mute = false;
        GetComponent<music_control>()._theme.Play();
        Time.timeScale = 1;
        GetComponent<_gamecontroll>().enabled = true;
        _pausehud.SetActive(false);
        GetComponent<_gamecontroll>()._retrygame();
    }
    public void _exitgame()
    {
        Application.Quit();
    }
}
