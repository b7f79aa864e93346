using UnityEngine;

public class ButtonNote : MonoBehaviour
{
    protected bool _move;
    protected GameManager _gameManager;
	protected BoxCollider _box;
    public bool isClick;
	public SpriteRenderer _upArrow;

    protected int minHold = 2;
    protected int maxHold = 5;
    protected int chanceHold = 20;
    
    /// <summary>
    /// Custom FindObjectOfType GameManager
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        _gameManager    = FindObjectOfType<GameManager>();
		_box 			= GetComponent<BoxCollider>();
    }

    /// <summary>
    /// Custom method
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        if (!_move || SongManager.Init.Pause)
            return;

        // Notes move along local forward by the current speed, in units per frame at 60 frames a
        // second, scaled by the frame's time so they keep pace at any frame rate.
        transform.Translate(Vector3.forward * _gameManager.speed * 60 * Time.deltaTime);
    }

    /// <summary>
    /// Custom method
    /// Move the note.
    /// </summary>
    public bool MOVE
    {
        set
        {
			if (_box == null)
				_box = GetComponent<BoxCollider>();

            _move = value;
			
			// Activation follows _move, so the spawner's pool treats any inactive note as free.
			gameObject.SetActive(_move);

			if (_move)
			{
				// About 20 percent of notes become hold notes of 2 to 4 units, since Random.Range
				// with ints leaves out the upper bound.
				if (Random.Range(0, 100) < chanceHold)
				{
					int holdDuration = Random.Range(minHold, maxHold);

					// The centre sits half the hold behind the head, so the box starts at the head.
					_box.center 		= new Vector3(0, 0, -holdDuration / 2f);
					_box.size 			= new Vector3(1f, 2f, 1 + holdDuration);
					_upArrow.transform.localScale = new Vector3(0.5f, holdDuration + 0.5f, 1f);
				}
				else
				{
					_box.center = Vector3.zero;
					_box.size   = new Vector3(1f, 2f, 1f);
					_upArrow.transform.localScale = new Vector3(0.5f, 0f, 1f);
				}

			}
			else
			{
				isClick = false;
				// Reset on release so the next spawn starts clean at the spawner's position.
				transform.localPosition = Vector3.zero;
			}
        }
    }
}
