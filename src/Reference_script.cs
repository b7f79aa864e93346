/*
 * Defines serializable ad settings (display and hide actions, IDs, banner size and position,
 * reward type and quantity), an empty tag component, and a component that spins its object about
 * the y axis while cycling its material's emission color along a gradient.
 */
using UnityEngine;

[System.Serializable]
public class _unityads
{
    public _action _display_on;
}
[System.Serializable]
public class _banner
{
    public string _ID;
    public _banner_size _banner_size;
    public _banner_position _banner_position;
    public _action _display_on;
    public _action _hidden_on = _action.No_Action;
}
[System.Serializable]
public class _interstitial
{
    public string _ID;
    public _action _display_on;
}
[System.Serializable]
public class _unity_ads
{
    public _action _display_on;
    public _reward _reward;
}
[System.Serializable]
public class _reward
{
    public _reward_type _type;
    public int _quantity;
}

public class _addtags : MonoBehaviour
{
}

//element spin
public class _background_color : MonoBehaviour
{
    public Gradient _gradient;
    public float _color_change_time = 5f;
    public float _rotation_speed = 5f;
    private void FixedUpdate()
    {
        transform.Rotate(Vector3.up * _rotation_speed * Time.deltaTime);
        // PingPong moves the gradient position from 0 up to 1 over _color_change_time seconds,
        // then back down over the same time.
        float _rate = Mathf.PingPong(Time.time / _color_change_time, 1);
        GetComponent<Renderer>().material.SetColor("_EmissionColor", _gradient.Evaluate(_rate));
    }
}
