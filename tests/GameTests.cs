/*
 * Checks the menu, music and level behaviour through the one-line state that a fresh Host returns,
 * and also through the captured console output, the player's position and the static Settings and
 * leaderboard scores. Dispose puts the static Settings, Cursor and Application values back,
 * because the next test's Host reads them. The level helper gets from startup into a level, so
 * most tests begin at the start point facing the goal.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts share the static Settings, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's host with input lines, as `dotnet run --project example` does.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Each test gets its own Host, but the leaderboard server is static, so its scores gather
    /// across tests.
    /// </summary>
    readonly Host host = new Host();
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Debug.Log, print and Application.OpenURL write to the console, so their text lands here
        // for the assertions.
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Settings.setIsMenuOpen(true);
        Settings.setLevel(-1);
        Settings.isSetup = false;
        Settings.win(0, 0, 0);
        new Settings().setWinState(false);
        Settings._nickname = "Anonymous";
        Settings.isMusicEnabled = true;
        Cursor.visible = true;
        Application.isFocused = true;
    }

    string run(params string[] lines)
    {
        string state = null;
        foreach (string line in lines)
        {
            state = host.run(line);
        }
        return state;
    }

    /// <summary>
    /// Runs a startup frame, then a frame that clicks selectLevel 0, then one more empty frame, and
    /// only then the given lines.
    /// </summary>
    string level(params string[] lines) => run(new[] { "", "click Menu.selectLevel 0", "" }.Concat(lines).ToArray());

    Vector3 position => host.find("Player").transform.position;

    [Fact]
    public void MenuShowsAtStartAndLoadsTheMusic()
    {
        string state = run("");
        Assert.Contains("scenes Menu,MusicUI | menu on | win off | cursor on | version \"build v0.0.3a dev\"", state);
    }

    [Fact]
    public void LevelLoadsOnceAndClosesTheMenu()
    {
        Assert.Contains("scenes Menu,MusicUI,Paris | menu off", level());
        // Selecting the level again after reopening the menu must not list Paris twice.
        Assert.Contains("hud on", run("Cancel", "", "click Menu.selectLevel 0", ""));
        Assert.Contains("scenes Menu,MusicUI,Paris | menu off", run(""));
    }

    [Fact]
    public void MissingReferenceStopsTheLevel()
    {
        run("", "click Menu.selectLevel 0");
        // Cleared after the level's objects are built but before their first Start; SendMessage
        // invokes with DoNotWrapExceptions, so the next frame's UnityException reaches
        // Assert.Throws as it is.
        host.get<GlobalGameScript>("Player").timer = null;
        Assert.Throws<UnityException>(() => run(""));
    }

    [Fact]
    public void CancelTogglesTheMenuAndPausesTheRun()
    {
        Assert.Contains("menu on", run("", "Cancel", ""));
        Assert.Contains("menu off | win off | cursor off", level());
        // Holding Cancel for 4 frames opens the menu once, and 10 frames of Vertical while it is
        // open neither start the run nor move the player.
        Assert.Contains("menu on | win off | cursor on", run("4 Cancel", "10 Vertical=1"));
        Assert.Contains("hud off | timer \"00:00:00\" | press any key on | position (0.00, 0.00, 0.00)", run(""));
        Assert.Contains("menu off", run("Cancel"));
        Assert.Contains("timer \"00:00:00\" | press any key on", run(""));
        Assert.Contains("menu on", run("10 Vertical=1", "Vertical=1, Cancel"));
    }

    [Fact]
    public void MusicSkipsOnePerPressWrapsAndFollowsAnEndedTrack()
    {
        Assert.Contains("track \"Track 1\" playing Track 1", run("", ""));
        // Holding Next Track for five frames skips only one track.
        Assert.Contains("track \"Track 2\" playing Track 2", run("5 Next Track"));
        // From Track 2, two separate presses reach Track 3 and then wrap to Track 1.
        Assert.Contains("track \"Track 1\" playing Track 1", run("", "Next Track", "", "Next Track"));
        Assert.Contains("playing Track 2", run("end"));
        Application.isFocused = false;
        // While unfocused, an ended track is not followed; once focus returns, Track 3 starts.
        Assert.Contains("playing none", run("end", ""));
        Application.isFocused = true;
        Assert.Contains("playing Track 3", run(""));
    }

    [Fact]
    public void MusicSettingStopsAndRestartsTheFirstTrack()
    {
        Assert.Contains("playing none", run("", "", "Next Track", "click Menu.setMusicSetting false"));
        Assert.Contains("track \"Track 1\" playing Track 1", run("click Menu.setMusicSetting true"));
    }

    [Fact]
    public void RunStartsOnAKeyFacingTheGoalAndTimes()
    {
        Assert.Contains("timer \"00:00:00\" | press any key on | position (0.00, 0.00, 0.00) rotation (0.00, 45.00, 0.00)", level());
        // 70 frames of 1/60 s make about 1.17 s, shown as 00:01:1.
        Assert.Contains("timer \"00:01:1\"", run("70 Vertical=1"));
        Assert.Contains("press any key off", run(""));
    }

    [Fact]
    public void PlayerWalksSprintsJumpsCrouchesAndLooks()
    {
        level("Vertical=1");
        Vector3 walked = position;
        Assert.Contains("fov 71", run("Vertical=1, Sprint"));
        Assert.Equal(walked.x, walked.z, 3);
        // One sprint frame moves 0.1 along the 45° heading, which is 6 units a second, and 0.1·sin
        // 45° of that goes to x.
        Assert.Equal(0.1f * 0.7071f, position.x - walked.x, 3);
        run("Jump");
        Assert.True(position.y > 0);
        run("60 Jump");
        Assert.Equal(0, position.y);
        run("", "Jump");
        Assert.True(position.y > 0);
        // Mouse X=5 turns the yaw from 45 to 55; crouching halves the y scale, and fov is 70 again
        // without Sprint.
        Assert.Contains("rotation (0.00, 55.00, 0.00) scale (1.00, 0.50, 1.00) | fov 70", run("60", "Crouch, Mouse X=5"));
        // Pitch stops at 90 and -90 however far Mouse Y goes.
        Assert.Contains("rotation (90.00, 55.00, 0.00)", run("Mouse Y=-50"));
        Assert.Contains("rotation (-90.00, 55.00, 0.00)", run("Mouse Y=100"));
    }

    [Fact]
    public void LadderIsClimbedOnlyWhenEnteredMovingForward()
    {
        level("enter Ladder", "10 Vertical=1");
        Assert.Equal(0, position.y);
        // Input is filled before events go out, so entering the ladder with Vertical held on that
        // line counts as moving forward.
        run("exit Ladder", "enter Ladder, Vertical=1", "10 Vertical=1");
        Assert.True(position.y > 0);
        run("exit Ladder", "30");
        Assert.Equal(0, position.y);
    }

    [Fact]
    public void ReturningFromTheGoalWinsOnce()
    {
        level("enter StartPoint");
        Assert.False(Settings.hasWon);
        string state = run("60 Vertical=1", "enter EndPoint", "enter StartPoint");
        Assert.Contains("menu on | win on | cursor on", state);
        Assert.Contains("finished the first chapter in 00:01:0!", state);
        Assert.Contains("timer \"00:00:00\" | press any key on | position (0.00, 0.00, 0.00)", state);
        // A second, 10-frame trip leaves the stored seconds at 1 from the first win.
        run("enter EndPoint", "10 Vertical=1", "enter StartPoint");
        Assert.Equal(1, Settings.getSeconds());
        Assert.Contains("menu on", run("Cancel", ""));
    }

    [Fact]
    public void WinDialogYesSendsNicknameAndTimeToTheLeaderboard()
    {
        level("click Menu.updateNickName Ann", "100 Vertical=1", "enter EndPoint", "enter StartPoint", "click Menu.wonMenuDone true");
        // 100 frames make about 1.67 s: 0 minutes, 1 second, 6 tenths.
        string score = "level 0, Ann, 0:1:6, v0.0.3a";
        Assert.Equal(score, Host.leaderboard.scores.Last());
        Assert.Contains($"Received: kept {score}; ", output.ToString());
        Assert.False(Settings.hasWon);
    }

    [Fact]
    public void WinDialogNoSendsNothing()
    {
        // Counted first, since scores from other tests stay on the shared server.
        int held = Host.leaderboard.scores.Count;
        level("enter EndPoint", "enter StartPoint", "click Menu.wonMenuDone false");
        Assert.Equal(held, Host.leaderboard.scores.Count);
        Assert.False(Settings.hasWon);
    }

    [Fact]
    public void UnreachableOrRefusingLeaderboardLogsTheError()
    {
        // Nothing is expected to listen on port 1, so the send fails as a network error.
        Settings.leaderboardUrl = "http://127.0.0.1:1";
        level("enter EndPoint", "enter StartPoint", "click Menu.wonMenuDone true");
        Assert.Contains("Error While Sending: ", output.ToString());
        // The extra path segment gets a 404 from the server, which UnityWebRequest reports as that
        // status line.
        Settings.leaderboardUrl = Host.leaderboard.url + "/missing";
        run("enter EndPoint", "enter StartPoint", "click Menu.wonMenuDone true");
        Assert.Contains("Error While Sending: HTTP/1.1 404 Not Found", output.ToString());
    }

    [Fact]
    public void LinksOpenTheLeaderboardAndMusicCredits()
    {
        run("click Menu.openLeaderBoard", "click Menu.openMusicCredits");
        Assert.Contains($"Opening {Host.leaderboard.url}/leaderboard\n", output.ToString());
        Assert.Contains("Opening https://www.youtube.com/", output.ToString());
    }

    [Fact]
    public void GameOverTriggerKillsUntilRestart()
    {
        Assert.Contains("lose on", level("enter Hazard"));
        Assert.Contains("lose on | hud on | timer \"00:00:00\" | press any key on | position (0.00, 0.00, 0.00)", run("30 Vertical=1"));
    }

    [Fact]
    public void RestartOrFinishPutsThePlayerBackAndRevives()
    {
        level("60 Vertical=1", "enter Hazard");
        Assert.Contains("lose off | hud on | timer \"00:00:00\" | press any key on | position (0.00, 0.00, 0.00)", run("Restart", ""));
        Assert.Contains("timer \"00:01:1\"", run("70 Vertical=1"));
        Assert.Contains("timer \"00:00:00\" | press any key on | position (0.00, 0.00, 0.00)", run("click Player.finish"));
    }

    [Fact]
    public void LongFallKillsAndAShortJumpDoesNot()
    {
        Assert.Contains("lose off", level("", "Jump", "60"));
        Assert.Contains("lose on", run("enter Ladder, Vertical=1", "300 Vertical=1", "exit Ladder", "60"));
        Assert.False(host.get<Player>("Player").isAlive);
        run("Restart", "");
        host.find("Player").transform.position = new Vector3(0, 30, 0);
        Assert.Contains("lose on", run("60"));
    }

    [Fact]
    public void ExitQuits()
    {
        // quit is set only through Application.quitting, so this checks that Exit raised it.
        run("click Menu.Exit");
        Assert.True(host.quit);
    }

    [Fact]
    public void DeathZoneContactIsLogged()
    {
        level("touch DeathZone");
        Assert.Contains("Collision detected in DeathZone Collision", output.ToString());
    }
}
