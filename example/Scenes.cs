// The scenes as Unity loads them from their scene files: the objects, their components and the
// values a designer sets in the inspector. Sprites and clips are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each public method builds one scene from scratch; the helpers below place every object at local
/// x, y, z under its parent.
/// </summary>
public static class Scenes
{
    public static void MainMenu()
    {
        MainCamera();
        SongManager songs = Add<SongManager>("SongManager");
        songs.songCollection = new[] { Clip("Song A", 15), Clip("Song B", 25), Clip("Song C", 40) };
        Ads();
        Transform canvas = Ui("Canvas").transform;

        MainMenu menu = Add<MainMenu>("MainMenu");
        // AudioSource plays on awake by default; turning that off leaves it silent until a script
        // starts it.
        menu.gameObject.AddComponent<AudioSource>().playOnAwake = false;
        menu._RateURL = "https://example.com/rate";
        menu._MoreURL = "https://example.com/more";
        menu.textHighScore = Tmp("Best Score", canvas, "0", 0, 800);
        menu._PanelTittle = Ui("Title Panel", canvas);
        Tmp("Title", menu._PanelTittle.transform, "RHYTHM", 0, 400);
        Buttons(menu._PanelTittle.transform, ("Play", menu.ClickPlay));
        // The bar sits at y -700, and its three buttons run down from there at local y 0, -150 and
        // -300.
        Buttons(Ui("Bottom Bar", canvas, 0, -700).transform, ("More", menu.ClickMore), ("Rate", menu.ClickRate), ("Exit", menu.ClickExit));
        menu._PanelMenu = Ui("Song List", canvas);
        menu._CoverParent = Ui("Covers", menu._PanelMenu.transform);

        // Built with no parent, outside the canvas, and handed to Engine.Asset before the menu
        // keeps it as _prefabCover.
        SongCover cover = Ui<SongCover>("Cover", null);
        cover.gameObject.AddComponent<Button>();
        cover._textName = Tmp("Name", cover.transform, "");
        Engine.Asset(cover.gameObject);
        menu._prefabCover = cover;
    }

    /// <summary> Four lanes; notes fall from y 6 to the buttons at y -3 and leave through the triggers below them. </summary>
    public static void Game()
    {
        MainCamera();
        LightColorChanger changer = Add<Light>("Light", null, 0, 0, -5).gameObject.AddComponent<LightColorChanger>();
        changer._gradient = new Gradient();
        // Only the colour keys change; passing the current alphaKeys keeps the default alpha of 1
        // at both ends.
        changer._gradient.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.blue, 1) }, changer._gradient.alphaKeys);
        Transform canvas = Ui("Canvas").transform;

        GameObject note = Obj("Note");
        // The buttons' mask, 1 << 2, takes in layer 2 only, so this layer and that mask must
        // change together.
        note.layer = 2;
        note.transform.localRotation = Quaternion.Euler(90, 0, 0);
        note.AddComponent<BoxCollider>();
        ButtonNote prefab = note.AddComponent<ButtonNote>();
        prefab._upArrow = Add<SpriteRenderer>("Arrow", note.transform);
        Engine.Asset(note);

        GameManager manager = Add<GameManager>("GameManager");
        manager.gameObject.AddComponent<AudioSource>().playOnAwake = false;
        manager.scoreIncreaser = new[] { 100, 50, 10 };
        manager.minSpawnTime = 0.4f;
        manager.maxSpawnTime = 1.2f;
        manager.startSpeed = 0.05f;
        manager.speedMultiplier = 0.002f;
        // One effect per judgement, in the order Perfect, Great, Bad, Miss, each a child of the
        // manager.
        manager._comboParticle = new[] { "Perfect", "Great", "Bad", "Miss" }.Select(n => Add<ParticleSystem>(n + " Effect", manager.transform)).ToArray();
        manager.textScore = Tmp("Score", canvas, "0", -300, 850);
        manager.textCombo = Tmp("Combo", canvas, "0", 0, 850);
        manager.textHighScore = Tmp("High Score", canvas, "0", 300, 850);
        manager._spawner = new ButtonSpawner[4];
        for (int i = 0; i < 4; i++)
        {
            // Lanes sit 1.2 apart around 0: x is -1.8, -0.6, 0.6 and 1.8.
            float x = -1.8f + 1.2f * i;
            Transform lane = Obj("Lane " + (i + 1)).transform;
            manager._spawner[i] = Add<ButtonSpawner>("Spawner", lane, x, 6);
            manager._spawner[i].prefabButton = prefab;
            ButtonChecker button = Add<ButtonChecker>("Button " + (i + 1), lane, x, -3, -0.5f);
            button.gameObject.AddComponent<Animator>();
            button.gameObject.AddComponent<BoxCollider>();
            button.mask = 1 << 2;
            button._touchEffect = Obj("Touch Effect", button.transform);
            button._touchEffect.SetActive(false);
            button._touchParticle = button.gameObject.AddComponent<ParticleSystem>();
            // The disabler sits at y -5.5, 2.5 below the button; its trigger, 2 tall, spans y -6.5
            // to -4.5.
            BoxCollider trigger = Add<ButtonDisabler>("Disabler", lane, x, -5.5f).gameObject.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(1, 2, 1);
        }

        Buttons(canvas, ("Pause", manager.ClickPause));
        manager._pauseScreen = Ui("Pause Screen", canvas);
        Buttons(manager._pauseScreen.transform, ("Resume", manager.ClickResume), ("Home", manager.ClickHome), ("Retry", manager.ClickRetry), ("Exit", manager.ClickExit));
        manager._pauseScreen.SetActive(false);
        manager._gameOverScreen = Ui("Game Over", canvas);
        Tmp("Game Over Title", manager._gameOverScreen.transform, "GAME OVER", 0, 400);
        manager._newHighScoreView = Tmp("New High Score", manager._gameOverScreen.transform, "NEW HIGH SCORE", 0, 250).gameObject;
        Buttons(manager._gameOverScreen.transform, ("Home", manager.ClickHome), ("Retry", manager.ClickRetry), ("Exit", manager.ClickExit));
        manager._gameOverScreen.SetActive(false);
    }

    /// <summary> Built as the Unity editor leaves it: its buttons updatestyle(true) and _update_zone() have been run. </summary>
    public static void Gems()
    {
        MainCamera();
        Ads();
        Transform canvas = Ui("Canvas").transform;

        GameObject gem = Obj("_backgem");
        gem.tag = "_badgem";
        gem.AddComponent<SpriteRenderer>();
        gem.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        Engine.Asset(gem, "_backgem");
        GameObject icon = Obj("_chain_icon");
        icon.tag = "_star";
        icon.AddComponent<SpriteRenderer>();
        Engine.Asset(icon, "_chain_icon");

        GameObject game = Obj("_Game");
        _stage_design stage = game.AddComponent<_stage_design>();
        _gamecontroll control = game.AddComponent<_gamecontroll>();
        music_control music = game.AddComponent<music_control>();
        _pause pause = game.AddComponent<_pause>();
        music._theme = Sound("_theme", game.transform, 60);
        music._theme.loop = true;
        // The order of names fixes each index of _sounds: 0 good, 1 bad, 2 chain, 3 level up; each
        // clip lasts 0.5 s.
        control._sounds = new[] { "_sound_good", "_sound_bad", "_sound_chain", "_sound_levelup" }.Select(n => Sound(n, game.transform, 0.5f)).ToArray();
        foreach (AudioSource sound in control._sounds) sound.playOnAwake = false;

        // Arguments after the HUD colour fill _Background_color_pingpong, so these styles get two,
        // three and two of them.
        stage._styles_stage = new List<_custom_design>
        {
            Style(0, 0.08f, 5, new Color(0.1f, 0.1f, 0.3f), Color.cyan, Color.blue, Color.cyan),
            Style(1, 0.1f, 15, new Color(0.3f, 0.1f, 0.1f), Color.yellow, Color.red, Color.yellow, Color.magenta),
            Style(2, 0.12f, 0, new Color(0.1f, 0.3f, 0.1f), Color.green, Color.green, Color.white),
        };
        stage._total_cells = 4;
        stage._width_cells = 1.2f;
        stage._attempts = 3;
        stage._penalize_no_touch_gem = _stage_design._penalize.Remove_Score;
        stage._speed_control = _stage_design._speedcontrol.Add_Speed_Time;
        // Each chain gives its name, colour, taps to reach it and tap multiplier: 3 taps for x2, 6
        // for x3.
        stage._chains_combo = new[] { Chain("CHAIN x2", Color.yellow, 3, 2), Chain("CHAIN x3", Color.magenta, 6, 3) };
        stage._style_selected = 0;

        control._attempts = new List<GameObject>();
        control._ui_score = Label("_score", canvas, "0", 0, 850);
        control._color = Ui<Image>("_color", canvas, 400, 850);
        control._hud_colors = new[] { Ui<Image>("_top_bar", canvas, 0, 900), Ui<Image>("_bottom_bar", canvas, 0, -900) };
        Image panel = Ui<Image>("_attempts_panel", canvas, -350, 850);
        panel.rectTransform.sizeDelta = new Vector2(300, 100);
        Ui<Image>("_attemp_icon", panel.transform, -100, 0);
        Label("_chaintxt", Ui<Image>("_chain", canvas, -1500, 300).transform, "");
        Label("uptxt", Ui<Image>("_levelup", canvas).transform, "LEVEL UP");

        gameover over = Ui<gameover>("_gameover", canvas);
        control._GameOverHUD = over;
        over._newbestscore = Ui<Image>("_newbest", over.transform, -1000, 300);
        Label("_newbesttxt", over._newbestscore.transform, "NEW BEST");
        stage._HUD = new[] { Label("_final_score", over.transform, "", 0, 150), Label("_best_score", over.transform, "", 0, 50), Label("_best_score_bar", over.transform, "", 0, -50) };
        Buttons(over.transform, ("Retry", pause._retrygame), ("Exit", pause._exitgame));
        over.gameObject.SetActive(false);

        Buttons(canvas, ("Pause", pause._pause_game));
        pause._pausehud = Ui("_pausehud", canvas);
        Buttons(pause._pausehud.transform, ("Resume", pause._resume), ("Retry", pause._retrygame), ("Exit", pause._exitgame));
        pause._pausehud.SetActive(false);
        Button start = Btn("Start", canvas, control.startgame, 0);
        // Added after startgame, so on the same click startgame runs first and then the button
        // hides itself.
        start.onClick.AddListener(() => start.gameObject.SetActive(false));

        _touch_zone zone = Add<_touch_zone>("_touch_zone");
        zone._position_zone = -1.5f;
        zone._height_zone = 4;
        zone._Color_Touch_Zone = Color.cyan;
        zone._lines = new[] { Add<LineRenderer>("_line_min", zone.transform), Add<LineRenderer>("_line_max", zone.transform) };
        zone._center = Obj("_center", zone.transform).transform;
        Add<SpriteRenderer>("_sprite", zone._center);

        // z 5 puts the background farther from the camera, at z -10, than the objects at z 0.
        _background_color back = Add<_background_color>("_background", null, 0, 0, 5);
        back.gameObject.AddComponent<MeshRenderer>();
        back._gradient = new Gradient();
        stage._backpingpong = back;

        stage.updatestyle(true);
        zone._update_zone();
    }

    /// <summary>
    /// The HUD colour also serves as the line colour; each level gets its own named blank sprites.
    /// </summary>
    static _custom_design Style(int level, float speed, int maxScore, Color background, Color hud, params Color[] pingpong) => new _custom_design
    {
        _bad_gems_colors = new[] { Blank("bad gem A " + level), Blank("bad gem B " + level), Blank("bad gem C " + level) },
        _good_gem_color = Blank("good gem " + level),
        _speed_gems = speed,
        _line_color = hud,
        _background_color = background,
        _max_score_level = maxScore,
        _HUD_color = hud,
        _Background_color_pingpong = pingpong,
    };

    static _chains Chain(string name, Color color, int taps, int multiplier) =>
        new _chains { _chain_name = name, _chain_color = color, _taps_to_chain = taps, _multiplicate_tap = multiplier };

    /// <summary> A banner on start, hidden at game over; an interstitial at game over; a rewarded video on retry. </summary>
    static void Ads()
    {
        _Advertisements_admin admin = Add<_Advertisements_admin>("_Advertisements_admin");
        admin._banners = new[] { new _banner { _ID = "banner-1", _banner_size = _banner_size.Smart_Banner, _banner_position = _banner_position.Bottom, _display_on = _action.Start_Game, _hidden_on = _action.Game_Over } };
        admin._interstitials = new[] { new _interstitial { _ID = "interstitial-1", _display_on = _action.Game_Over } };
        // No plain videos; the array is empty rather than null.
        admin._videos = new _unityads[0];
        admin._rewarded_videos = new[] { new _unity_ads { _display_on = _action.Retry_Game, _reward = new _reward { _type = _reward_type.Coins, _quantity = 10 } } };
    }

    static void MainCamera()
    {
        Camera camera = Add<Camera>("Main Camera", null, 0, 0, -10);
        camera.tag = "MainCamera";
        // orthographicSize is half the view's height: 5 gives 10 world units when the camera is
        // orthographic.
        camera.orthographicSize = 5;
    }

    static Sprite Blank(string name) => new Sprite { name = name };
    /// <summary>
    /// lengthSamples counts per channel: a 15 s stereo clip at 44100 Hz has 661500 samples per
    /// channel.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);

    static AudioSource Sound(string name, Transform parent, float seconds)
    {
        AudioSource sound = Add<AudioSource>(name, parent);
        sound.clip = Clip(name, seconds);
        return sound;
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) => Place(new GameObject(name), parent, x, y, z);
    /// <summary>
    /// UI objects get a RectTransform from the start and always lie at z 0.
    /// </summary>
    static GameObject Ui(string name, Transform parent = null, float x = 0, float y = 0) => Place(new GameObject(name, typeof(RectTransform)), parent, x, y, 0);
    static GameObject Place(GameObject go, Transform parent, float x, float y, float z)
    {
        // The parent goes first: Transform.parent keeps the world pose, so setting it after
        // localPosition would turn x, y and z into world coordinates.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }
    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component => Obj(name, parent, x, y, z).AddComponent<T>();
    static T Ui<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component => Ui(name, parent, x, y).AddComponent<T>();

    static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        Text label = Ui<Text>(name, parent, x, y);
        label.text = text;
        return label;
    }
    static TMP_Text Tmp(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        TMP_Text label = Ui<TMP_Text>(name, parent, x, y);
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, Action click, float y)
    {
        Button button = Ui<Button>(name, parent, 0, y);
        button.onClick.AddListener(click);
        return button;
    }
    /// <summary> Buttons in a column, each named by its label. </summary>
    static void Buttons(Transform parent, params (string name, Action click)[] buttons)
    {
        // Each button sits 150 below the last: four buttons land at y 0, -150, -300 and -450.
        for (int i = 0; i < buttons.Length; i++) Btn(buttons[i].name, parent, buttons[i].click, -150 * i);
    }
}
