using UnityEngine;

public enum _action { No_Action, Start_Game, Retry_Game, Game_Over }
public enum _banner_size { Banner, Smart_Banner }
public enum _banner_position { Top, Bottom }
public enum _reward_type { Coins, Lives }

/// <summary>
/// The one live ads admin, kept across scene loads: on each game action it hides and shows the ads
/// set for that action.
/// </summary>
public class _Advertisements_admin : MonoBehaviour
{
    public static _Advertisements_admin Instance;

    public _banner[] _banners;
    public _interstitial[] _interstitials;
    public _unityads[] _videos;
    public _unity_ads[] _rewarded_videos;

    void Awake()
    {
        // A later copy, as when the menu is loaded again, removes itself.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Hides each banner whose _hidden_on is hide, then shows each banner, interstitial and video
    /// whose _display_on is show.
    /// </summary>
    public void _check_banner_action(_action show, _action hide)
    {
        for (int i = 0; i < _banners.Length; i++)
        {
            if (_banners[i]._hidden_on == hide)
            {
                AdNetwork.Hide("banner " + _banners[i]._ID);
            }
        }
        for (int i = 0; i < _banners.Length; i++)
        {
            if (_banners[i]._display_on == show)
            {
                AdNetwork.Show("banner " + _banners[i]._ID + " " + _banners[i]._banner_size + " " + _banners[i]._banner_position);
            }
        }
        for (int i = 0; i < _interstitials.Length; i++)
        {
            if (_interstitials[i]._display_on == show)
            {
                AdNetwork.Show("interstitial " + _interstitials[i]._ID);
            }
        }
        for (int i = 0; i < _videos.Length; i++)
        {
            if (_videos[i]._display_on == show)
            {
                AdNetwork.Show("video");
            }
        }
        for (int i = 0; i < _rewarded_videos.Length; i++)
        {
            if (_rewarded_videos[i]._display_on == show)
            {
                AdNetwork.Show("rewarded video " + _rewarded_videos[i]._reward._quantity + " " + _rewarded_videos[i]._reward._type);
            }
        }
    }
}
