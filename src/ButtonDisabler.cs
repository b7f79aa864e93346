using UnityEngine;

public class ButtonDisabler : MonoBehaviour
{
    protected GameManager   _gameManager;

    /// <summary>
    /// Custom method
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        _gameManager    = FindObjectOfType<GameManager>();
    }

    /// <summary>
    /// Custom method
    /// Update this instance.
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// Custom method
    /// Raises the trigger exit event.
    /// </summary>
    /// <param name="col">Col.</param>
    public void OnTriggerExit(Collider col)
    {
        // A note leaving this trigger without a hit scores a MISS; either way it is sent back to
        // the pool.
        ButtonNote n = col.GetComponent<ButtonNote>();
		
		if(n != null)
		{

			if (!n.isClick)
				_gameManager.ShowCombo("MISS");
			
			n.MOVE = false;
		}
    }
}
