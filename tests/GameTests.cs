/*
 * Tests that play the game frame by frame through Engine.Frame and judge it by the console lines
 * and by the men's phase, the fail count and which screens are shown. The constructor sends
 * console output to a fresh StringWriter and builds a new scene, so each test starts at the menu
 * with a zero fail count. Play and WalkToPlaces drive frames of 0.25 s, and PlaySequence builds on
 * WalkToPlaces to run all five arrows with a chosen number of misses.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static and shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Holds every line written in this test; Lines and its asserts read it.
    /// </summary>
    readonly StringWriter console = new StringWriter();
    Controller man;
    Controller2 man2;

    public GameTests()
    {
        Console.SetOut(console);
        (man, man2) = Program.NewScene();
    }

    /// <summary>
    /// Each WriteLine ends in a newline, so the split leaves an empty last element and Lines[^2] is
    /// the newest line.
    /// </summary>
    string[] Lines => console.ToString().Split(Environment.NewLine);

    static void Play(float seconds, params KeyCode[] keys)
    {
        // The keys go into the first frame only. Further frames follow until the total reaches the
        // given seconds: Play(1) runs 4 frames and Play(1.25f) runs 5.
        Engine.Frame(0.25f, keys);
        for (float time = 0.25f; time < seconds; time += 0.25f) { Engine.Frame(0.25f); }
    }

    /// <summary>
    /// Turns a prefab or clone name into its key: "arrowDown_Prefab" becomes "Down_Prefab", then
    /// "DownArrow", which is KeyCode.DownArrow.
    /// </summary>
    static KeyCode Key(GameObject arrow) => Enum.Parse<KeyCode>(arrow.name.Replace("arrow", "").Replace("_Prefab", "Arrow"));

    /// <summary>
    /// Enter, then frames until the man has reached his place and the first arrow has appeared.
    /// </summary>
    void WalkToPlaces()
    {
        Engine.Frame(0.25f, KeyCode.Return);
        // The 20-frame cap (5 s) makes a man who never reaches phase 4 fail the assert instead of
        // looping forever.
        for (int frame = 0; frame < 20 && man.phase < 4; frame++) { Engine.Frame(0.25f); }
        Assert.Equal(4, man.phase);
    }

    /// <summary>
    /// Plays the whole sequence, with a wrong key for each of the first arrows.
    /// </summary>
    void PlaySequence(int misses)
    {
        WalkToPlaces();
        // Each wrong key differs from the arrow at the same place in the sequence: Down, Up,
        // Right, Left, Down.
        KeyCode[] wrongKeys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow };
        for (int arrow = 0; arrow < 5; arrow++)
        {
            // The key is pressed in the first frame of each arrow's second. Arrows after the
            // misses get no key.
            Play(1, arrow < misses ? wrongKeys[arrow] : KeyCode.None);
        }
        Play(0.5f);
    }

    [Fact]
    public void EnterHidesTheMenuAndBothMenSetOff()
    {
        Engine.Frame(0.25f, KeyCode.Return);

        Assert.False(man.menu.gameObject.activeSelf);
        // SetTrigger prints the object's name, its x with two decimals and the trigger.
        Assert.Contains("man x=0.50: StartWalking", Lines);
        Assert.Contains("man2 x=-0.50: StartWalking", Lines);
    }

    [Fact]
    public void TheMenWalkUntilTheyReachTheirPlaces()
    {
        float x = 0.5f, x2 = -0.5f;
        for (int frame = 1; frame <= 25; frame++)
        {
            // The expected x moves 0.09 in each 0.1 s frame while the phase is at most 1. The man
            // starts at 0.5, and 0.5 + 20 × 0.09 = 2.3.
            if (man.phase <= 1) { x += 0.09f; }
            if (man2.phase <= 1) { x2 -= 0.09f; }
            Engine.Frame(0.1f, frame == 1 ? KeyCode.Return : KeyCode.None);
            Assert.Equal(x, man.transform.position.x, 4);
            Assert.Equal(x2, man2.transform.position.x, 4);
            Assert.Equal(man.transform.position.x >= 2.3, man.phase > 1);
            Assert.Equal(man2.transform.position.x <= -2.3f, man2.phase > 1);
        }
        Assert.Equal(4, man.phase);
        Assert.Equal(3, man2.phase);
        Assert.Contains(Lines, line => line.StartsWith("man x=2.3") && line.EndsWith(": StopWalking"));
        Assert.Contains(Lines, line => line.StartsWith("man2 x=-2.3") && line.EndsWith(": StopWalking"));
    }

    [Fact]
    public void TheSequenceBringsItsArrowsOneASecond()
    {
        WalkToPlaces();
        Assert.Contains(Lines, line => line.StartsWith("man x=") && line.EndsWith(": PickupToothbrush"));
        Assert.False(man.text_0.gameObject.activeSelf);
        Assert.True(man.text_2.gameObject.activeSelf);

        for (int second = 1; second < 5; second++)
        {
            // One arrow has already appeared during WalkToPlaces, so s arrows are out before Play
            // runs for second s.
            Assert.Equal(second, Lines.Count(line => line.EndsWith(" appears")));
            Play(1);
        }
        // The order matches arrowSequence01 as NewScene fills it.
        Assert.Equal(new[] { "arrowDown_Prefab", "arrowUp_Prefab", "arrowRight_Prefab", "arrowLeft_Prefab", "arrowDown_Prefab" },
            Lines.Where(line => line.EndsWith(" appears")).Select(line => line.Split(' ')[0]));
        Assert.True(man.text_2.gameObject.activeSelf);
        Play(1.25f);
        Assert.False(man.text_2.gameObject.activeSelf);
    }

    [Fact]
    public void AWrongKeyIsAMissAndFourMissesPutTheToothbrushDown()
    {
        WalkToPlaces();
        Engine.Frame(0.25f, KeyCode.UpArrow);
        Assert.Equal("Missed arrow", Lines[^2]);
        Assert.Equal(1, Controller.failCount);
        // Pressed arrows are destroyed and are removed from Engine.objects at the end of that
        // frame.
        Assert.DoesNotContain(Engine.objects, obj => obj.name.StartsWith("arrow"));

        (man, man2) = Program.NewScene();
        PlaySequence(4);
        Assert.Equal(4, Controller.failCount);
        Assert.Contains(Lines, line => line.StartsWith("man x=") && line.EndsWith(": PutDownToothbrush"));
        Assert.False(man.text_1.gameObject.activeSelf);
        Assert.True(man.text_4.gameObject.activeSelf);
        Assert.False(man.fake_winScreen.gameObject.activeSelf);
    }

    [Fact]
    public void AfterFourMissesTheSecondManEscapesToTheRealWinScreen()
    {
        PlaySequence(4);
        // Splitting on ": " leaves the trigger name. Lines appear only when the trigger changes.
        string[] triggers = Lines.Where(line => line.StartsWith("man2 x=")).Select(line => line.Split(": ")[1]).ToArray();
        Assert.Equal(new[] { "PutDownToothbrush", "Idle2" }, triggers[^2..]);

        Engine.Frame(0.25f, KeyCode.RightArrow);
        Assert.Contains(Lines, line => line.StartsWith("man2 x=") && line.EndsWith(": Escaaape"));
        Assert.True(man2.realWinScreen2.gameObject.activeSelf);

        Engine.Frame(0.25f, KeyCode.Return);
        Assert.True(man2.menu2.gameObject.activeSelf);
        Assert.False(man2.realWinScreen2.gameObject.activeSelf);
        Assert.Equal(0, Controller.failCount);

        Engine.Frame(0.25f);
        Engine.Frame(0.25f, KeyCode.Return);
        Assert.False(man.menu.gameObject.activeSelf);
    }

    [Fact]
    public void ThreeMissesStillShowTheFakeWinScreen()
    {
        PlaySequence(3);
        Assert.Equal(3, Controller.failCount);
        Assert.True(man.fake_winScreen.gameObject.activeSelf);
        Assert.True(man.text_1.gameObject.activeSelf);
        Assert.Equal(3, man2.phase);

        Engine.Frame(0.25f, KeyCode.Return);
        Assert.True(man.menu.gameObject.activeSelf);
        Assert.False(man.fake_winScreen.gameObject.activeSelf);
        Assert.Equal(0, Controller.failCount);
    }

    [Fact]
    public void AnArrowIsHitOnlyByItsKeyInsideItsTime()
    {
        // Frames of 0.25 s after the arrow appears: the key is pressed at 0.25 s, 0.75 s or 1.25 s.
        foreach ((int frames, bool hit) in new[] { (0, false), (2, true), (4, false) })
        {
            Engine.Frame(0.25f, KeyCode.Space);
            // The newest clone is last because the GameObject constructor appends to
            // Engine.objects, and the prefabs were taken out of that list.
            GameObject arrow = Engine.objects.Last();
            int failCount = Controller.failCount;
            for (int frame = 0; frame < frames; frame++) { Engine.Frame(0.25f); }

            Engine.Frame(0.25f, Key(arrow));
            Assert.Equal(hit ? "Hit arrow" : "Missed arrow", Lines[^2]);
            Assert.Equal(hit ? failCount : failCount + 1, Controller.failCount);
            Assert.DoesNotContain(arrow, Engine.objects);
        }
    }

    [Fact]
    public void APressIsJudgedByTheArrowInsideItsTimingAlone()
    {
        // The first arrow ticks in frames 2 and 3, so by the press in frame 4 it has passed its
        // 0.5 s event. The second arrow, spawned in frame 2, has reached only 0.25 s.
        Engine.Frame(0.25f, KeyCode.Space);
        Play(0.5f, KeyCode.Space);
        Engine.Frame(0.25f, Key(Engine.objects[^2]));
        // After the press, exactly one of the two arrows is left.
        Assert.Single(Engine.objects, obj => obj.name.StartsWith("arrow"));
    }

    [Fact]
    public void SpaceSpawnsOneTestArrow()
    {
        Engine.Frame(0.25f, KeyCode.Space);

        string appeared = Assert.Single(Lines, line => line.EndsWith(" appears"));
        // The spawned arrow's type must be among arrowTest, which NewScene fills with all four
        // types.
        Assert.Contains(Enum.Parse<Controller.ArrowType>(appeared.Split(' ')[0]), man.arrowTest);
    }
}
