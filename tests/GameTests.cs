// The game's jobs, played through the start's scenes as a player plays them, then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so the constructor gives every test a fresh empty
/// prefs file, time scale 1, no quit, captured output and the menu scene. Parallel runs are off
/// because all of these are static.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Collects standard output: one line per sound played, each the clip's name, plus any message
    /// from Program.Do.
    /// </summary>
    readonly StringWriter speaker = new StringWriter();

    public GameTests()
    {
        PlayerPrefs.file = Path.GetTempFileName();
        Time.timeScale = 1;
        Application.quit = false;
        Console.SetOut(speaker);
        // Debug.Log writes to standard error; dropping it keeps the scripts' logging out of the
        // test output.
        Console.SetError(TextWriter.Null);
        Program.Start();
    }

    public void Dispose() => File.Delete(PlayerPrefs.file);

    static void Do(params string[] lines)
    {
        foreach (var line in lines) Program.Do(line);
    }

    /// <summary>
    /// FindObjectOfType searches only active objects of the running scene, so these give null while
    /// the menu is shown.
    /// </summary>
    static PlayerController Player => UnityEngine.Object.FindObjectOfType<PlayerController>();
    static HealhScript Life => UnityEngine.Object.FindObjectOfType<HealhScript>();
    static GameObject Shown(string name) => GameObject.Find(name);
    static string Texts(string name) => string.Join(" ", Shown(name).GetComponents<Text>().Select(t => t.text));
    static string Material(string name) => Shown(name).GetComponent<SkinnedMeshRenderer>().sharedMaterial.name;
    /// <summary>
    /// Empty entries are removed, so a trailing newline adds no blank last item.
    /// </summary>
    string[] Played => speaker.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

    static void InSpawnArea(Vector3 p)
    {
        Assert.InRange(p.x, -25, 33);
        Assert.Equal(2, p.y);
        Assert.InRange(p.z, 2, 37);
    }

    [Fact]
    public void NameIsSavedAndShownAtGameOver()
    {
        // 121 seconds is 2420 frames of 0.05 s. The test expects the game to be over by then, with
        // the typed name saved and first among the game-over texts.
        Do("type Ann", "press edit", "press SGame", "wait 121");
        Assert.Equal("Ann", PlayerPrefs.GetString("Name", null));
        Assert.StartsWith("Ann ", Texts("Dui"));
    }

    [Fact]
    public void SkinStepsWrappingBothWaysAndTheGameWearsTheSavedOne()
    {
        // From Red, index 0, switchl wraps to Gold, index 3, and switchr wraps back. One more
        // switchr reaches Blue, index 1, which upload is expected to save.
        Do("press switchl");
        Assert.Equal("Gold", Material("Model"));
        Do("press switchr");
        Assert.Equal("Red", Material("Model"));
        Do("press switchr", "press upload", "press SGame");
        Assert.Equal(1, PlayerPrefs.GetInt("Skin", 0));
        Assert.Equal("Blue", Material("Player"));
    }

    [Fact]
    public void ButtonsChangeScenesAndQuit()
    {
        // The walk to (6, 0, 0) passes the shield at x 4, which gives the 50 points checked below.
        Do("press SGame", "click 6 0", "wait 2");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(50, Player.score);
        Do("press RGame");
        Assert.Equal(0, Player.score);
        Do("press Mmenu");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Shown("Model"));
        Do("press EGame");
        Assert.True(Application.quit);
    }

    [Fact]
    public void ClickWalksThePlayerThereTurningWithStepsUntilArrival()
    {
        // At 3.5 units per second the player has covered 3.5 of the 10 units after one second, so
        // it is still running. The remaining 6.5 take about 1.9 s, well inside the next wait of
        // three.
        Do("press SGame", "click 10 0", "wait 1");
        var animator = Player.GetComponent<Animator>();
        Assert.True(Player.steps.isPlaying);
        Assert.True(animator.GetBool("isRunning"));
        var rotation = Player.transform.rotation;
        // Twice atan2(y, w) is the yaw in degrees of a turn about y alone; facing +x from the
        // origin is 90.
        Assert.InRange(2 * Math.Atan2(rotation.y, rotation.w) * 180 / Math.PI, 85, 95);
        Do("wait 3");
        Assert.Equal(new Vector3(10, 0, 0), Player.transform.position);
        Assert.False(Player.steps.isPlaying);
        Assert.False(animator.GetBool("isRunning"));
    }

    [Theory]
    [InlineData("Shield", "click 6 0", "shields", 50, "Get")]
    [InlineData("Gem", "click -6 0", "gems", 250, "Gem")]
    [InlineData("Health", "click 0 4", "packs", 100, "Health")]
    [InlineData("Scroll", "click 0 -6", "scrolls", 100, "Get")]
    public void TouchingAPickupCountsScoresPlaysAndReplacesIt(string tag, string click, string counter, float points, string sound)
    {
        // Each click target lies past its pickup, and the boxes meet once the player is within 1
        // unit of it. For example, z below -3 meets the scroll at -4, which one second at 3.5
        // units per second reaches.
        Do("press SGame", click, "wait 1");
        // The counter is read by name and compared with a boxed 1f, so it must be a float field.
        Assert.Equal(1f, typeof(PlayerController).GetField(counter).GetValue(Player));
        Assert.Equal(points, Player.score);
        Assert.Equal(sound, Played.Last());
        var copies = Engine.objects.Where(g => g.tag == tag).Select(g => g.transform.position).ToList();
        if (tag == "Health") Assert.Equal(new Vector3(1, -2, 1), Assert.Single(copies));
        else if (tag == "Scroll") Assert.Empty(copies);
        else InSpawnArea(Assert.Single(copies));
    }

    [Fact]
    public void HealthBonusIsCappedAt120()
    {
        Do("press SGame");
        Life.timer = 100;
        Do("click 0 4", "wait 0.5");
        // The range leaves room for the drain during the half second after the pickup; the test
        // expects the total to stop at 120.
        Assert.InRange(Life.timer, 119, 120);
    }

    [Fact]
    public void ScrollChoice1DoublesPointsFor30SecondsThenANewScrollSpawns()
    {
        Do("press SGame", "click 0 -6", "wait 1");
        // With time scale 0, Engine.Frame skips ticks and triggers, so the player stands still
        // while the choice is shown.
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Shown("ScrollChoice"));
        Do("press ScrollChoice1", "wait 2", "click 4 -6", "wait 2", "click 4 2", "wait 3");
        Assert.Null(Shown("ScrollChoice"));
        Assert.NotNull(Shown("Mult"));
        // The scroll's 100 plus the shield's 50 doubled; the two clicks lead the player along x 4
        // through the shield at z 0.
        Assert.Equal(100 + 2 * 50, Player.score);
        // After this wait about 31 seconds have passed since the choice, past the 30 seconds the
        // test name gives the doubling.
        Do("wait 24");
        Assert.Equal(1, Player.multiplier);
        Assert.Null(Shown("Mult"));
        InSpawnArea(Assert.Single(Engine.objects, g => g.tag == "Scroll").transform.position);
    }

    [Fact]
    public void ScrollChoice2HalvesTheDrain()
    {
        Do("press SGame", "click 0 -6", "wait 1", "press ScrollChoice2");
        Assert.NotNull(Shown("DOT"));
        float before = Life.timer;
        Do("wait 10");
        // Ten seconds at half drain should take about 5 off; the range allows for a few frames'
        // difference.
        Assert.InRange(before - Life.timer, 4.9, 5.1);
    }

    [Fact]
    public void TimerHoldsWhileAScrollIsChosen()
    {
        Do("press SGame", "click 0 -6", "wait 1", "press pause", "press resume");
        float before = Life.timer;
        Do("wait 5");
        Assert.Equal(before, Life.timer);
    }

    [Fact]
    public void HudFollowsThePlayersCounters()
    {
        // Shield 50 plus gem 250 gives the 300. The twelve units back to x -6 take about 3.4 s,
        // inside the wait of 4.
        Do("press SGame", "click 6 0", "wait 2", "click -6 0", "wait 4");
        Assert.Equal("1", Texts("Shields"));
        Assert.Equal("1", Texts("Gems"));
        Assert.Equal("0", Texts("Health packs"));
        Assert.Equal("300", Texts("Score"));
    }

    [Fact]
    public void LifeRunsOutStoppingStepsSavingTheBeatenHighScoreAndFreezing()
    {
        Do("press SGame", "click 6 0", "wait 15");
        Assert.Equal("h11", Life.ui.sprite.name);
        // 125 seconds in all. The click after game over must not start the steps again.
        Do("wait 100", "click 60 0", "wait 10");
        Assert.False(Player.steps.isPlaying);
        // The prefs file starts empty, so with no saved high score this game's 50 is expected to
        // be stored.
        Assert.Equal(50, PlayerPrefs.GetFloat("HighScore", 0));
        Assert.NotNull(Shown("Dui"));
        Assert.Equal("h0", Life.ui.sprite.name);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TimerSpriteShowsTenSecondBands()
    {
        Do("press SGame");
        for (int band = 1; band <= 12; band++)
        {
            // Sets the timer to the middle of each ten-second band, from 5 s for h1 up to 115 s
            // for h12. One frame later the sprite should show that band.
            Life.timer = band * 10 - 5;
            Do("wait 0.05");
            Assert.Equal("h" + band, Life.ui.sprite.name);
        }
    }

    [Fact]
    public void GameOverShowsDefaultNameUnbeatenHighScoreAndThisScore()
    {
        PlayerPrefs.SetFloat("HighScore", 1000);
        Do("press SGame", "click 6 0", "wait 121");
        // The texts are the name, the saved high score and this game's score; CLEC is the name
        // expected when none was saved.
        Assert.Equal("CLEC 1000 50", Texts("Dui"));
        Assert.Equal(1000, PlayerPrefs.GetFloat("HighScore", 0));
    }

    [Fact]
    public void PauseFreezesAndResumesWithStepsWhileWalkingAndButtonsSound()
    {
        Do("press SGame", "click 20 0", "wait 1", "press pause");
        var at = Player.transform.position;
        Do("wait 1");
        // Time scale 0 makes Frame skip the agent's Tick, so the player stays put.
        Assert.Equal(at, Player.transform.position);
        Assert.NotNull(Shown("PausePanel"));
        Assert.False(Player.steps.isPlaying);
        Do("press resume");
        Assert.Null(Shown("PausePanel"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Player.steps.isPlaying);
        var music = UnityEngine.Object.FindObjectOfType<PauseMenu>().music;
        Do("press pauses");
        Assert.False(music.isPlaying);
        Do("press plays", "press click", "press release", "press hover");
        Assert.True(music.isPlaying);
        // These lines come from Play writing clip names: the music resuming, then the three button
        // sounds.
        Assert.Equal(new[] { "Music", "Click", "Release", "Hover" }, Played.TakeLast(4));
    }

    [Fact]
    public void ResumeAfterArrivalLeavesStepsOff()
    {
        // Two units take about 0.6 s, so the player has arrived before the pause.
        Do("press SGame", "click 2 0", "wait 2", "press pause");
        // Clearing the capture leaves only the sounds played by resume.
        speaker.GetStringBuilder().Clear();
        Do("press resume");
        Assert.DoesNotContain("Steps", Played);
    }

    [Fact]
    public void PickupsSpinUnlessFrozenAndLeaveAHouse()
    {
        Do("press SGame");
        var shield = Shown("Shield").transform;
        var rotation = shield.rotation;
        Do("wait 1");
        Assert.NotEqual(rotation, shield.rotation);
        Do("press pause");
        rotation = shield.rotation;
        Do("wait 1");
        Assert.Equal(rotation, shield.rotation);
        Do("press resume");
        // The house's box is 6 wide, so a pickup more than 3 from its center has left it.
        shield.position = Shown("House").transform.position;
        Do("wait 0.5");
        InSpawnArea(shield.position);
        Assert.True(Vector3.Distance(shield.position, Shown("House").transform.position) > 3);
    }

    [Fact]
    public void HealthPackShowsOneSecondThenHidesAndReappearsEvery30Seconds()
    {
        Do("press SGame", "wait 0.5");
        var health = Shown("Health").transform;
        Assert.Equal(new Vector3(0, 2, 2), health.position);
        Do("wait 1");
        Assert.Equal(new Vector3(0, -2, 0), health.position);
        Do("wait 29");
        Assert.Equal(-2, health.position.y);
        Do("wait 1");
        InSpawnArea(health.position);
        Do("wait 29");
        Assert.Equal(2, health.position.y);
        Do("wait 1");
        Assert.Equal(new Vector3(0, -2, 0), health.position);
    }

    [Fact]
    public void EachSoundHasItsOwnSourceAndAnUnknownNameThrows()
    {
        var audio = UnityEngine.Object.FindObjectOfType<AudioManager>();
        // A distinct count equal to the array length means no two sounds share a source.
        Assert.Equal(audio.sounds.Length, audio.sounds.Select(s => s.source).Distinct().Count());
        Assert.All(audio.sounds, s => Assert.Equal((s.clip, s.volume, s.pitch), (s.source.clip, s.source.volume, s.source.pitch)));
        audio.Play("Gem");
        Assert.Equal("Gem", Played.Last());
        Assert.Throws<NullReferenceException>(() => audio.Play("Nope"));
    }
}
