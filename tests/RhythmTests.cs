/*
 * Drives the rhythm game from "Main Menu": the menu, choosing a song, spawning and falling notes,
 * tap grading, hold notes, misses, pause, the song's end and the best score, navigation, ads and
 * the light. The helpers find the GameManager, read the "Score" and "Combo" texts, locate each
 * lane's button and list the active notes under that lane's spawner. LaneWithNoteAt picks the next
 * note in a height band above a button; NoteAt waits for one, and TapEveryNote taps each as it
 * arrives.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class RhythmTests : Play
{
    public RhythmTests() : base("Main Menu") { }

    static GameManager Manager => Object.FindObjectOfType<GameManager>();
    static int Score => int.Parse(Find<TMP_Text>("Score").text);
    static int Combo => int.Parse(Find<TMP_Text>("Combo").text);
    /// <summary>
    /// Lanes are numbered from 0, but the button objects are named from 1.
    /// </summary>
    static Vector3 Button(int lane) => GameObject.Find("Button " + (lane + 1)).transform.position;
    /// <summary>
    /// Inactive children are pooled notes that are not in play.
    /// </summary>
    static ButtonNote[] Notes(int lane) =>
        Children(Manager._spawner[lane].transform).Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<ButtonNote>()).ToArray();
    /// <summary> How far the note's head is above its lane's button. </summary>
    static float Height(ButtonNote note, int lane) => note.transform.position.y - Button(lane).y;

    static void StartSong(string song)
    {
        // 1.1 s covers the game scene loading and the one-second delay before the song starts,
        // shown by the Song B test.
        Do("click Play", "click " + song, "wait 1.1");
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// The lane of an untapped note within half a unit under that height above its button, with no
    /// note between it and the button, or -1.
    /// </summary>
    static int LaneWithNoteAt(float height, System.Func<ButtonNote, bool> which = null) =>
        Enumerable.Range(0, 4).FirstOrDefault(l => Notes(l).Any(n => !n.isClick && (which == null || which(n))
            && Height(n, l) < height && Height(n, l) > height - 0.5f
            && !Notes(l).Any(m => m != n && Height(m, l) > -1 && Height(m, l) < Height(n, l))), -1);

    /// <summary> Waits for the next untapped note to come within that height of its button, and gives its lane. </summary>
    static int NoteAt(float height, System.Func<ButtonNote, bool> which = null)
    {
        int lane = -1;
        // Allows 40 s instead of the default 30.
        WaitUntil(() => (lane = LaneWithNoteAt(height, which)) >= 0, 40);
        return lane;
    }

    /// <summary> Taps every note as it reaches its button until done; gives the number of taps. </summary>
    static int TapEveryNote(System.Func<bool> done)
    {
        int taps = 0;
        // Each pass either taps or runs one frame. A tapped note is marked isClick, so it is not
        // picked again.
        for (int lane; !done();)
            if ((lane = LaneWithNoteAt(0.2f)) < 0) Do("wait 0.0167");
            else
            {
                Tap(Button(lane));
                taps++;
            }
        return taps;
    }

    [Fact]
    public void the_menu_shows_the_title_the_best_score_the_music_and_a_cover_per_song()
    {
        PlayerPrefs.SetInt("BestScore", 1234);
        Host.Start("Main Menu");

        Assert.True(GameObject.Find("Title Panel").activeSelf);
        Assert.Null(GameObject.Find("Song List"));
        Assert.Equal("1234", Find<TMP_Text>("Best Score").text);
        AudioSource music = Find<AudioSource>("MainMenu");
        Assert.True(music.isPlaying);
        Assert.Equal("Song A", music.clip.name);
        Do("click Play");
        Assert.Equal(new[] { "Song A", "Song B", "Song C" }, Children(GameObject.Find("Covers").transform).Select(c => c.Find("Name").GetComponent<TMP_Text>().text));
    }

    [Fact]
    public void play_shows_the_song_list_in_place_of_the_title()
    {
        Do("click Play");

        Assert.NotNull(GameObject.Find("Song List"));
        Assert.Null(GameObject.Find("Title Panel"));
    }

    [Fact]
    public void more_and_rate_open_their_addresses()
    {
        Do("click More", "click Rate");

        Assert.Contains("OpenURL https://example.com/more\nOpenURL https://example.com/rate", printed.ToString());
    }

    [Fact]
    public void exit_and_escape_quit()
    {
        Do("click Exit");
        Assert.True(Engine.quit);

        Host.Start("Main Menu");
        Do("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void a_chosen_song_loads_the_game_and_plays_after_a_second()
    {
        Do("click Play", "click Song B", "wait 0.9");
        AudioSource song = Manager.GetComponent<AudioSource>();
        Assert.False(song.isPlaying);

        Do("wait 0.2");
        Assert.True(song.isPlaying);
        Assert.Equal("Song B", song.clip.name);
    }

    [Fact]
    public void notes_spawn_in_random_lanes_from_growing_pools_and_fall_faster()
    {
        StartSong("Song C");
        float speed = Manager.speed;
        Do("wait 8");

        Assert.True(Manager.speed > speed);
        Assert.True(Enumerable.Range(0, 4).Count(l => Notes(l).Length > 0) >= 2);
        ButtonNote note = Enumerable.Range(0, 4).SelectMany(Notes).OrderByDescending(n => n.transform.position.y).First();
        float y = note.transform.position.y;
        Do("wait 0.1");
        Assert.True(note.transform.position.y < y);
        // On a device at 30 frames a second a frame takes twice as long, and a note falls twice as far.
        y = note.transform.position.y;
        Engine.Frame(1 / 30f);
        // At 1/30 s the fall is twice the speed, so speed is the distance per 1/60 s.
        Assert.Equal(Manager.speed * 2, y - note.transform.position.y, 3);

        ButtonSpawner lane = Manager._spawner[0];
        // Calling SpawnButton directly grows the pool to at least 400 notes. Those with collider
        // depth above 1 are holds, expected to be 10% to 30% of them.
        for (int i = 0; i < 400; i++) lane.SpawnButton();
        Assert.True(lane.transform.childCount >= 400);
        int holds = Children(lane.transform).Count(t => t.GetComponent<BoxCollider>().size.z > 1);
        Assert.InRange(holds, 40, 120);
    }

    [Fact]
    public void a_tap_grades_the_note_on_the_button_and_an_empty_lane_is_a_miss()
    {
        StartSong("Song C");
        // A head within 0.2 of the button grades perfect: 100 points and combo 1.
        Tap(Button(NoteAt(0.2f)));
        Assert.Equal(100, Score);
        Assert.Equal(1, Combo);

        // A lane with no head within 3 units. Tapping it leaves the score at 100 and resets the
        // combo to 0.
        int empty = Enumerable.Range(0, 4).First(l => !Notes(l).Any(n => Height(n, l) < 3));
        Tap(Button(empty));
        Assert.Equal(100, Score);
        Assert.Equal(0, Combo);
    }

    [Theory]
    [InlineData(0.7f, 0, 50)]
    [InlineData(1.9f, 0, 10)]
    [InlineData(0.7f, 3, 50)]
    public void the_grade_follows_the_head_of_a_note_or_hold_above_the_button(float height, int hold, int score)
    {
        StartSong("Song C");
        // Collider depth is 1 + hold, so hold 3 means depth 4. Heads between 0.2 and 0.7 grade 50
        // and between 1.4 and 1.9 grade 10, for a hold as well as a single note.
        Tap(Button(NoteAt(height, n => n.GetComponent<BoxCollider>().size.z == 1 + hold)));

        Assert.Equal(score, Score);
    }

    [Fact]
    public void holding_on_a_hold_note_scores_perfect_again_at_each_delay()
    {
        StartSong("Song C");
        int lane = NoteAt(0.2f, n => n.GetComponent<BoxCollider>().size.z > 1);
        // Press without release: the tap scores 100, and by 0.5 s the hold has scored another 100.
        Tap(Button(lane), "press");
        Do("wait 0.5");

        Assert.Equal(200, Score);
        Animator button = Find<Animator>("Button " + (lane + 1));
        Assert.True(button.GetBool("Click"));
        Do("release");
        Assert.False(button.GetBool("Click"));
    }

    [Fact]
    public void a_passing_note_is_a_miss_unless_tapped_and_goes_back_to_its_pool()
    {
        StartSong("Song C");
        int lane = NoteAt(0.2f);
        ButtonNote tapped = Notes(lane).OrderBy(n => n.transform.position.y).First();
        // Taps until the chosen note is deactivated. It is back in its pool at the spawner's
        // origin, and the combo counts every tap.
        int taps = TapEveryNote(() => !tapped.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, tapped.transform.localPosition);
        Assert.Equal(taps, Combo);

        // With no further taps, a passing note resets the combo within 5 s. The score still shows
        // 100 for each earlier tap.
        WaitUntil(() => Combo == 0, 5);
        Assert.Equal(taps * 100, Score);
    }

    [Fact]
    public void pause_stops_time_music_notes_and_taps_until_resume()
    {
        StartSong("Song C");
        int lane = NoteAt(0.2f);
        Do("click Pause");
        Vector3 note = Notes(lane).First().transform.position;
        Do("wait 1");
        // The tap during the pause scores nothing and the note does not move.
        Tap(Button(lane));

        Assert.NotNull(GameObject.Find("Pause Screen"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(Manager.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(note, Notes(lane).First().transform.position);
        Assert.Equal(0, Score);

        Do("click Resume");
        Assert.Null(GameObject.Find("Pause Screen"));
        Assert.True(Manager.GetComponent<AudioSource>().isPlaying);
        Assert.NotEqual(note, Notes(lane).First().transform.position);
    }

    [Fact]
    public void the_songs_end_brings_game_over_and_a_new_best_shown_in_the_menu()
    {
        StartSong("Song A");
        float end = Time.time + 4;
        TapEveryNote(() => Time.time > end);
        int score = Score;
        WaitUntil(() => GameObject.Find("Game Over") != null);

        // Game Over comes only after Time.time has passed 19 s, even though tapping stopped after
        // 4 s.
        Assert.True(Time.time > 15 + 1 + 3);
        Assert.NotNull(GameObject.Find("New High Score"));
        Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
        Do("click Home");
        Assert.Equal(score.ToString(), Find<TMP_Text>("Best Score").text);
    }

    [Fact]
    public void home_retry_and_exit()
    {
        StartSong("Song B");
        // Retry reloads the same song and restarts it near 0 after the delay.
        Do("wait 2", "click Pause", "click Retry", "wait 1.1");
        AudioSource song = Manager.GetComponent<AudioSource>();
        Assert.Equal("Song B", song.clip.name);
        Assert.InRange(song.time, 0, 0.2f);

        Do("click Pause", "click Home");
        Assert.Equal("Main Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        StartSong("Song B");
        Assert.True(Manager.GetComponent<AudioSource>().isPlaying);
        Do("click Pause", "click Exit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void start_retry_and_game_over_show_and_hide_their_ads()
    {
        StartSong("Song A");
        Assert.Equal(new[] { "show banner banner-1 Smart_Banner Bottom" }, AdNetwork.log);
        Do("click Pause", "click Retry", "wait 1.1");
        // Retry logs the rewarded video second, right after the banner.
        Assert.Equal("show rewarded video 10 Coins", AdNetwork.log[1]);
        WaitUntil(() => GameObject.Find("Game Over") != null);

        // The last log entries, after the first three, are the banner being hidden and the
        // interstitial shown at game over.
        Assert.Equal(new[] { "hide banner banner-1", "show interstitial interstitial-1" }, AdNetwork.log.Skip(3));
    }

    [Fact]
    public void the_light_sweeps_its_gradient_back_and_forth()
    {
        StartSong("Song B");
        Light light = Find<Light>("Light");
        Gradient gradient = light.GetComponent<LightColorChanger>()._gradient;

        Do("wait 2");
        // For the first 5 s the light follows the gradient at Time.time / 5. After that it runs
        // back, as at 2 - Time.time / 5; at 8 s that is 0.4.
        Assert.Equal(gradient.Evaluate(Time.time / 5).ToString(), light.color.ToString());
        Do("wait 6");
        Assert.Equal(gradient.Evaluate(2 - Time.time / 5).ToString(), light.color.ToString());
    }
}
