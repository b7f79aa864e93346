/*
 * Defines the horizontal band where taps count. Awake passes its top and bottom y to the
 * _gamecontroll on "_Game". _update_zone draws the band as two lines plus a half-transparent
 * centre sprite in _Color_Touch_Zone.
 */
using UnityEngine;

public class _touch_zone : MonoBehaviour
{
    [HideInInspector]
    public LineRenderer[] _lines;
    [Range(-4, 4)]
    
    public float _position_zone;
    [Range(0.5f, 5)]
    public float _height_zone;

    [HideInInspector]
    public Transform _center;
    public Color _Color_Touch_Zone;

    private void Awake()
    {
       // For example, a position of 1 and a height of 2 give a band from 0 to 2.
       float pos_min = _position_zone - _height_zone / 2;
       float pos_max = _position_zone + _height_zone / 2;
        GameObject.Find("_Game").GetComponent<_gamecontroll>()._usetouchezone(pos_max, pos_min);
    }

    public void _update_zone()
    {
       
       float pos_min = _position_zone - _height_zone / 2;
       float pos_max = _position_zone + _height_zone / 2;
       _lines[0].SetPosition(0, new Vector3(2.92f , pos_min, -0.5f) );
       _lines[0].SetPosition(1,  new Vector3(-2.92f , pos_min, -0.5f));

       _lines[1].SetPosition(0, new Vector3(2.92f , pos_max, -0.5f) );
       _lines[1].SetPosition(1,  new Vector3(-2.92f , pos_max, -0.5f));

       // Shared materials are changed, so other users of those materials take the colour too.
       _lines[0].sharedMaterial.color = _Color_Touch_Zone;
       _lines[1].sharedMaterial.color = _Color_Touch_Zone;
       
       _center.localScale = new Vector3(1, _height_zone / 2,0);
       _center.position = new Vector3(0, pos_max, 0);
       
       Color _col = _Color_Touch_Zone;
       _col.a = 0.5f;
       _center.Find("_sprite").GetComponent<SpriteRenderer>().color = _col;

       
    }

   
    
   
}
