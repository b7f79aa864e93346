/*
 * Runs a falling-gem tapping game. Update moves each row of gems down by speed every frame,
 * recycles a row to the top once it passes below the screen, and turns a tap on a gem into a good
 * or bad selection. A good tap adds score, multiplied by the current chain combo, and can advance
 * the level through loadlevel, which reads the next style from the _stage_design component. A bad
 * tap costs an attempt until the game is over. _create_gems gates tapping, speed-up and good-gem
 * spawning, while stopgame freezes the rows during the level-up animation; taps are ignored until
 * startgame or _retrygame sets _create_gems.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class _gamecontroll : MonoBehaviour
{
    [HideInInspector]
    public List<GameObject> _attempts;
    [HideInInspector]
    public List<Transform> _gems = new List<Transform>();
    [HideInInspector]
    public List<_gem_line> _g_lines = new List<_gem_line>();
    /// <summary>
    /// Slots 0 and 1 hold recent good-gem columns and slot 2 says which slot the next pick fills;
    /// the -1 start keeps the first comparison from matching.
    /// </summary>
    private int[] _last_picks = new int[3] { -1, 0, 0 };
    private float speed;
    private float _limit_y;
    float[] _ylimits = new float[2];
    private int _t_attempts;
    [HideInInspector]
    public int _score;
    [HideInInspector]
    public Text _ui_score;
    [HideInInspector]
    public Image _color;
    Image _levelup;
    Text _levelup_txt;
    private int _add_tap = 1;
    private int _score_to_loadlevel;
    [HideInInspector]
    public Image[] _hud_colors;
    private bool _create_gems;
    [HideInInspector]
    public gameover _GameOverHUD;
    bool stopgame, _zone_touch;
    int _next_chain = -1;
    bool _use_chains;
    Image _chain_obj;
    Text _chain_txt;
    int _count_chain;
    Color _chaincolor;
    public AudioSource[] _sounds;
    /// <summary>
    /// Current y of each row, indexed like _g_lines; its size of 20 bounds how many rows Awake can
    /// read.
    /// </summary>
    float[] _y = new float[20];
    /// <summary>
    /// Starts at -1 so the first loadlevel call lands on style 0.
    /// </summary>
    int _levelgame = -1;
    /// <summary>
    /// Limits taps to a horizontal band: a tap counts only when its world y lies strictly below _a
    /// and above _b.
    /// </summary>
    public void _usetouchezone(float _a, float _b)
    {
        _ylimits[0] = _a;
        _ylimits[1] = _b;
        _zone_touch = true;
    }
    /// <summary>
    /// Caches each row's starting y, then loads style 0. loadlevel runs before _levelup is looked
    /// up, which works only because level 0 does not start effectloadlevel. _hiddenchain is started
    /// so the chain banner is faded, parked offscreen and deactivated at startup.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < _g_lines.Count; i++)
        {
            _y[i] = _g_lines[i]._gems[0].position.y;
        }
        _chain_txt = GameObject.Find("_chaintxt").GetComponent<Text>();
        _chain_obj = _chain_txt.transform.parent.GetComponent<Image>();
        // Rows are recycled only after falling a full _size below the camera's lower edge, so they
        // leave view before jumping back up.
        _limit_y = -Camera.main.orthographicSize - GetComponent<_stage_design>()._size;
        _t_attempts = GetComponent<_stage_design>()._attempts;
        loadlevel();
        if (GetComponent<_stage_design>()._chains_combo.Length > 0)
        {
            _use_chains = true;
            updatechain();
        }
        _levelup = GameObject.Find("_levelup").GetComponent<Image>();
        _levelup_txt = GameObject.Find("uptxt").GetComponent<Text>();
        _levelup.gameObject.SetActive(false);
        StartCoroutine(_hiddenchain());
        if (GetComponent<_stage_design>()._speed_control == _stage_design._speedcontrol.Add_Speed_Time)
        {
            // With Add_Speed_Time, add_speed runs every 3 seconds from the start.
            InvokeRepeating("add_speed", 0, 3);
        }
    }
    /// <summary>
    /// Raises speed by 0.001 per call while gems are being created, until it reaches the next
    /// style's _speed_gems, or 0.15 on the last style. Example: from 0.05 with a cap of 0.08, about
    /// thirty calls, roughly 90 seconds, reach the cap.
    /// </summary>
    void add_speed()
    {
        if (_create_gems)
        {
            float _max_speed = 0.15f;
            if (GetComponent<_stage_design>()._styles_stage.Count > _levelgame + 1)
            {
                _max_speed = GetComponent<_stage_design>()._styles_stage[_levelgame + 1]._speed_gems;
            }
            if (speed < _max_speed)
            {
                speed += 0.001f;
            }
        }
    }
    /// <summary>
    /// When the chain has been reset (_next_chain is -1), takes the tap count of the first entry in
    /// _chains_combo as the next threshold.
    /// </summary>
    void updatechain()
    {
        if (_next_chain == -1)
        {
            _next_chain = GetComponent<_stage_design>()._chains_combo[0]._taps_to_chain;
        }
        else
        {
            for (int i = 0; i < GetComponent<_stage_design>()._chains_combo.Length; i++)
            {
                if (GetComponent<_stage_design>()._chains_combo[i]._taps_to_chain == _next_chain)
                {
                    if (i + 1 < GetComponent<_stage_design>()._chains_combo.Length)
                    {
                        _next_chain = GetComponent<_stage_design>()._chains_combo[i]._taps_to_chain;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Putting _levelgame back to -1 makes loadlevel return to style 0, which also restores the
    /// attempt icons and turns every gem bad; score and attempts are reset before that.
    /// </summary>
    public void _retrygame()
    {
        _Advertisements_admin.Instance._check_banner_action(_action.Retry_Game, _action.Retry_Game);
        _score = 0;
        _ui_score.text = "0";
        _levelgame = -1;
        _GameOverHUD.gameObject.SetActive(false);
        _t_attempts = GetComponent<_stage_design>()._attempts;
        destroystars();
        loadlevel();
        _create_gems = true;
    }
    void destroystars()
    {
        GameObject[] _gos = GameObject.FindGameObjectsWithTag("_star");
        for (int i = 0; i < _gos.Length; i++)
        {
            Destroy(_gos[i]);
        }
    }
    public void startgame()
    {
        _Advertisements_admin.Instance._check_banner_action(_action.Start_Game, _action.Start_Game);
        _create_gems = true;
    }
    /// <summary>
    /// Applies style _l's HUD color to each HUD image and to each attempt icon.
    /// </summary>
    public void _change_hud_color(int _l)
    {
        Color _ncolor = GetComponent<_stage_design>()._styles_stage[_l]._HUD_color;
        for (int i = 0; i < _hud_colors.Length; i++)
        {
            _hud_colors[i].color = _ncolor;
        }
        for (int i = 0; i < _attempts.Count; i++)
        {
            _attempts[i].GetComponent<Image>().color = _ncolor;
        }
    }
    /// <summary>
    /// Advances to the next style and applies its good-gem sprite, fall speed, background color and
    /// HUD colors. Past level 0 it plays the level-up animation; at level 0 it restores attempts
    /// and resets all gems. _styles_stage must hold an entry at the new index.
    /// </summary>
    void loadlevel()
    {
        _levelgame++;
        // A new threshold is set only when this level's _max_score_level is nonzero and a later
        // style exists; otherwise there is none, so the level holds when the score falls and
        // climbs back.
        _score_to_loadlevel = 0;
        if (GetComponent<_stage_design>()._styles_stage[_levelgame]._max_score_level != 0)
        {
            if (GetComponent<_stage_design>()._styles_stage.Count - 1 > _levelgame)
            {
                _score_to_loadlevel = GetComponent<_stage_design>()._styles_stage[_levelgame]._max_score_level;
            }
        }
        GetComponent<_stage_design>()._style_selected = _levelgame;
        _color.sprite = GetComponent<_stage_design>()._styles_stage[_levelgame]._good_gem_color;
        speed = GetComponent<_stage_design>()._styles_stage[_levelgame]._speed_gems;
        Camera.main.backgroundColor = GetComponent<_stage_design>()._styles_stage[_levelgame]._background_color;
        GetComponent<_stage_design>().updatestyle(false);
        _change_hud_color(_levelgame);
        if (_levelgame > 0)
        {
            StartCoroutine(effectloadlevel());
        }
        if (_levelgame == 0)
        {
            resetattempts();
            _resetallgems();
        }
    }
    /// <summary>
    /// Freezes the rows and tap handling, slides the level-up banner in from x 1500 by 20 units a
    /// frame, flashes its text toward a random color with the level-up sound, waits half a second,
    /// slides it on toward -1500, then resumes play.
    /// </summary>
    IEnumerator effectloadlevel()
    {
        stopgame = true;
        _create_gems = false;
        _levelup.rectTransform.localPosition = new Vector3(1500, 0, 0);
        _levelup.gameObject.SetActive(true);
        while (_levelup.rectTransform.localPosition.x > 0)
        {
            yield return null;
            _levelup.rectTransform.position = new Vector3(_levelup.rectTransform.position.x - 20, _levelup.rectTransform.position.y, 0);
        }
        StartCoroutine(_whiteflash(new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f)), _levelup_txt));
        GetComponent<music_control>()._play(_sounds[3], 1);
        yield return new WaitForSeconds(0.5f);
        while (_levelup.rectTransform.localPosition.x > -1500)
        {
            yield return null;
            _levelup.rectTransform.position = new Vector3(_levelup.rectTransform.position.x - 20, _levelup.rectTransform.position.y, 0);
        }
        yield return null;
        _create_gems = true;
        stopgame = false;
    }
    /// <summary>
    /// Tags every gem bad and gives it the bad sprite, so no good gem survives a restart.
    /// </summary>
    void _resetallgems()
    {
        for (int i = 0; i < _gems.Count; i++)
        {
            _gems[i].tag = "_badgem";
            _gems[i].GetComponent<SpriteRenderer>().sprite = GetComponent<_stage_design>().changecolor(true);
        }
    }
    /// <summary>
    /// Each frame every row drops by speed, a per-frame amount rather than a per-second one. A row
    /// that reaches _limit_y is checked for missed good gems before it is recycled, and each of its
    /// gems then takes the row's current y.
    /// </summary>
    void Update()
    {
        if (!stopgame)
        {
            for (int i = 0; i < _g_lines.Count; i++)
            {
                _y[i] -= speed;
                if (_y[i] <= _limit_y)
                {
                    _chek_penalty(i);
                    _reset_gem(i);
                }
                for (int j = 0; j < _g_lines[i]._gems.Length; j++)
                {
                    _g_lines[i]._gems[j].localPosition = new Vector3(_g_lines[i]._gems[j].localPosition.x, _y[i], 0);
                }
            }
        }
        // Taps are read only while gems are being created, so none count during the level-up
        // animation or after game over.
        if (_create_gems)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 _point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // A zero-direction 2D raycast returns the collider lying under the tap point.
                RaycastHit2D _hit = Physics2D.Raycast(_point, Vector2.zero);
                if (_hit)
                {
                    // With no touch zone set, a tap anywhere on a gem counts.
                    if ((_point.y < _ylimits[0] && _point.y > _ylimits[1]) || !_zone_touch)
                    {
                        if (_hit.transform.tag == "_gem")
                        {
                            _good_selection(_hit.transform);
                        }
                        else if (_hit.transform.tag == "_badgem")
                        {
                            _bad_selection();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// checkchain runs first, so a tap that reaches a combo threshold already scores with the new
    /// multiplier. The gem is retagged bad so it cannot be tapped again, and with a multiplier
    /// above 1 it gets a chain icon named "iconchain", the name _create_good_gem looks for when
    /// clearing it.
    /// </summary>
    void _good_selection(Transform _gem)
    {
        if (_use_chains)
        {
            checkchain();
        }
        StartCoroutine(add_score(_add_tap));
        _gem.tag = "_badgem";
        if (_add_tap > 1)
        {
            GameObject _icon = Instantiate(Resources.Load("_chain_icon")) as GameObject;
            _icon.GetComponent<SpriteRenderer>().color = _chaincolor;
            _icon.transform.parent = _gem;
            _icon.transform.localPosition = Vector3.zero;
            _icon.name = "iconchain";
        }
        _gem.GetComponent<SpriteRenderer>().sprite = GetComponent<_stage_design>().changecolor(true);
        GetComponent<music_control>()._play(_sounds[0], 1);
    }
    /// <summary>
    /// Adds points one at a time, 0.1 seconds apart, so a level change fires exactly when the
    /// running score equals the threshold. Example: score 8, threshold 10, _add 3 gives 9, then 10
    /// (loadlevel), then 11.
    /// </summary>
    IEnumerator add_score(int _add)
    {
        for (int i = 0; i < _add; i++)
        {
            _score++;
            _ui_score.text = _score.ToString();
            if (_score_to_loadlevel != 0 && _score == _score_to_loadlevel)
            {
                loadlevel();
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    /// <summary>
    /// Counts good taps since the last break. When the count reaches _next_chain, it takes the
    /// name, color and multiplier of the combo with that tap count and points _next_chain at the
    /// following combo. Example: combos at 5 and 10 taps apply on the fifth and tenth taps. After
    /// the last combo _next_chain keeps its value, so the count passes it and the last multiplier
    /// holds until the chain breaks.
    /// </summary>
    void checkchain()
    {
        _count_chain++;
        if (_count_chain == _next_chain)
        {
            string _txt_chain = string.Empty;
            Color _title_color = Color.white;
            for (int i = 0; i < GetComponent<_stage_design>()._chains_combo.Length; i++)
            {
                if (GetComponent<_stage_design>()._chains_combo[i]._taps_to_chain == _next_chain)
                {
                    _txt_chain = GetComponent<_stage_design>()._chains_combo[i]._chain_name;
                    _chaincolor = GetComponent<_stage_design>()._chains_combo[i]._chain_color;
                    _title_color = GetComponent<_stage_design>()._chains_combo[i]._chain_color;
                    _add_tap = GetComponent<_stage_design>()._chains_combo[i]._multiplicate_tap;
                    if (i + 1 < GetComponent<_stage_design>()._chains_combo.Length)
                    {
                        _next_chain = GetComponent<_stage_design>()._chains_combo[i + 1]._taps_to_chain;
                    }
                    break;
                }
            }
            StartCoroutine(_showchain(_txt_chain, _title_color));
        }
    }
    /// <summary>
    /// Flashes and sets the chain title. If the banner is hidden, it activates it and slides it
    /// right 20 units a frame until its local x reaches -700.
    /// </summary>
    IEnumerator _showchain(string _title, Color _title_color)
    {
        StartCoroutine(_whiteflash(_title_color, _chain_txt));
        _chain_txt.text = _title;
        GetComponent<music_control>()._play(_sounds[2], 1);
        if (!_chain_obj.gameObject.activeSelf)
        {
            _chain_obj.gameObject.SetActive(true);
            while (_chain_obj.rectTransform.localPosition.x < -700)
            {
                yield return null;
                _chain_obj.rectTransform.position = new Vector3(_chain_obj.rectTransform.position.x + 20, _chain_obj.rectTransform.position.y, 0);
            }
        }
        yield return null;
    }
    /// <summary>
    /// Breaks the chain and spends one attempt, hiding icons from the end of _attempts: with 3
    /// attempts the first miss hides index 2. At zero attempts gem creation stops and the game-over
    /// HUD opens.
    /// </summary>
    void _bad_selection()
    {
        GetComponent<music_control>()._play(_sounds[1], 1);
        _breakchain();
        _t_attempts -= 1;
        _attempts[_t_attempts].SetActive(false);
        if (_t_attempts == 0)
        {
            _Advertisements_admin.Instance._check_banner_action(_action.Game_Over, _action.Game_Over);
            _create_gems = false;
            _GameOverHUD.gameObject.SetActive(true);
            _GameOverHUD._g_over();
        }
    }
    /// <summary>
    /// Fades the text from its current color to white over 0.25 seconds, then from white to _ncolor
    /// over another 0.25 seconds.
    /// </summary>
    IEnumerator _whiteflash(Color _ncolor, Text _t)
    {
        float ElapsedTime = 0.0f;
        float TotalTime = 0.25f;
        Color _start_color = _t.color;
        while (ElapsedTime < TotalTime)
        {
            ElapsedTime += Time.deltaTime;
            _t.color = Color.Lerp(_start_color, Color.white, ElapsedTime / TotalTime);
            yield return null;
        }
        ElapsedTime = 0.0f;
        while (ElapsedTime < TotalTime)
        {
            ElapsedTime += Time.deltaTime;
            _t.color = Color.Lerp(Color.white, _ncolor, ElapsedTime / TotalTime);
            yield return null;
        }
        yield return null;
    }
    /// <summary>
    /// Fades chain text and banner together by 0.1 alpha per frame, about ten frames. It then parks
    /// the banner at x -1500, restores full alpha and deactivates it so _showchain can slide it in
    /// again.
    /// </summary>
    IEnumerator _hiddenchain()
    {
        while (_chain_obj.color.a > 0)
        {
            float _a = _chain_txt.color.a - 0.1f;
            yield return null;
            _chain_txt.color = new Color(_chain_txt.color.r, _chain_txt.color.g, _chain_txt.color.b, _a);
            _chain_obj.color = new Color(_chain_obj.color.r, _chain_obj.color.g, _chain_obj.color.b, _a);
        }
        _chain_obj.rectTransform.anchoredPosition = new Vector2(-1500, _chain_obj.rectTransform.anchoredPosition.y);
        _chain_txt.color = new Color(_chain_txt.color.r, _chain_txt.color.g, _chain_txt.color.b, 1f);
        _chain_obj.color = new Color(_chain_obj.color.r, _chain_obj.color.g, _chain_obj.color.b, 1f);
        _chain_obj.gameObject.SetActive(false);
        yield return null;
    }
    void resetattempts()
    {
        for (int i = 0; i < _attempts.Count; i++)
        {
            _attempts[i].SetActive(true);
        }
    }
    /// <summary>
    /// Score never drops below zero.
    /// </summary>
    void _remove_score_penalize()
    {
        if (_score > 0)
        {
            _score -= 1;
            _ui_score.text = _score.ToString();
        }
    }
    /// <summary>
    /// The guard keeps a game already at zero attempts from indexing _attempts at -1.
    /// </summary>
    void _remove_attemp()
    {
        if (_t_attempts > 0)
        {
            _bad_selection();
        }
    }
    string _rename_line(int _cline)
    {
        int _npos = 0;
        if (_cline == _y.Length - 1)
        {
            _npos = 0;
        }
        else
        {
            _npos = _cline - 1;
        }
        return _npos.ToString();
    }
    /// <summary>
    /// Each gem still tagged "_gem" when its row leaves the screen triggers one _penalty call.
    /// </summary>
    void _chek_penalty(int _line)
    {
        for (int i = 0; i < _g_lines[_line]._gems.Length; i++)
        {
            if (_g_lines[_line]._gems[i].tag == "_gem")
            {
                _penalty();
            }
        }
    }
    /// <summary>
    /// Moves the row to one spacing (_size * 2) above the row before it, with row 0 placed above
    /// the last slot of _y. It retags all the row's gems bad and, while gems are being created,
    /// asks for a new good one.
    /// </summary>
    void _reset_gem(int _line)
    {
        for (int i = 0; i < _g_lines[_line]._gems.Length; i++)
        {
            if (_line == 0)
            {
                _y[_line] = _y[_y.Length - 1] + GetComponent<_stage_design>()._size * 2;
                _y[_line] -= 0.06f;
            }
            else
            {
                _y[_line] = _y[_line - 1] + GetComponent<_stage_design>()._size * 2;
            }
            _g_lines[_line]._gems[i].tag = "_badgem";
            _g_lines[_line]._gems[i].GetComponent<SpriteRenderer>().sprite = GetComponent<_stage_design>().changecolor(true);
            if (_create_gems)
            {
                _create_good_gem(int.Parse(_g_lines[_line]._gems[i].name), _g_lines[_line]._gems[i]);
            }
        }
    }
    /// <summary>
    /// Applies the _penalize_no_touch_gem setting; a value not handled here does nothing.
    /// </summary>
    void _penalty()
    {
        _stage_design._penalize _penalize_type = GetComponent<_stage_design>()._penalize_no_touch_gem;
        if (_penalize_type == _stage_design._penalize.Remove_Score)
        {
            _remove_score_penalize();
        }
        else if (_penalize_type == _stage_design._penalize.Remove_Score_and_Chain)
        {
            _remove_score_penalize();
            _breakchain();
        }
        else if (_penalize_type == _stage_design._penalize.Remove_Chain)
        {
            _breakchain();
        }
        else if (_penalize_type == _stage_design._penalize.Remove_Attempts_and_Chain)
        {
            _breakchain();
            _remove_attemp();
        }
        else if (_penalize_type == _stage_design._penalize.Remove_Attempts)
        {
            _remove_attemp();
        }
    }
    float _y_pos(int _cline)
    {
        int _npos = 0;
        if (_cline == 0)
        {
            _npos = _y.Length - 1;
        }
        else
        {
            _npos = _cline - 1;
        }
        float _nposr = _g_lines[_npos]._gems[0].position.y;
        _nposr += GetComponent<_stage_design>()._size * 2;
        return _nposr;
    }
    /// <summary>
    /// First destroys chain icons left on the row's cells. Then, only if no cell is still tagged
    /// "_gem", it picks a random column, gives that cell the good sprite and tag, and aligns its y
    /// with _cell.
    /// </summary>
    void _create_good_gem(int _line, Transform _cell)
    {
        bool _has_good = false;
        for (int i = 0; i < GetComponent<_stage_design>()._total_cells; i++)
        {
            if (_g_lines[_line]._gems[i].childCount > 0)
            {
                Destroy(_g_lines[_line]._gems[i].Find("iconchain").gameObject);
            }
            if (_g_lines[_line]._gems[i].tag == "_gem")
            {
                _has_good = true;
            }
        }
        if (!_has_good)
        {
            int _column = Random.Range(0, GetComponent<_stage_design>()._total_cells);
            // On every second pick, if the previous two picks were the same column and the new one
            // matches them too, a different column is drawn from the rest. With slots 0 and 1 both
            // 2, a third 2 becomes 0 or 1 on a three-cell row.
            if (_last_picks[2] == 1)
            {
                if (_last_picks[0] == _last_picks[1] && _column == _last_picks[0])
                {
                    List<int> _other_columns = new List<int>();
                    for (int i = 0; i < GetComponent<_stage_design>()._total_cells; i++)
                    {
                        if (i != _column)
                        {
                            _other_columns.Add(i);
                        }
                    }
                    _column = _other_columns[Random.Range(0, _other_columns.Count)];
                }
                _last_picks[0] = _column;
                _last_picks[2] = 0;
            }
            else
            {
                _last_picks[1] = _column;
                _last_picks[2] = 1;
            }
            _g_lines[_line]._gems[_column].GetComponent<SpriteRenderer>().sprite = GetComponent<_stage_design>().changecolor(false);
            _g_lines[_line]._gems[_column].position = new Vector3(_g_lines[_line]._gems[_column].position.x, _cell.position.y, 0);
            _g_lines[_line]._gems[_column].tag = "_gem";
        }
    }
    /// <summary>
    /// Resets the multiplier and tap count. With chains in use, it re-arms _next_chain to the first
    /// combo and fades out the banner if it is showing.
    /// </summary>
    void _breakchain()
    {
        _add_tap = 1;
        _count_chain = 0;
        _next_chain = -1;
        if (_use_chains)
        {
            updatechain();
            if (_chain_obj.gameObject.activeSelf)
            {
                StartCoroutine(_hiddenchain());
            }
        }
    }
}
