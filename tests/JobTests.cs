// The jobs of ../shared/jobs.md, each played through the example's scenes, commands and frames, then the
// rules they rest on.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static SwipeDetection.Directions;

// The stand-in is global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test and disposes it afterwards. So each test gets its own
/// swipe list, and its handler is detached before the next test's constructor attaches another.
/// </summary>
public class JobTests : System.IDisposable
{
    /// <summary>
    /// Every direction SwipeDetection.OnSwiped raises during one test, in order. The tests compare
    /// the whole list, so an extra, repeated or missing event fails them.
    /// </summary>
    readonly List<SwipeDetection.Directions> swiped = new List<SwipeDetection.Directions>();

    /// <summary>
    /// Looked up on each use, not stored, so it finds the manager of whatever scene the last
    /// command loaded.
    /// </summary>
    static GameManager Gm => Object.FindObjectOfType<GameManager>();
    static PlayerController Hero => Example.Hero;

    // Each test starts as a new run of the program does: its statics fresh, the menu loaded.
    public JobTests()
    {
        Example.Quit = false;
        GameManager.Score = 0;
        // These statics outlive a scene load and a test, so a previous test could leave them
        // changed. Nine is the length of a fright in seconds, as the frighten tests count it.
        GameManager.SecondsRemaining = 9;
        Example.Load("MainMenu");
        // OnSwiped is static and so outlives the instance. The method group removed in Dispose
        // equals this one (same list, same method), so -= really detaches it.
        SwipeDetection.OnSwiped += swiped.Add;
    }

    public void Dispose() => SwipeDetection.OnSwiped -= swiped.Add;

    /// <summary>
    /// Play(0) only sends the menu's play command and lets no time pass.
    /// </summary>
    static void Play(float seconds)
    {
        Example.Command("play");
        Wait(seconds);
    }

    /// <summary>
    /// Formats with the invariant culture so the command reads the same everywhere; under a
    /// comma-decimal culture 0.15 would otherwise be written 0,15.
    /// </summary>
    static void Wait(float seconds) => Example.Command("wait " + seconds.ToString(CultureInfo.InvariantCulture));

    // The ghost runs into the hero.
    static void Touch(GhostController ghost)
    {
        // Setting the position starts no overlap by itself. The three frames give the frame loop's
        // physics step a chance to find the new overlap and send its enter messages.
        ghost.transform.position = Hero.transform.position;
        Example.Run(3);
    }

    // Once the ghosts are out, the hero heads right and eats a super pellet.
    static void Frighten()
    {
        Play(7);
        Example.Command("right");
        Wait(0.1f);
        FeedSuperPellet();
    }

    // A super pellet lies in the moving hero's way.
    static void FeedSuperPellet()
    {
        // Needs at least one super pellet left, or the index throws. Placing it where the hero is
        // lets the next 0.15 seconds of play eat it.
        GameObject.FindGameObjectsWithTag("SuperPellet")[0].transform.position = Hero.transform.position;
        Wait(0.15f);
    }

    /// <summary>
    /// Within 0.01 units in any direction; the failure message shows both vectors.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{actual} is not {expected}");

    [Fact]
    public void MenuPlayLoadsTheGameAndExitQuits()
    {
        Play(0);
        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        // Back at the menu, so exit is tried from the scene that has it.
        Example.Load("MainMenu");
        Example.Command("exit");
        Assert.True(Example.Quit);
    }

    [Fact]
    public void SwipeGivesItsDirection()
    {
        Play(5);
        // Each swipe gives a start and an end screen point and a duration. Y rising from 800 to
        // 1200 reads as UP, and x falling from 600 to 200 as LEFT.
        Example.Command("swipe 540 800 540 1200 0.2");
        Example.Command("swipe 540 1200 540 800 0.2");
        Example.Command("swipe 600 1000 200 1000 0.2");
        Example.Command("swipe 200 1000 600 1000 0.2");
        Assert.Equal(new[] { UP, DOWN, LEFT, RIGHT }, swiped);
    }

    [Fact]
    public void KeyGivesItsDirectionOncePerChange()
    {
        Play(5);
        // Five keys give four directions: the second right is no change and raises nothing.
        foreach (string key in new[] { "right", "right", "up", "left", "down" }) Example.Command(key);
        Assert.Equal(new[] { RIGHT, UP, LEFT, DOWN }, swiped);
    }

    [Fact]
    public void HeroKeepsItsHeadingTurnsItsBodyAndStopsAtWalls()
    {
        Play(5);
        Example.Command("left");
        Wait(0.5f);
        // At 0.5 seconds the hero is partway along the z = 0.5 corridor, with a heading of 270
        // degrees, facing negative x.
        Assert.InRange(Hero.transform.position.x, -7, -5);
        Assert.Equal(0.5f, Hero.transform.position.z, 0.01f);
        Assert.Equal(270, Hero.transform.localEulerAngles.y, 0.01f);
        Assert.True(Hero.animator.GetBool("IsMoving"));
        Wait(1);
        // By 1.5 seconds the wall has stopped it near -8.5. The 0.11 slack covers where the last
        // step ended, and the animator no longer shows it moving.
        Assert.Equal(-8.5f, Hero.transform.position.x, 0.11f);
        Assert.False(Hero.animator.GetBool("IsMoving"));
    }

    [Fact]
    public void PelletsScoreTenEachWithKaThenWa()
    {
        Play(5);
        int pellets = GameObject.FindGameObjectsWithTag("Pellet").Length;
        PelletHitboxHandler mouth = Object.FindObjectOfType<PelletHitboxHandler>();
        Example.Command("right");
        Wait(1);
        // Two pellets at ten points each give 20. Ka and Wa are each played once, so the two
        // sounds alternate rather than one repeating.
        Assert.Equal("20", Gm.ScoreText.text);
        Assert.Equal(pellets - 2, GameObject.FindGameObjectsWithTag("Pellet").Length);
        Assert.Equal((1, 1), (mouth.Ka.plays, mouth.Wa.plays));
    }

    [Fact]
    public void SuperPelletFrightensTheGhostsForNineSeconds()
    {
        Frighten();
        // Frighten leaves the hero only 0.1 seconds of running first, so the whole 100 here comes
        // from the super pellet.
        Assert.Equal("100", Gm.ScoreText.text);
        Assert.Equal(1, Hero.Score100.plays);
        Assert.Equal(Color.blue, Shader.GetGlobalColor("LightColor"));
        Assert.Equal((0f, 1f), (Gm.MainMusic.volume, Gm.FrightenedMusic.volume));
        GhostController ghost = Example.Ghosts[0];
        Assert.All(Example.Ghosts, g => Assert.True(g.IsFrightened && g.Speed == 2 && g.animator.GetBool("Frightened")));
        Assert.Equal(Color.white, ghost.GhostRenderer.material.GetColor("_GhostColor"));
        Wait(6);
        HashSet<Color> halo = new HashSet<Color>();
        // Sampling frame by frame near the end of the fright must find both halo colours, so the
        // halo blinks rather than staying one colour.
        for (int frame = 0; frame < 30; frame++)
        {
            Example.Run(1);
            halo.Add(ghost.GhostHaloRenderer.material.GetColor("_GhostHaloColor"));
        }
        Assert.Equal(new HashSet<Color> { Color.white, Color.blue }, halo);
        Wait(2.6f);
        Assert.All(Example.Ghosts, g => Assert.True(!g.IsFrightened && g.Speed == 4 && !g.animator.GetBool("Frightened")));
        Assert.Equal(ghost.GhostColor, ghost.GhostRenderer.material.GetColor("_GhostColor"));
        // The eat sound's pitch is back to 1, undoing the rise that eating ghosts gives it.
        Assert.Equal((1f, 0f, 1f), (Gm.MainMusic.volume, Gm.FrightenedMusic.volume, Hero.EatSound.pitch));
    }

    [Fact]
    public void EatingAFrightenedGhostSendsItHomeAndFreezesEveryone()
    {
        Frighten();
        GhostController ghost = Example.Ghosts[0];
        int seconds = GameManager.SecondsRemaining;
        Touch(ghost);
        // 100 for the super pellet plus 400 for the first ghost of the chain.
        Assert.Equal("500", Gm.ScoreText.text);
        // Each ghost eaten adds one second to the fright.
        Assert.Equal(seconds + 1, GameManager.SecondsRemaining);
        AssertNear(ghost.SpawnZone.position, ghost.transform.position);
        // Eating a ghost freezes the hero and the other ghosts at speed 0. After 0.4 seconds the
        // frightened ghost is moving again at its frightened speed of 2.
        Assert.Equal((0, 0), (Hero.Speed, Example.Ghosts[1].Speed));
        Assert.Equal(1.1f, Hero.EatSound.pitch, 0.001f);
        Wait(0.4f);
        Assert.Equal(2, Example.Ghosts[1].Speed);
        Wait(2.7f);
        // After 2.7 seconds it has left home again and stands at the spot where the spawn tests
        // find a ghost that has just come out.
        AssertNear(new Vector3(0, 1.2f, 4), ghost.transform.position);
        Assert.Equal("Spawning", ghost.animator.state);
        // A second freeze during the first ends at the speeds held before them.
        Hero.CallStopEverything(0.3f);
        Hero.CallStopEverything(0.3f);
        Wait(0.4f);
        // After 0.4 seconds both 0.3-second freezes are over, and the speeds are the hero's 5 and
        // the frightened ghost's 2.
        Assert.Equal((5, 2), (Hero.Speed, Example.Ghosts[1].Speed));
    }

    [Fact]
    public void TouchingAGhostCostsALifeAndRestartsTheRound()
    {
        Play(7);
        Touch(Example.Ghosts[0]);
        // Three lives become two.
        Assert.Equal("x2", Gm.LivesText.text);
        Assert.Equal(1, Hero.HitSound.plays);
        Assert.Equal((0, 0), (Hero.Speed, Example.Ghosts[1].Speed));
        Wait(0.5f);
        Assert.True(Hero.animator.GetBool("IsDead"));
        Wait(4);
        Assert.False(Hero.animator.GetBool("IsDead"));
        // After 4.5 seconds the death is over and the round restarts, with the hero at its start
        // and every other ghost back in its spawn zone.
        AssertNear(new Vector3(-4, 1.2f, 0), Hero.transform.position);
        Assert.All(Example.Ghosts.Skip(1), g => AssertNear(g.SpawnZone.position, g.transform.position));
        Wait(1);
        // One more second lets the second ghost out again at the spawn exit point.
        AssertNear(new Vector3(0, 1.2f, 4), Example.Ghosts[1].transform.position);
    }

    [Fact]
    public void GhostsWaitSpawnAndSteerByTheirTrackingPoint()
    {
        Play(3);
        // Three seconds in, no ghost has left home yet.
        Assert.All(Example.Ghosts, g => AssertNear(g.SpawnZone.position, g.transform.position));
        Wait(2.7f);
        GhostController blinky = Example.Ghosts[0], pinky = Example.Ghosts[1];
        AssertNear(new Vector3(0, 1.2f, 4), blinky.transform.position);
        Assert.Equal("Spawning", blinky.animator.state);
        // At 5.7 seconds only the first ghost is out, still in its Spawning state.
        AssertNear(pinky.SpawnZone.position, pinky.transform.position);
        // Blocked as it starts, it turns toward the hero's side.
        Wait(1.5f);
        Assert.InRange(blinky.transform.position.x, -8, -1);
        Assert.Equal(4, blinky.transform.position.z, 0.01f);
        // InkyTracker's position holds the vector from the first ghost to the hero, not a place in
        // the maze.
        AssertNear(Hero.transform.position - blinky.transform.position, Object.FindObjectOfType<InkyTracker>().transform.position);
        // Held still near the end of its corridor, it then turns down toward the hero, and along the hero's corridor to it.
        Wait(1.05f);
        Hero.CallStopEverything(0.3f);
        Wait(0.6f);
        Assert.True(blinky.transform.position.z < 3.5f, blinky.transform.position.ToString());
        Wait(2);
        // The ghost, left to chase, reaches the hero within two seconds and takes a life.
        Assert.Equal("x2", Gm.LivesText.text);
    }

    [Fact]
    public void EatingTheLastPelletWins()
    {
        Play(7);
        Example.Command("right");
        Wait(0.1f);
        // Every pellet of either kind is put where the hero is, so 0.2 seconds of play eats them
        // all.
        foreach (GameObject pellet in GameObject.FindGameObjectsWithTag("Pellet").Concat(GameObject.FindGameObjectsWithTag("SuperPellet")))
        {
            pellet.transform.position = Hero.transform.position;
        }
        Wait(0.2f);
        Assert.Equal(1, Gm.VictorySound.plays);
        Assert.False(Gm.MainMusic.isPlaying);
        // Winning stops the main music and freezes the characters. Four seconds later the menu is
        // back.
        Assert.Equal((0, 0), (Hero.Speed, Example.Ghosts[0].Speed));
        Wait(4);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void IntroFreezesTimeThenTheMusicDrivesTheLight()
    {
        Play(1);
        // One second in, the intro has time stopped, with the intro music playing and the ghost
        // gate not yet lit.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Gm.IntroMusic.isPlaying);
        Assert.Equal(0, Gm.GhostGateParticle.plays);
        Wait(3.2f);
        // At 4.2 seconds time runs again and the gate particle has played once, but the first
        // ghost is still home.
        Assert.Equal((1, 1f), (Gm.GhostGateParticle.plays, Time.timeScale));
        AssertNear(Example.Ghosts[0].SpawnZone.position, Example.Ghosts[0].transform.position);
        Wait(1.5f);
        AssertNear(new Vector3(0, 1.2f, 4), Example.Ghosts[0].transform.position);
        Assert.Equal(Color.white, Shader.GetGlobalColor("LightColor"));
        // Yellow comes at 30 seconds of main music; the characters stay frozen, so the ghosts don't catch the idle hero first.
        Hero.CallStopEverything(33);
        Wait(32.3f);
        Color light = Shader.GetGlobalColor("LightColor");
        // The literal is Unity's Color.yellow. It is compared as a vector with 0.1 slack, since
        // the light may still be fading toward it.
        Assert.True(Vector3.Distance(new Vector3(light.r, light.g, light.b), new Vector3(1, 0.92f, 0.016f)) < 0.1f, light.ToString());
    }

    [Fact]
    public void FpsTextShowsTheFrameRate()
    {
        Play(1.5f);
        // The shown rate is truncated by the int cast, not rounded.
        Assert.Equal("FPS: " + (int)(1f / Example.Frame), Example.FpsText.text);
    }

    [Fact]
    public void BorderFitsTheCamerasView()
    {
        Play(0);
        // A 1080 by 1920 screen and an orthographic size of 10 see 11.25 by 20 units.
        AssertNear(new Vector3(11.25f * 0.95f, 20 * 0.6f, 0), Object.FindObjectOfType<BorderWithScript>().transform.localScale);
    }

    [Fact]
    public void DeathAnimationPlaysBothParticles()
    {
        Play(7);
        Touch(Example.Ghosts[0]);
        DeathParticlePlayer death = Object.FindObjectOfType<DeathParticlePlayer>();
        Wait(0.6f);
        // At 0.6 seconds into the death only the first particle has played; by 2.1 seconds the
        // final one has followed.
        Assert.Equal((1, 0), (death.ParticleToPlay.plays, death.FinalDeathParticle.plays));
        Wait(1.5f);
        Assert.Equal((1, 1), (death.ParticleToPlay.plays, death.FinalDeathParticle.plays));
    }

    [Fact]
    public void TooShortOrTooSlowASwipeGivesNothing()
    {
        Play(5);
        // A 10-pixel move is too short, and a full 400-pixel move over 1.5 seconds is too slow;
        // neither raises a direction.
        Example.Command("swipe 540 1000 540 1010 0.2");
        Example.Command("swipe 540 800 540 1200 1.5");
        Assert.Empty(swiped);
    }

    [Fact]
    public void TurnIntoAWallWaitsUntilTheWayIsOpen()
    {
        Play(5);
        Example.Command("left");
        // Down is given at once while a wall blocks it, so it must be held until an opening.
        Example.Command("down");
        Wait(0.5f);
        // Still on z = 0.5 after 0.5 seconds, so the blocked turn neither moved the hero nor was
        // taken.
        Assert.Equal(0.5f, Hero.transform.position.z, 0.01f);
        Wait(1.5f);
        Assert.InRange(Hero.transform.position.x, -8.2f, -7.8f);
        // By 2 seconds the hero has reached the corridor near x = -8 and taken the held turn, now
        // below z = -1.
        Assert.True(Hero.transform.position.z < -1);
    }

    [Fact]
    public void GhostChainPays400Then800Then1200Then1600()
    {
        Frighten();
        List<int> paid = new List<int>();
        foreach (GhostController ghost in Example.Ghosts)
        {
            int before = GameManager.Score;
            Touch(ghost);
            paid.Add(GameManager.Score - before);
            // Waiting 0.4 seconds outlasts the freeze each eaten ghost causes, so the next touch
            // happens with everyone moving.
            Wait(0.4f);
        }
        // The pay rises by 400 per ghost, not by doubling.
        Assert.Equal(new[] { 400, 800, 1200, 1600 }, paid);
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Hero.Score400, Hero.Score800, Hero.Score1200, Hero.Score1600 }.Select(p => p.plays));
    }

    [Fact]
    public void SuperPelletDuringAFrightTopsUpTheTimeWithoutASecondCountdown()
    {
        Frighten();
        Wait(1.5f);
        // About 1.65 seconds after eating, one whole second has been counted off the nine.
        Assert.Equal(8, GameManager.SecondsRemaining);
        FeedSuperPellet();
        Assert.Equal(9, GameManager.SecondsRemaining);
        Wait(2);
        // Topped back up to 9, two more seconds bring it to 7. Had a second countdown started,
        // each second would be counted twice and the value would be lower.
        Assert.Equal(7, GameManager.SecondsRemaining);
    }

    [Fact]
    public void LosingTheLastLifeLoadsTheMenu()
    {
        Play(7);
        for (int life = 3; life > 0; life--)
        {
            Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
            Touch(Example.Ghosts[0]);
            // Seven seconds cover the death and the restart before the next touch; the third loss
            // ends the game at the menu.
            Wait(7);
        }
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
