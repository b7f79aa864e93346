/*
 * Grades taps on one lane. When the pointer presses this object's collider, a vertical linecast
 * through it finds the first ButtonNote collider on the mask. The hit is graded by distance and
 * reported to GameManager.ShowCombo. OnMouseDown grades the first press and marks the note
 * clicked, OnMouseOver keeps scoring every clickTimer seconds while the button stays held, and
 * OnMouseUp clears the held note. _nowClick is the state these handlers share, and clickTimer gets
 * shorter as GameManager.speed grows.
 */
using UnityEngine;

public class ButtonChecker : MonoBehaviour
{
	public GameObject _touchEffect;
	public ParticleSystem _touchParticle;
    public LayerMask mask;

	protected Animator _animator;
    protected float clickTimer;
    protected GameManager _gameManager;
    /// <summary>
    /// Note under the current press. It is cleared on release or when a held tick finds no clicked
    /// note, and compared in OnMouseDown so a second press on the same note scores PERFECT.
    /// </summary>
    protected ButtonNote _nowClick;
    /// <summary>
    /// Half-length of the check line, which runs from 1.5 below to 1.5 above this object (3 units
    /// in all) in both CheckButton and the gizmo.
    /// </summary>
    protected float range = 1.5f;
    protected float delayTime = 0.5f;
    
    /// <summary>
    /// Custom method
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();
		_animator    = GetComponent<Animator>();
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
    /// Checks the button.
    /// </summary>
    /// <returns>The button.</returns>
    protected RaycastHit CheckButton()
    {
        RaycastHit hit;

        Vector3 start = new Vector3(transform.position.x, transform.position.y - range, transform.position.z);
        Vector3 end = new Vector3(transform.position.x, transform.position.y + range, transform.position.z);

        // The returned bool is ignored; with no hit, hit keeps its default value, so callers test
        // hit.collider for null.
        Physics.Linecast(start, end, out hit, mask);
        return hit;
    }

    /// <summary>
    /// Custom method
    /// Processes the note click.
    /// </summary>
    public void OnMouseDown()
    {
        if (SongManager.Init.Pause)
            return;

        _animator.SetBool("Click", true);

        if(_touchEffect != null)
			_touchEffect.SetActive(true);

        
        RaycastHit hit = CheckButton();
        // Hold interval is 0.5 minus speed, clamped to [0.1, 0.5]; for example, speed 0.2 gives
        // 0.3 s, and any speed of 0.4 or more gives 0.1 s.
        clickTimer = Mathf.Clamp(delayTime - _gameManager.speed, 0.1f, delayTime);

        if (hit.collider == null)
            _gameManager.ShowCombo("MISS");
        else
        {
            ButtonNote n = hit.collider.GetComponent<ButtonNote>();
            // Falls back to the parent's component, for when the line meets a child collider of
            // the note.
            if (n == null)
                n = hit.transform.parent.GetComponent<ButtonNote>();

            if (n == null)
                _gameManager.ShowCombo("MISS");
            else
            {
                if (_nowClick == null || _nowClick != n)
                {
                    _nowClick = n;

                    // hit.distance is measured from start, 1.5 below centre, so distance under
                    // 1.25 is PERFECT, under 1.75 is GREAT, and anything further is BAD.
                    if (hit.distance - range / 2 < 0.5f)
                        _gameManager.ShowCombo("PERFECT");
                    else if (hit.distance - range / 2 < 1f)
                        _gameManager.ShowCombo("GREAT");
                    else
                        _gameManager.ShowCombo("BAD");
                }
                else if (_nowClick == n)
                    _gameManager.ShowCombo("PERFECT");

                if(_touchParticle != null)
                    _touchParticle.Play();

                // Marks the note hit so ButtonDisabler scores no MISS when it leaves, and so held
                // ticks in OnMouseOver score PERFECT.
                n.isClick = true;
            }
            
        }
    }

    /// <summary>
    /// Custom method
    /// Raises the mouse up event.
    /// </summary>
    public void OnMouseUp()
    {
        _nowClick = null;
        _animator.SetBool("Click", false);

        if(_touchEffect != null)
			_touchEffect.SetActive(false);
	}

    public void OnMouseOver()
    {
        if (SongManager.Init.Pause)
            return;

        // OnMouseOver runs whenever the pointer is over the collider, so scoring also requires the
        // left button to still be down.
        if (!Input.GetMouseButton(0))
            return;

        clickTimer -= Time.deltaTime;

        // Each time the timer runs out during a hold, a still-clicked note scores another PERFECT;
        // otherwise it's a MISS and the held note is dropped. The timer is then reset.
        if (clickTimer < 0)
        {
            if (_nowClick != null && _nowClick.isClick)
            {
                _gameManager.ShowCombo("PERFECT");
                if(_touchParticle != null)
                    _touchParticle.Play();
            }
            else
            {
                _nowClick = null;
                _gameManager.ShowCombo("MISS");
            }

            clickTimer = Mathf.Clamp(delayTime - _gameManager.speed, 0.1f, delayTime);
        }
    }

    /// <summary>
    /// Custom method
    /// Raises the draw gizmos selected event.
    /// </summary>
    protected void OnDrawGizmosSelected()
    {
        Vector3 start = new  Vector3(transform.position.x, transform.position.y - range, transform.position.z);
        Vector3 end = new Vector3(transform.position.x, transform.position.y + range, transform.position.z);

        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(start, end);
    }
}
