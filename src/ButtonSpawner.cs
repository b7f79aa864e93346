using System.Collections.Generic;
using UnityEngine;

public class ButtonSpawner : MonoBehaviour
{
    public ButtonNote prefabButton;
    protected List<ButtonNote> _listButton;
    
	protected int   numOfSpawn  = 50;
    
    /// <summary>
    /// Custom method
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        InstantiateButton();
    }

    /// <summary>
    /// Custom method
    /// Instantiates the button.
    /// </summary>
    protected void InstantiateButton()
    {
        // Fills a pool of 50 inactive notes up front so spawning does not usually need to
        // instantiate.
        _listButton = new List<ButtonNote>();

        ButtonNote button;
        for (int i = 0; i < numOfSpawn; i++)
        {
            button = Instantiate(prefabButton);
			button.transform.parent        = transform;
            button.transform.position   	= transform.position;
            button.transform.localScale     = Vector3.one;
            button.gameObject.SetActive(false);
            _listButton.Add(button);
            
        }
    }
	
    /// <summary>
    /// Custom method
    /// Spawns the button.
    /// </summary>
    /// <returns>The button.</returns>
    public ButtonNote SpawnButton()
    {
        ButtonNote button = null;
        for (int i = 0; i < _listButton.Count; i++)
            if (!_listButton[i].gameObject.activeInHierarchy)
            {
                button = _listButton[i];
                break;
            }

        // When every pooled note is active the pool grows by one instead of failing.
        if (button == null)
        {
            button = Instantiate(prefabButton);
			button.transform.parent       	 = transform;
            button.transform.position       = transform.position;
			button.transform.localScale     = Vector3.one;
            button.gameObject.SetActive(false);
            _listButton.Add(button);
        }
		
        button.MOVE = true;
        return button;
    }

    /// <summary>
    /// Custom method
    /// Checks the done.
    /// </summary>
    /// <returns><c>true</c>, if done was checked, <c>false</c> otherwise.</returns>
    public bool CheckDone()
    {
        // True only when no pooled note is still active, which is used to tell when every note of
        // the song has finished.
        bool done = true;
        for (int i = 0; i < _listButton.Count; i++)
            if (_listButton[i].gameObject.activeInHierarchy)
            {
                done = false;
                break;
            }

        return done;
    }

    /// <summary>
    /// Custom method
    /// Update this instance.
    /// </summary>
    private void Update()
    {
    }
}
