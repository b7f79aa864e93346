/*
 * Shows the end-of-game scores. _g_over reads the score from _gamecontroll on "_Game" and compares
 * it with the best stored under bestscore in PlayerPrefs. It saves and announces a new best, then
 * writes the HUD texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class gameover : MonoBehaviour
{
    public Image _newbestscore;
    public void _g_over()
    {
        _newbestscore.gameObject.SetActive(false);
        _stage_design _stage = GameObject.Find("_Game").GetComponent<_stage_design>();
        
        
        int bestscore = _stage.GetComponent<_gamecontroll>()._score;

       
        

        if(PlayerPrefs.HasKey("bestscore"))
        {
            // A tie counts as a new best, since only a strictly lower score keeps the stored
            // value.
            if(bestscore < PlayerPrefs.GetInt("bestscore"))
            {
                bestscore = PlayerPrefs.GetInt("bestscore");

            }
            else{
                PlayerPrefs.SetInt("bestscore" , bestscore);
                StartCoroutine( _move_newbestscore() );
            }
            

        }else{
            

            PlayerPrefs.SetInt("bestscore" , bestscore);
            StartCoroutine( _move_newbestscore() );

        }
        

        _stage._HUD[0].text =  _stage.GetComponent<_gamecontroll>()._score.ToString();
        _stage._HUD[1].text =  bestscore.ToString();
        _stage._HUD[2].text =  bestscore.ToString();

    }

    IEnumerator _move_newbestscore()
    {
        _newbestscore.gameObject.SetActive(true);
        
        // Slides the badge right by 20 each frame until its local x reaches -477.
        while(_newbestscore.rectTransform.localPosition.x < -477)
        {
            yield return null;
            _newbestscore.rectTransform.position = new Vector3(_newbestscore.rectTransform.position.x + 20, _newbestscore.rectTransform.position.y , 0);
        }

    }

}
