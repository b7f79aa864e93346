/*
 * Drives the "Gems" scene through the base class's commands and checks how it plays: the layout,
 * scrolling, scoring and chains, lost attempts and game over, the best score, penalties for missed
 * gems, level styles, speed, the touch zone, pause and ads. The static helpers read live state
 * from the "_Game" object's _gamecontroll and _stage_design components and from the "_score" text.
 * TapGem waits one frame at a time until a matching gem is tappable, then presses its screen
 * point. Each test begins from a freshly started scene with PlayerPrefs cleared and the random
 * seed set to 1.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GemTests : Play
{
    public GemTests() : base("Gems") { }

    static _gamecontroll Control => Find<_gamecontroll>("_Game");
    static _stage_design Stage => Find<_stage_design>("_Game");
    /// <summary>
    /// Parses the shown HUD text rather than the controller's score field, so it reflects only what
    /// has been drawn, and it throws if the text is not an integer.
    /// </summary>
    static int Score => int.Parse(Find<Text>("_score").text);
    /// <summary>
    /// A lost attempt deactivates one icon; the attempts test shows index 2 is hidden first.
    /// </summary>
    static int AttemptsShown => Control._attempts.Count(a => a.activeSelf);
    /// <summary>
    /// Open interval matching the touch-zone line ends checked in the layout test, so a gem exactly
    /// at -3.5 or 0.5 is outside.
    /// </summary>
    static bool InZone(Transform gem) => gem.position.y > -3.5f && gem.position.y < 0.5f;
    /// <summary> Where the scene's scores are counted exactly, untapped gems cost nothing. </summary>
    static void NoPenalty() => Stage._penalize_no_touch_gem = _stage_design._penalize.No_Penalize;

    /// <summary> Waits for a gem of that tag inside the touch zone, or where told, taps it and gives it. </summary>
    static Transform TapGem(string tag, Func<Transform, bool> where = null)
    {
        Transform gem = null;
        // The gem is assigned inside the lambda so the one that satisfied the wait is returned
        // without searching again; with no filter, InZone is used, and WaitUntil fails after 30 s.
        WaitUntil(() => (gem = Control._gems.FirstOrDefault(g => g.tag == tag && (where ?? InZone)(g))) != null);
        Tap(gem.position);
        return gem;
    }

    /// <summary> How far the rows fall in a frame. </summary>
    static float Fall()
    {
        // Measures a gem above y 0, away from the bottom where a row is sent back to the top,
        // which would make the difference negative.
        Transform gem = Control._gems.First(g => g.position.y > 0);
        float y = gem.position.y;
        // One frame of about 1/60 s, so the result is the downward distance per frame and is
        // positive while rows fall.
        Do("wait 0.0167");
        return y - gem.position.y;
    }

    [Fact]
    public void the_stage_the_attempts_the_hud_and_the_touch_zone_are_laid_out()
    {
        // 20 rows of 4 gives the 80 gems, all tagged "_badgem" before Start.
        Assert.Equal(20, Control._g_lines.Count);
        Assert.All(Control._g_lines, line => Assert.Equal(4, line._gems.Length));
        Assert.Equal(80, GameObject.FindGameObjectsWithTag("_badgem").Length);
        Assert.Equal(new Vector3(0.55f, 0.55f, 0.55f), Control._gems[0].localScale);
        Assert.Equal(3, Control._attempts.Count);
        Color hud = Stage._styles_stage[0]._HUD_color;
        Assert.All(Control._attempts.Select(a => a.GetComponent<Image>()).Concat(Control._hud_colors), image => Assert.Equal(hud, image.color));

        _touch_zone zone = Find<_touch_zone>("_touch_zone");
        Assert.Equal(-3.5f, zone._lines[0].GetPosition(0).y);
        Assert.Equal(0.5f, zone._lines[1].GetPosition(1).y);
        Assert.Equal(new Vector3(0, 0.5f, 0), zone._center.position);
        Assert.Equal(new Vector3(1, 2, 0), zone._center.localScale);
    }

    [Fact]
    public void level_0_starts_with_bad_gems_scrolling_round_and_the_background_spinning_through_its_colours()
    {
        _custom_design style = Stage._styles_stage[0];
        // Control._color shows which sprite counts as good on this level.
        Assert.Equal(style._good_gem_color, Control._color.sprite);
        Assert.Equal(style._background_color, Camera.main.backgroundColor);
        Assert.All(Control._gems, g => Assert.Contains(g.GetComponent<SpriteRenderer>().sprite, style._bad_gems_colors));
        Assert.Empty(GameObject.FindGameObjectsWithTag("_gem"));
        Assert.Equal(3, AttemptsShown);

        Transform gem = Control._g_lines[0]._gems[0];
        float y = gem.position.y;
        Do("wait 0.2");
        Assert.True(gem.position.y < y);
        // After another second the same gem is above 10, having come back round to the top.
        Do("wait 1");
        Assert.True(gem.position.y > 10);

        _background_color back = Stage._backpingpong;
        Assert.Equal(style._Background_color_pingpong, back._gradient.colorKeys.Select(k => k.color));
        Assert.Equal(new[] { 0f, 1f }, back._gradient.colorKeys.Select(k => k.time));
        Assert.NotEqual(Quaternion.identity.w, back.transform.rotation.w);
        // Worked case: at Time.time 6, PingPong(1.2, 1) is 0.8, so the green channel must lie
        // within 0.01 of the gradient at 0.8.
        float expected = back._gradient.Evaluate(Mathf.PingPong(Time.time / 5, 1)).g;
        Assert.InRange(back.GetComponent<Renderer>().material.GetColor("_EmissionColor").g, expected - 0.01f, expected + 0.01f);
    }

    [Fact]
    public void after_start_each_row_coming_back_on_top_gets_one_good_gem()
    {
        // Within 5 s every row has come back on top, each receiving exactly one good gem.
        Do("click Start", "wait 5");

        Assert.All(Control._g_lines, line => Assert.Single(line._gems, g => g.tag == "_gem"));
        Assert.All(GameObject.FindGameObjectsWithTag("_gem"), g => Assert.Equal(Stage._styles_stage[0]._good_gem_color, g.GetComponent<SpriteRenderer>().sprite));
    }

    [Fact]
    public void good_gems_score_and_a_chain_shows_its_banner_and_raises_the_multiplier()
    {
        NoPenalty();
        Do("click Start");
        // A scored gem is retagged "_badgem", so tapping it again cannot score twice.
        Transform gem = TapGem("_gem");
        Do("wait 0.2");
        Assert.Equal(1, Score);
        Assert.Equal("_badgem", gem.tag);
        Assert.True(Control._sounds[0].isPlaying);

        TapGem("_gem");
        Transform third = TapGem("_gem");
        Assert.Equal("CHAIN x2", Find<Text>("_chaintxt").text);
        Assert.Equal(Color.yellow, third.Find("iconchain").GetComponent<SpriteRenderer>().color);
        Do("wait 0.3");
        // 1 + 1 + 2: the third tap in a row counts at multiplier 2.
        Assert.Equal(4, Score);
    }

    [Fact]
    public void each_threshold_raises_the_multiplier_the_last_holds_and_a_bad_tap_starts_over()
    {
        NoPenalty();
        Do("click Start");
        // Steps of 1, 1, 2, 2, 2, 3, 3: the multiplier is 1 for two taps, 2 for three, then stays
        // at 3.
        foreach (int score in new[] { 1, 2, 4, 6, 8, 11, 14 })
        {
            TapGem("_gem");
            Do("wait 0.35");
            Assert.Equal(score, Score);
            if (score == 6) Do("wait 3");
        }
        Assert.Equal("CHAIN x3", Find<Text>("_chaintxt").text);

        // The bad tap resets the multiplier, so the next good gem adds only 1 (14 to 15) and the
        // chain banner disappears.
        TapGem("_badgem");
        TapGem("_gem");
        Do("wait 0.35");
        Assert.Equal(15, Score);
        Assert.Null(GameObject.Find("_chain"));
    }

    [Fact]
    public void bad_gems_cost_attempts_and_the_last_ends_the_game_with_the_score_and_the_best()
    {
        Do("click Start");
        TapGem("_badgem");
        Assert.Equal(2, AttemptsShown);
        Assert.False(Control._attempts[2].activeSelf);

        // The third bad gem uses the last attempt. With PlayerPrefs cleared, a final score of 0
        // ties the best, which counts as a new best.
        TapGem("_badgem");
        TapGem("_badgem");
        Assert.NotNull(GameObject.Find("_gameover"));
        Assert.Equal("0", Find<Text>("_final_score").text);
        Assert.Equal("0", Find<Text>("_best_score").text);
        Assert.NotNull(GameObject.Find("_newbest"));
        Assert.True(PlayerPrefs.HasKey("bestscore"));
    }

    [Fact]
    public void on_a_stage_with_no_chains_a_bad_gem_still_costs_an_attempt()
    {
        // Builds the scene as usual, then empties _chains_combo, showing that losing an attempt
        // does not depend on any chain entry.
        Engine.AddScene("Gems with no chains", () => { Scenes.Gems(); Stage._chains_combo = new _chains[0]; });
        Host.Start("Gems with no chains");
        Do("click Start");
        TapGem("_badgem");
        Assert.Equal(2, AttemptsShown);
    }

    [Theory]
    [InlineData(0, "0", true)]
    [InlineData(5, "5", false)]
    public void the_best_is_replaced_and_celebrated_when_beaten_or_tied(int best, string shown, bool banner)
    {
        // A stored best of 0 is tied by the final 0, so it is rewritten and celebrated; a stored 5
        // is kept and no banner appears.
        PlayerPrefs.SetInt("bestscore", best);
        Do("click Start");
        for (int i = 0; i < 3; i++) TapGem("_badgem");

        Assert.Equal(shown, Find<Text>("_best_score").text);
        Assert.Equal(banner, GameObject.Find("_newbest") != null);
        Assert.Equal(int.Parse(shown), PlayerPrefs.GetInt("bestscore"));
    }

    [Theory]
    [InlineData(_stage_design._penalize.No_Penalize, 4, 3, true)]
    [InlineData(_stage_design._penalize.Remove_Score, 3, 3, true)]
    [InlineData(_stage_design._penalize.Remove_Chain, 3, 3, false)]
    [InlineData(_stage_design._penalize.Remove_Attempts, 3, 2, false)]
    [InlineData(_stage_design._penalize.Remove_Attempts_and_Chain, 3, 2, false)]
    [InlineData(_stage_design._penalize.Remove_Score_and_Chain, 2, 3, false)]
    public void a_good_gem_scrolling_away_untapped_is_penalised_as_set(_stage_design._penalize penalize, int score, int attempts, bool chain)
    {
        // Two taps give 2; the third counts at 2 while the chain holds and at 1 once it is reset.
        // So: No_Penalize 4; Remove_Score 2-1+2=3; chain resets 2+1=3; Remove_Score_and_Chain
        // 2-1+1=2. Losing an attempt also ends the chain.
        Stage._penalize_no_touch_gem = penalize;
        Do("click Start");
        TapGem("_gem");
        TapGem("_gem");
        // The lowest good gem is the one left to scroll out untapped.
        Transform missed = Control._gems.Where(g => g.tag == "_gem").OrderBy(g => g.position.y).First();
        float from = missed.position.y;
        // Its y rises only once it has wrapped back to the top, by which point the penalty has
        // been applied.
        WaitUntil(() => missed.position.y > from);
        TapGem("_gem");
        Do("wait 0.15");

        Assert.Equal(score, Score);
        Assert.Equal(attempts, AttemptsShown);
        Assert.Equal(chain, GameObject.Find("_chain") != null);
    }

    [Fact]
    public void reaching_the_levels_score_loads_the_next_style_behind_the_level_up_banner()
    {
        NoPenalty();
        Do("click Start");
        // Four chained taps bring the score to 6 (1, 2, 4, 6), enough to reach level 0's target.
        for (int i = 0; i < 4; i++) TapGem("_gem");
        float y = Control._gems[0].position.y;
        Do("wait 0.5");

        _custom_design style = Stage._styles_stage[1];
        Assert.Equal(1, Stage._style_selected);
        Assert.Equal(style._good_gem_color, Control._color.sprite);
        Assert.Equal(style._background_color, Camera.main.backgroundColor);
        Assert.Equal(style._HUD_color, Control._hud_colors[0].color);
        Assert.All(Control._gems.Where(g => g.tag == "_badgem"), g => Assert.Contains(g.GetComponent<SpriteRenderer>().sprite, style._bad_gems_colors));
        // The level-up banner is still crossing the screen, and meanwhile the rows are held still
        // (y unchanged).
        Assert.InRange(Find<Image>("_levelup").rectTransform.localPosition.x, -1500, 1499);
        Assert.Equal(y, Control._gems[0].position.y);
        Do("wait 3");
        // Once the banner is gone, the rows fall at style 1's _speed_gems per 1/60 s frame, to 3
        // decimals.
        Assert.Equal(style._speed_gems, Fall(), 3);
    }

    [Fact]
    public void past_the_last_style_a_score_that_falls_and_climbs_back_to_the_threshold_keeps_counting()
    {
        NoPenalty();
        Do("click Start");
        // Setting the score just under a threshold lets a single tap trigger each level-up; style
        // 2 is the last.
        Control._score = 4;
        TapGem("_gem");
        Do("wait 3.5");
        Control._score = 14;
        TapGem("_gem");
        Do("wait 3.5");
        Assert.Equal(2, Stage._style_selected);

        // Remove_Score lowers the score below 15 through missed gems. Climbing back above it must
        // neither load another style nor stop scoring.
        Stage._penalize_no_touch_gem = _stage_design._penalize.Remove_Score;
        WaitUntil(() => Score < 15);
        NoPenalty();
        TapGem("_gem");
        Do("wait 0.35");
        Assert.Equal(16, Score);
        Assert.Equal(2, Stage._style_selected);
    }

    [Fact]
    public void with_add_speed_time_the_speed_rises_every_three_seconds_up_to_the_next_styles()
    {
        Do("click Start");
        float fall = Fall();
        Do("wait 9.1");
        // After three 3-second steps the fall per frame has risen by about 0.003, roughly 0.001
        // per step.
        Assert.InRange(Fall() - fall, 0.0025f, 0.0035f);

        Do("wait 70");
        // After 70 more seconds the speed has stopped at about style 1's speed instead of rising
        // further.
        Assert.InRange(Fall(), Stage._styles_stage[1]._speed_gems - 0.0005f, Stage._styles_stage[1]._speed_gems + 0.0015f);
    }

    [Theory]
    [InlineData(0.7f, 3f, 0)]
    [InlineData(-5f, -3.7f, 0)]
    [InlineData(-3.3f, 0.3f, 1)]
    public void taps_count_only_inside_the_touch_zone(float from, float to, int score)
    {
        NoPenalty();
        Do("click Start");
        // The zone is -3.5 to 0.5, so gems found above 0.7 or below -3.7 are tapped outside it and
        // score nothing.
        TapGem("_gem", g => g.position.y > from && g.position.y < to);
        Do("wait 0.2");

        Assert.Equal(score, Score);
    }

    [Fact]
    public void pause_resume_retry_and_exit()
    {
        AudioSource theme = Control.GetComponent<music_control>()._theme;
        Transform gem = Control._gems[0];
        // Pausing sets the time scale to 0, which freezes the rows and mutes the theme.
        Do("click Start", "wait 1", "click Pause");
        float y = gem.position.y;
        Do("wait 1");
        Assert.Equal(y, gem.position.y);
        Assert.Equal(0, Time.timeScale);
        Assert.True(theme.mute);
        Assert.NotNull(GameObject.Find("_pausehud"));

        Do("click Resume");
        Assert.NotEqual(y, gem.position.y);
        Assert.False(theme.mute);
        Assert.Null(GameObject.Find("_pausehud"));

        // Retry sets the time scale back to 1 and restarts the theme near its start.
        Do("wait 1", "click Pause", "click Retry");
        Assert.Equal(1, Time.timeScale);
        Assert.InRange(theme.time, 0, 0.1f);
        Assert.Null(GameObject.Find("_pausehud"));
        Do("click Pause", "click Exit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void retry_after_game_over_starts_again_at_level_0()
    {
        NoPenalty();
        Do("click Start");
        for (int i = 0; i < 4; i++) TapGem("_gem");
        // Waits out the level-up pause so the game is on level 1 before losing.
        Do("wait 3.5");
        for (int i = 0; i < 3; i++) TapGem("_badgem");
        Assert.Equal(1, Stage._style_selected);

        Do("click Retry");
        Assert.Null(GameObject.Find("_gameover"));
        Assert.Equal(0, Score);
        Assert.Equal(0, Stage._style_selected);
        Assert.Equal(Stage._styles_stage[0]._good_gem_color, Control._color.sprite);
        Assert.Equal(3, AttemptsShown);
        // Retry leaves no "_star" object behind.
        Assert.Empty(GameObject.FindGameObjectsWithTag("_star"));
    }

    [Fact]
    public void start_retry_and_game_over_show_and_hide_their_ads()
    {
        Do("click Start");
        // Start logs only the banner. Game over hides it and shows an interstitial, and Retry then
        // logs the rewarded video.
        Assert.Equal(new[] { "show banner banner-1 Smart_Banner Bottom" }, AdNetwork.log);
        for (int i = 0; i < 3; i++) TapGem("_badgem");
        Do("click Retry");

        Assert.Equal(new[] { "show banner banner-1 Smart_Banner Bottom", "hide banner banner-1", "show interstitial interstitial-1", "show rewarded video 10 Coins" }, AdNetwork.log);
    }
}
