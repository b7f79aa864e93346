/*
 * Builds and restyles the playfield for the _gamecontroll on the same object. updatestyle(true)
 * rebuilds everything: it sizes gems from the cell width, recreates the "_gems_game" root with a
 * column of 20 gems per cell, rebuilds the attempt icons, recolours the HUD and camera, and resets
 * the background gradient. updatestyle(false) only recolours lines, gems and the gradient. The
 * style at _style_selected in _styles_stage supplies the colours and sprites. Each gem is recorded
 * both in _gamecontroll._gems and by row in _gamecontroll._g_lines, so a gem can be found by row
 * and cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class _custom_design
{

    [Header("Level Style")]
    public Sprite[] _bad_gems_colors;
    public Sprite   _good_gem_color;
    [Range(0.05f , 0.15f)] public float _speed_gems;
    public Color    _line_color;
    public Color    _background_color;
    public int      _max_score_level;
    public Color    _HUD_color;
    /// <summary>
    /// Spread evenly as the background gradient's colour keys by update_background_ping_pong.
    /// </summary>
    public Color[]  _Background_color_pingpong;
    
    
}

public class _stage_design : MonoBehaviour
{
    public List<_custom_design> _styles_stage;
    [Range(2,10)]
    public int _total_cells;
    [Range(0,10)]
    public float _width_cells;
    [Range(1,5)]
    public int _attempts = 3;
    
    /// <summary>
    /// Gem scale, set by _sizegems to half the cell width minus 0.05; for example, a width of 1
    /// gives 0.45.
    /// </summary>
    [HideInInspector]
    public float _size = 0;
    public enum _penalize { No_Penalize, Remove_Score, Remove_Chain, Remove_Attempts, Remove_Attempts_and_Chain, Remove_Score_and_Chain }
    public enum _speedcontrol { Normal_Speed, Add_Speed_Time }

    public _penalize _penalize_no_touch_gem;
    public _speedcontrol _speed_control;

    [HideInInspector]
    public List<GameObject> _lines = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> _gems  = new List<GameObject>();

    [HideInInspector]
    public _background_color _backpingpong;

    [HideInInspector]
    public Text[] _HUD;

    public _chains[] _chains_combo;
    
    /// <summary>
    /// Index into _styles_stage; every style lookup indexes the list directly, so it must be below
    /// the list's count.
    /// </summary>
    public int _style_selected = 1;
   

    /// <summary>
    /// Keeps only the original _attemp_icon, then clones it so the list ends with _attempts icons.
    /// For example, a parent width of 340 with _attempts 2 gives (340 - 40) / 3 = 100 per icon, and
    /// clone i sits 66.7 × i to the right of the original.
    /// </summary>
    void change_hud()
    {
        for( int i = 0 ; i < GetComponent<_gamecontroll>()._attempts.Count ; i++)
        {
            if(GetComponent<_gamecontroll>()._attempts[i] != null && GetComponent<_gamecontroll>()._attempts[i].name != "_attemp_icon")
            {
                DestroyImmediate(GetComponent<_gamecontroll>()._attempts[i]);
            }
        }
        GetComponent<_gamecontroll>()._attempts.Clear();

        Image image = GameObject.Find("_attemp_icon").GetComponent<Image>();
        GetComponent<_gamecontroll>()._attempts.Add(image.gameObject);
        float width = image.transform.parent.GetComponent<Image>().rectTransform.sizeDelta.x - 40;
        int slots = _attempts;
        // At least three slots, so with fewer attempts each icon is no wider than a third of the
        // bar.
        if(slots < 3)
        {
            slots = 3;
        }
        float image_width = width/slots; 
        
        float pos_x = image.rectTransform.anchoredPosition.x;
        for (int i = 1 ; i < _attempts; i++)
        {
            Image clone = Instantiate(image);
            clone.transform.parent = image.transform.parent;
            clone.rectTransform.position = image.rectTransform.position;
            clone.rectTransform.localScale = image.rectTransform.localScale;
            clone.rectTransform.sizeDelta = new Vector2(image_width,image_width);
            // Clones step by two-thirds of an icon width, so their centres are closer together
            // than their width.
            float x = pos_x + image_width/1.5f * i;
            clone.rectTransform.anchoredPosition = new Vector2(x, image.rectTransform.anchoredPosition.y);
            clone.name = "_attemp_icon_clone";
            GetComponent<_gamecontroll>()._attempts.Add(clone.gameObject);

        }

        
        image.rectTransform.sizeDelta = new Vector2(image_width,image_width);
        
    }

    /// <summary>
    ///  FUNCTION TO CHANGE THE STYLE OF THE GAME
    /// </summary>
    public void updatestyle(bool _editor = false)
    {
        // The full path destroys and recreates objects; the other path only recolours what already
        // exists.
        if(_editor)
        {
            _sizegems();
            createstage();
            change_hud();
            GetComponent<_gamecontroll>()._change_hud_color(_style_selected);
            Camera.main.backgroundColor = _styles_stage[_style_selected]._background_color;
            update_background_ping_pong();
            
            

        }else{
            
             color_lines();
             update_gems();
             
             update_background_ping_pong();

        }
        


    }

    void update_background_ping_pong()
    {
        // The style's colours are spread evenly over the gradient, from 0 to 1.
        Color[] colors = _styles_stage[_style_selected]._Background_color_pingpong;
        GradientColorKey[] keys = new GradientColorKey[colors.Length];
        for(int i = 0 ; i < colors.Length ; i++)
        {
            // For example, three colours get keys at 0, 0.5 and 1, and a single colour gets one
            // key at 0.
            keys[i] = new GradientColorKey(colors[i], colors.Length > 1 ? i / (float)(colors.Length - 1) : 0);
        }
        // The alpha keys are kept from the current gradient.
        _backpingpong._gradient.SetKeys(keys, _backpingpong._gradient.alphaKeys);
    }

    void update_gems()
    {
        List<Transform> gems = GetComponent<_gamecontroll>()._gems;

        for(int i = 0 ; i < gems.Count ; i ++)
        {
            // Gems tagged _gem take the good sprite; all others get a random bad sprite.
            if(gems[i].tag == "_gem")
            {
                gems[i].GetComponent<SpriteRenderer>().sprite = changecolor(false);
            }else{
                gems[i].GetComponent<SpriteRenderer>().sprite = changecolor(true);
            }
        }
    }

    void color_lines()
    {
        for(int i = 0 ; i < _lines.Count ; i++)
        {
            // Sets the shared material, so every renderer using that material changes colour as
            // well.
            _lines[i].GetComponent<Renderer>().sharedMaterial.color = _styles_stage[_style_selected]._line_color;
        }
    }

    public Sprite changecolor(bool _bad)
    {
        if(_bad)
        {
            // Integer Random.Range excludes the maximum, so any index of the bad sprite array can
            // be chosen.
            return _styles_stage[_style_selected]._bad_gems_colors[Random.Range(0,_styles_stage[_style_selected]._bad_gems_colors.Length)];
        }else{
            return _styles_stage[_style_selected]._good_gem_color;

        }

    }

    void creategems(float _x, Transform _parent, int _cell)
    {
        
        int _total_gems = 20;
         
        // y starts at the camera's bottom edge and rises by 2 × _size before each gem, so gem i
        // sits at -orthographicSize + 2 × _size × (i + 1).
        float y = -Camera.main.orthographicSize;

        for(int i = 0 ; i < _total_gems; i ++)
        {
            Sprite sprite = changecolor(true);
            GameObject _gem = Instantiate(Resources.Load("_backgem")) as GameObject;
            y += _size * 2;
            _gem.transform.localScale = new Vector3(_size,_size,_size);        
            _gem.GetComponent<SpriteRenderer>().sprite = sprite;
            _gem.transform.parent = _parent;
            _gem.transform.localPosition = new Vector3(_x, y, 0);
            _gem.transform.localRotation = Quaternion.identity;
            _gem.name = i.ToString();

            // Cell 0 creates one _gem_line per row with _total_cells slots, and later cells fill
            // slot _cell of the same rows, so cell 0 must be built first.
            if(_cell == 0)
            {
                _gem_line line = new _gem_line(new Transform[_total_cells]);
                GetComponent<_gamecontroll>()._g_lines.Add(line);
            }

            GetComponent<_gamecontroll>()._g_lines[i]._gems[_cell] = _gem.transform;
            GetComponent<_gamecontroll>()._gems.Add(_gem.transform);

        }

    }

    void _sizegems()
    {
        _size = _width_cells / 2 - 0.05f;
    }
    void createstage()
    {

        GameObject _object = GameObject.Find("_gems_game");
        Vector3 pos = new Vector3();
        Vector3 sca = new Vector3();
        Quaternion rot = new Quaternion();
        bool _found = _object != null;
        if(_found){
            pos = _object.transform.position;
            rot = _object.transform.rotation;
            sca = _object.transform.localScale;
            DestroyImmediate(_object);
        }

        _object = new GameObject();
        _object.name = "_gems_game";
        // With no earlier root the new one sits at the origin; else it takes the old root's
        // position, rotation and scale.
        if(!_found)
        {
            _object.transform.position = Vector3.zero;
        }else{

            _object.transform.position = pos;
            _object.transform.rotation = rot;
            _object.transform.localScale = sca;
            

        }

        // Gems tagged _badgem are removed, and both gem lists are cleared before rebuilding.
        GameObject[] _old_gems = GameObject.FindGameObjectsWithTag("_badgem");
        
        
        
        for(int i = 0 ; i < _old_gems.Length; i++)
        {
            DestroyImmediate(_old_gems[i]);
        }
        GetComponent<_gamecontroll>()._gems.Clear();
        GetComponent<_gamecontroll>()._g_lines.Clear();

        for(int i = 0 ; i < _lines.Count ; i++)
        {
            DestroyImmediate(_lines[i]);
        }

        _lines.Clear();

        // Half the total width plus a 0.1 margin; for example, 4 cells of width 1 give (4 + 0.2) /
        // 2 = 2.1, so the first column centre is at -2.1 + 0.5 = -1.6.
        float width = ((_width_cells * _total_cells) + 0.2f) / 2;
        Vector3 posl1 = new Vector3(- width, -10 , 0);
        
        for(int i = 0 ; i < _total_cells ; i++)
        {
            creategems(posl1.x + _width_cells / 2, _object.transform, i);
            // Columns are spaced 0.1 less than the cell width; with width 1, they sit at -1.6,
            // -0.7, 0.2 and 1.1.
            posl1.x += _width_cells - 0.1f ;
        }
    }








}
