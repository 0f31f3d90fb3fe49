/*
 * Plays the three rounds through the shared helpers. Launch(level) opens Gameplay1, 2 or 3, and
 * click and wait commands advance play. Shoot, Miss and PlayRound act on characters that
 * Program.Characters reports with a state such as loser, running or finished. Progress is checked
 * through the LEVEL pref, which goes 2, 3 and back to 1 as rounds are won, and through Day.
 * Random.InitState comes before Launch wherever the bridge layout must repeat.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>The three rounds, progression, the perfect panel and the menus' effects.</summary>
public class RoundTests : Play
{
    [Fact]
    public void RedLightIsWonByShootingEveryLoser()
    {
        // Winning round one enables the DollHead animator, leaves no loser or runner, saves LEVEL
        // 2 and sets menuInsertCount to 1; next then loads Gameplay2.
        Launch();
        Assert.Equal("won", PlayRound());
        Assert.True(GameObject.Find("DollHead").GetComponent<Animator>().enabled);
        Assert.Contains(Program.Characters(), c => c.state == "finished");
        Assert.DoesNotContain(Program.Characters(), c => c.state == "loser" || c.state == "running");
        Assert.Equal(2, PlayerPrefs.GetInt("LEVEL"));
        Assert.Equal(1, GameManager.menuInsertCount);
        Command("click next");
        Assert.Equal("Gameplay2", Scene);
    }

    [Fact]
    public void MouseScopeRemovesTheRunnerUnderTheCrosshair()
    {
        Launch(mouse: true);
        Command("click start");
        GameObject runner = GameObject.Find("Runner 3");
        // Holding zooms the scope to a field of view of 30. DragTo gives the drag that puts the
        // crosshair on the runner, and the right click fires. Release restores 60 and a camera
        // facing +z, checked to 4 decimals.
        Command("hold");
        (int dx, int dy) = Program.DragTo(runner);
        Command($"drag {dx} {dy}");
        Command("rclick");
        Assert.False(runner);
        Assert.Equal(30, Object.FindObjectOfType<Camera>().fieldOfView);
        Command("release");
        Assert.Equal(60, Object.FindObjectOfType<Camera>().fieldOfView);
        Assert.Equal(0, Vector3.Distance(Object.FindObjectOfType<Camera>().transform.forward, Vector3.forward), 4);
    }

    [Fact]
    public void GlassBridgeIsWonWhenARacerReachesTheFinish()
    {
        // Seed 2 fixes the glass layout; the right pane starts green and has alpha byte 120 a
        // second after start.
        Random.InitState(2);
        Launch(2);
        Assert.Equal("Gameplay2", Scene);
        Command("click start");
        Material pane = Object.FindObjectOfType<RandomGlass>().rightGlass.GetComponent<Renderer>().material;
        Assert.Equal(Color.green, pane.color);
        Command("wait 1");
        Assert.Equal(120, ((Color32)pane.color).a);
        Assert.Equal("won", PlayRound());
        Assert.Contains(Program.Characters(), c => Vector3.Distance(c.character.transform.position, new Vector3(0, 0, 25)) < 1.5f);
        Assert.Equal(3, PlayerPrefs.GetInt("LEVEL"));
    }

    [Fact]
    public void CrowdIsWonWhenEveryoneIsMarkedAndNoLoserLeft()
    {
        Launch(3);
        Assert.Equal("Gameplay3", Scene);
        Assert.Equal("won", PlayRound());
        Assert.DoesNotContain(Program.Characters(), c => c.state == "loser" || c.state == "running");
        // Winning the third round wraps LEVEL back to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("LEVEL"));
    }

    [Fact]
    public void AShotCrowdMemberIsOutOfPlay()
    {
        Launch(3);
        Command("click start");
        GameObject loser = null;
        while ((loser = Character("loser")) == null) Command("wait 0.5");
        Shoot(loser);
        Command("wait 1.1");
        GameManager_3 round = Object.FindObjectOfType<GameManager_3>();
        Assert.Equal(0, round.LosersCount);
        // Shooting the already shot member again leaves the count at 0 but fails the round.
        Shoot(loser);
        Assert.Equal(0, round.LosersCount);
        Assert.True(round.Failed);
    }

    [Fact]
    public void SavedLevelPicksTheSceneAndTheVideoGoesOnToTheNextDay()
    {
        // Saved Day 1 shows as day 2 on the label. The video button keeps the scene until the
        // native completion, which loads Gameplay1 and saves Day 2.
        PlayerPrefs.SetInt("Day", 1);
        Launch(3);
        Assert.Equal("Gameplay3", Scene);
        Assert.Equal("第 2天", GameObject.Find("Day").GetComponent<Text>().text);
        Assert.Equal("won", PlayRound());
        Command("click video");
        Assert.Equal("Gameplay3", Scene);
        Command("android onVideoComplete");
        Assert.Equal("Gameplay1", Scene);
        Assert.Equal(2, PlayerPrefs.GetInt("Day"));
    }

    /// <summary>Starts the red-light round and shoots five losers on red.</summary>
    static void ShootFiveLosers()
    {
        Launch();
        Command("click start");
        // The wait sits in the loop's step, so every pass waits 0.5 s, even when no loser is
        // marked or the light is not red; only shots on red count. No 1.1 s wait follows the fifth
        // shot, leaving that timing to the callers.
        for (int shot = 0; shot < 5; Command("wait 0.5"))
        {
            GameObject loser = Character("loser");
            if (loser == null || !Object.FindObjectOfType<GameManager>().RedLight) continue;
            Assert.False(Shows("wangmei"));
            Shoot(loser);
            if (++shot < 5) Command("wait 1.1");
        }
        Assert.True(Shows("wangmei"));
    }

    [Fact]
    public void FifthLoserShotShowsPerfectAndPausesUntilClosed()
    {
        // 1.1 s after the fifth shot, timeScale is 0 until close is clicked.
        ShootFiveLosers();
        Command("wait 1.1");
        Assert.Equal(0, Time.timeScale);
        Command("click close");
        Assert.False(Shows("wangmei"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ClosingThePerfectPanelBeforeItsAdLeavesTheGameRunning()
    {
        ShootFiveLosers();
        // Closing at once and then waiting 3 s: the panel does not come back and time keeps
        // running.
        Command("click close");
        Command("wait 3");
        Assert.False(Shows("wangmei"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void FailedMenuShakesTheCameraAndReturnsIt()
    {
        Launch();
        Transform camera = Object.FindObjectOfType<Camera>().transform;
        Vector3 rest = camera.position;
        Miss();
        float furthest = 0;
        // Over 60 frames the camera strays between 0.001 and 0.1 from rest and ends exactly at
        // rest.
        for (int frame = 0; frame < 60; frame++, Engine.Step())
            furthest = System.Math.Max(furthest, Vector3.Distance(camera.position, rest));
        Assert.True(Shows("FailedMenu"));
        Assert.InRange(furthest, 0.001f, 0.1f);
        Assert.Equal(0, Vector3.Distance(camera.position, rest));
        camera.gameObject.SendMessage("ShakeCamera");
        Assert.True(camera.GetComponent<Animator>().GetBool("CameraShakeTrigger"));
    }

    [Fact]
    public void MenuEffectsAreRemovedOnTime()
    {
        Launch();
        Assert.Equal("won", PlayRound());
        GameObject shine = GameObject.Find("SuccesMenu").transform.Find("Effect").gameObject;
        // The success effect outlasts 2.4 s and is gone by 3.1 s; the failure effect is present
        // 1.6 s after the miss and gone 1 s later.
        Command("wait 2.4");
        Assert.True(shine);
        Command("wait 0.7");
        Assert.False(shine);

        Command("click next");
        Miss();
        Command("wait 1.6");
        GameObject shake = GameObject.Find("FailedMenu").transform.Find("Effect").gameObject;
        Assert.True(shake);
        Command("wait 1");
        Assert.False(shake);
    }

    [Theory]
    [InlineData(1, false)] [InlineData(1, true)]
    [InlineData(2, false)] [InlineData(2, true)]
    [InlineData(3, false)] [InlineData(3, true)]
    public void AMissOrANonLoserShotFailsAndRetryReloads(int level, bool nonLoser)
    {
        Launch(level);
        string scene = Scene;
        // A non-loser shot means start, wait 5 s, then shoot a running character; otherwise the
        // test misses. Either way the failed menu is up 1.6 s later, and retry reloads the same
        // scene with Sniper shown.
        if (nonLoser)
        {
            Command("click start");
            Command("wait 5");
            Shoot(Character("running"));
        }
        else Miss();
        Command("wait 1.6");
        Assert.True(Shows("FailedMenu"));
        Command("click retry");
        Assert.Equal(scene, Scene);
        Assert.False(Shows("FailedMenu"));
        Assert.True(Shows("Sniper"));
    }

    [Fact]
    public void ATapWithoutZoomFiresNothing()
    {
        Launch();
        Command("click start");
        // Hold and release with no right click leaves the light green, the round not failed and AS
        // silent.
        Command("wait 0.1");
        Command("hold");
        Command("release");
        GameManager round = Object.FindObjectOfType<GameManager>();
        Assert.True(round.GreenLight);
        Assert.False(round.Failed);
        Assert.False(round.AS.isPlaying);
    }

    [Fact]
    public void ARedPhaseWithFewerRunnersLeftThanItDrawsMarksThoseLeft()
    {
        Launch();
        // Leaves only Runner 1; after 5 s, the red phase marks that runner, with a total of 1.
        for (int i = 2; i <= 12; i++) Object.Destroy(GameObject.Find("Runner " + i));
        Command("click start");
        Command("wait 5");
        GameManager round = Object.FindObjectOfType<GameManager>();
        Assert.True(round.RedLight);
        Assert.Equal(1, round.LosersCount);
        Assert.Equal("1", round.LosersTotal.text);
        Assert.Equal("Runner 1", Character("loser").name);
    }

    [Fact]
    public void ARacerShotOnTheFirstRowLetsTheNextRacerWin()
    {
        // Seed 3 gives a layout where Racer 1 dies at StepIndex 0, and the round is still won.
        Random.InitState(3);
        Launch(2);
        Assert.Equal("won", PlayRound());
        RacerController first = GameObject.Find("Racer 1").GetComponent<RacerController>();
        Assert.True(first.Dead);
        Assert.Equal(0, first.StepIndex);
    }

    [Fact]
    public void ABridgeLoserHaltsEveryRacerUntilShot()
    {
        Random.InitState(2);
        Launch(2);
        Command("click start");
        GameObject loser = null;
        // Up to 100 waits of 0.5 s, 50 s in all, until a loser exists and at least two racers run.
        // The step indices must then hold for 3 s and move once the loser is shot.
        for (int i = 0; i < 100 && (loser == null || Program.Characters().Count(c => c.state == "running") < 2); i++)
        {
            Command("wait 0.5");
            loser = Character("loser");
        }
        Command("wait 2");
        int[] Steps() => Program.Characters().Where(c => c.state == "running").Select(c => c.character.GetComponent<RacerController>().StepIndex).ToArray();
        int[] halted = Steps();
        Command("wait 3");
        Assert.Equal(halted, Steps());
        Shoot(loser);
        Command("wait 3");
        Assert.NotEqual(halted, Steps());
    }
}
