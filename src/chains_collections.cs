/*
 * Serializable holders for a row of gem transforms and for a named combo tier with its colour and
 * tap counts.
 */
using UnityEngine;

[System.Serializable]
public class _gem_line
{
    public Transform[] _gems;

    public _gem_line (Transform[] gems)
    {
        _gems = gems;
    }
}

[System.Serializable]
public class _chains
{
    public string _chain_name;
    public Color  _chain_color;
    public int _taps_to_chain;
    public int _multiplicate_tap;
}
