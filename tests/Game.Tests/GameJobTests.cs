/*
 * These tests play the game and result scenes by feeding Host.Run text scripts of commands (click
 * path, tap x y, swipe, wait seconds, show path, sound) and then checking the printed output.
 * Script fragments are built from the constants, and the order matters: Start must come before any
 * page reads or taps. Shows, Pos and Count pull the printed fields back out of the output. Each
 * run gets the directory from Host.SavedUser(), and the result test reads PlayerPrefs.txt from
 * that directory afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs 8 to 16 and 20, the game and result scenes, each through the host as README starts it.
/// Stage 1's camera looks from the +z side, the other stages' from the -z side.
/// </summary>
public class GameJobTests
{
    /// <summary>
    /// The fragment comes after Host.ToHome, clicks the start button, and waits 3 seconds so the
    /// game scene can load before the next command.
    /// </summary>
    const string Start = Host.ToHome + "click BaseCanvas/Canvas/StartButton\nwait 3\n";
    /// <summary>
    /// Each click turns one message page. The scripts use three pages for stage 1, two for the
    /// stage after one StageRightButton click, and one for the stage that the StageText shows as
    /// stage3.
    /// </summary>
    const string Page = "click BaseCanvas/MessageCanvas/Button\n";
    // Stage 1's three message pages read, the stage in play.
    const string Read1 = Page + Page + Page + "wait 1\n";
    /// <summary>
    /// This runs from launch until stage 1 is in play, so later taps land on the floor instead of
    /// the message canvas.
    /// </summary>
    const string Play1 = Start + Read1;
    const string Player = "show player_Prefab3(Clone)\n";
    /// <summary>
    /// TimeImage4 moves forward one sprite for each second of wait (Timer_0, then Timer_1, in the
    /// first test). Comparing two of these shows therefore tells whether the timer ran.
    /// </summary>
    const string Timer = "show BaseCanvas/Canvas/TimerCanvas/TimeImage4\nshow BaseCanvas/Canvas/TimerCanvas/TimeImage5\n";
    // On stages 2 to 5 (camera on the -z side), messages read: the emblem at (-3, 0, 0), the goal, a tap to the result.
    const string Clear = "wait 1\ntap 321 960\nwait 3\ntap 540 851\nwait 3\ntap 540 500\n";

    // What each show of the path printed after "PATH: ", in order.
    static string[] Shows(string output, string path)
    {
        // Each line must begin with the path followed directly by ": ", so a show of
        // "BaseCanvas/Canvas" does not also match "BaseCanvas/Canvas/TimerCanvas/...". Escaping
        // keeps "(Clone)" literal. For example, "player_Prefab3(Clone): active=True
        // pos=(0.00,0.52,3.00)" gives "active=True pos=(0.00,0.52,3.00)".
        return Regex.Matches(output, "^" + Regex.Escape(path) + ": (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }

    static float[] Pos(string output, string path, int nth)
    {
        // This reads the nth show, so it throws if there are fewer than nth+1 shows. Parsing with
        // the invariant culture reads "0.52" the same way on any machine. For example,
        // "pos=(2.00,0.00,1.99)" gives {2, 0, 1.99}.
        string[] v = Regex.Match(Shows(output, path)[nth], @"pos=\(([^)]*)\)").Groups[1].Value.Split(',');
        return v.Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }

    static int Count(string output, string text)
    {
        // Escaping makes the brackets in "[Scene] GameScene" match literally, and only
        // non-overlapping occurrences are counted.
        return Regex.Matches(output, Regex.Escape(text)).Count;
    }

    [Fact]
    public void TheGameStartsWithItsObjectsStageMusicAndACountingTimer()
    {
        string o = Host.Run(Start + "sound\nshow stage1Prefab(Clone)\n" + Player + "show GoalPrefab(Clone)\nshow Player_MoveMaker_Prefab(Clone)\nshow Camera\n"
            + "show Stage_Emblem1_Prefab(Clone)\nshow Stage_Emblem2_Prefab(Clone)\nshow Stage_Emblem3_Prefab(Clone)\nshow Stage_Emblem4_Prefab(Clone)\n"
            + "show BaseCanvas/Canvas\n" + Read1 + "show BaseCanvas/Canvas\n" + Timer + "wait 1\n" + Timer, Host.SavedUser());
        Assert.Contains("sound: BGM=Main_BGM_Stage1 playing=True", o);
        Assert.Contains("stage1Prefab(Clone): active=True pos=(0.00,0.00,0.00)", o);
        Assert.Contains("player_Prefab3(Clone): active=True pos=(0.00,0.52,3.00)", o);
        Assert.Contains("GoalPrefab(Clone): active=True pos=(0.00,0.00,-3.00)", o);
        Assert.Contains("Player_MoveMaker_Prefab(Clone): active=True", o);
        Assert.Contains("Camera: active=True pos=(0.00,0.00,0.00) rot=(0.00,180.00,0.00)", o);
        Assert.Contains("Stage_Emblem1_Prefab(Clone): active=True pos=(-3.00,0.00,0.00)", o);
        Assert.Contains("Stage_Emblem2_Prefab(Clone): active=True pos=(3.00,0.00,0.00)", o);
        Assert.Contains("Stage_Emblem3_Prefab(Clone): active=True pos=(-3.00,0.00,-3.00)", o);
        Assert.Contains("Stage_Emblem4_Prefab(Clone): active=True pos=(3.00,0.00,-3.00)", o);
        // The canvas component of BaseCanvas/Canvas is off while the stage 1 messages are up and
        // on once Read1 has turned them.
        Assert.Equal(new[] { "active=True canvas=False", "active=True canvas=True" }, Shows(o, "BaseCanvas/Canvas"));
        string[] seconds = Shows(o, "BaseCanvas/Canvas/TimerCanvas/TimeImage4");
        // The trailing space ends the sprite field, so only that exact sprite name matches.
        Assert.Contains("sprite=Timer_0 ", seconds[0]);
        Assert.Contains("sprite=Timer_1 ", seconds[1]);
    }

    [Fact]
    public void AFloorTapPutsTheMarkerAndThePlayerWalksThereAndStops()
    {
        // The player is shown 0.2 s after the tap (walking), then at 2.2 s and at 3.2 s.
        string o = Host.Run(Play1 + "tap 382 891\nsound\nshow Player_MoveMaker_Prefab(Clone)\nwait 0.2\n" + Player + "wait 2\n" + Player + "wait 1\n" + Player, Host.SavedUser());
        Assert.Contains("SE=Main_SE_Marker,", o);
        // The alternation accepts z printed as either 1.99 or 2.00.
        Assert.Matches(@"Player_MoveMaker_Prefab\(Clone\): active=True pos=\(2\.00,0\.00,(1\.99|2\.00)\)", o);
        float[] walking = Pos(o, "player_Prefab3(Clone)", 0), stopped = Pos(o, "player_Prefab3(Clone)", 1);
        // The player starts at (0, 0.52, 3) and walks toward +x and -z, so the walking sample must
        // lie strictly between the start and the stop, with a 0.1 margin on each side.
        Assert.InRange(walking[0], 0.1f, stopped[0] - 0.1f);
        Assert.InRange(walking[2], stopped[2] + 0.1f, 2.9f);
        Assert.True(Math.Abs(stopped[0] - 2f) < 0.3f && Math.Abs(stopped[2] - 2f) < 0.3f, string.Join(",", stopped));
        // The shows at 2.2 s and at 3.2 s are identical, which means the player has stopped.
        Assert.Equal(Shows(o, "player_Prefab3(Clone)")[1], Shows(o, "player_Prefab3(Clone)")[2]);
    }

    [Fact]
    public void ASwipeTurnsTheCameraTheOptionInvertsItAndPSwingsIt()
    {
        // The swipe moves 400 px to the right at a fixed height. The camera is shown after the
        // swipe, 0.3 s after PButton, and 1.5 s later.
        const string script = Play1 + "swipe 300 1500 700 1500\nshow Camera\nclick BaseCanvas/Canvas/PButton\nsound\nwait 0.3\nshow Camera\nwait 1.5\nshow Camera";
        string o = Host.Run(script, Host.SavedUser());
        Assert.Contains("rot=(356.57,208.50,13.46)", Shows(o, "Camera")[0]);
        Assert.Contains("SE=Common_SE_Button,", o);
        // At 0.3 s the camera is still moving toward the pose PButton sends it to, and it reaches
        // that pose by the third show.
        Assert.DoesNotContain("rot=(18.29,180.00,0.00)", Shows(o, "Camera")[1]);
        Assert.Contains("rot=(18.29,180.00,0.00)", Shows(o, "Camera")[2]);

        // With Camera=0, the same swipe mirrors the turn: yaw 151.50 instead of 208.50 (28.5
        // degrees on the other side of 180), and roll 346.54 (360 - 13.46) instead of 13.46.
        o = Host.Run(script, Host.SavedUser(options: "SE=1\\nBGM=1\\nCamera=0\\n"));
        Assert.Contains("rot=(356.57,151.50,346.54)", Shows(o, "Camera")[0]);
    }

    [Fact]
    public void TheMapButtonUnfoldsTheRotateButtonsAndOneTurnsTheStageWithWhatIsOnIt()
    {
        string o = Host.Run(Play1 + "show BaseCanvas/Canvas/RotateBackButton\nclick BaseCanvas/Canvas/MapRotateButton\nwait 1.5\n"
            + "show BaseCanvas/Canvas/RotateLeftButton\nshow BaseCanvas/Canvas/RotateFrontButton\nshow BaseCanvas/Canvas/RotateRightButton\nshow BaseCanvas/Canvas/RotateBackButton\n"
            + "click BaseCanvas/Canvas/RotateBackButton\nsound\nwait 1.5\nshow stage1Prefab(Clone)\n" + Player + "show GoalPrefab(Clone)\nshow Stage_Emblem3_Prefab(Clone)\nshow Stage_Emblem4_Prefab(Clone)", Host.SavedUser());
        // The rotate buttons stay hidden until MapRotateButton unfolds them, so RotateBackButton
        // starts inactive.
        Assert.StartsWith("active=False", Shows(o, "BaseCanvas/Canvas/RotateBackButton")[0]);
        Assert.Equal(4, Regex.Matches(o, @"Rotate(Left|Front|Right|Back)Button: active=True").Count);
        Assert.Contains("SE=Main_SE_Rotation,", o);
        Assert.Contains("stage1Prefab(Clone): active=True pos=(0.00,0.00,0.00) rot=(270.00,0.00,0.00)", o);
        // After the stage turns to x 270, the goal moves from (0, 0, -3) to (0, -3, 0). Emblem3
        // moves from (-3, 0, -3) to (-3, -3, 0) in the same way.
        Assert.Contains("GoalPrefab(Clone): active=True pos=(0.00,-3.00,0.00) rot=(270.00,0.00,0.00)", o);
        Assert.Contains("Stage_Emblem3_Prefab(Clone): active=True pos=(-3.00,-3.00,0.00)", o);
        Assert.Contains("Stage_Emblem4_Prefab(Clone): active=True pos=(3.00,-3.00,0.00)", o);
        float[] player = Pos(o, "player_Prefab3(Clone)", 0);
        // The player moves with the stage and is not at rest, so only the ranges y > 2.5 and z < 0
        // are checked.
        Assert.True(player[1] > 2.5f && player[2] < 0f, string.Join(",", player));
    }

    [Fact]
    public void WalkingIntoAnEmblemCollectsIt()
    {
        const string badge = "BaseCanvas/Canvas/EmblemCanvas/Emblem1UIImg";
        // The camera looks from the +z side, so a tap right of centre heads toward the emblem at
        // (-3, 0, 0). The sound is sampled 0.95 s after the tap, while the pickup sound is
        // current.
        string o = Host.Run(Play1 + "show " + badge + "\ntap 759 960\nwait 0.95\nsound\nwait 2\nshow " + badge + "\nshow BaseCanvas/Canvas/EmblemCanvas/Emblem2UIImg\nshow Stage_Emblem1_Prefab(Clone)", Host.SavedUser());
        Assert.Contains("SE=Main_SE_Emblem,", o);
        // Split(' ')[1] skips "active=True", so the badge goes from EmblemFrame to Emblem1 while
        // Emblem2's badge keeps its frame.
        Assert.Equal(new[] { "sprite=EmblemFrame", "sprite=Emblem1" }, Shows(o, badge).Select(s => s.Split(' ')[1]));
        Assert.Contains("Emblem2UIImg: active=True sprite=EmblemFrame", o);
        Assert.Contains("Stage_Emblem1_Prefab(Clone): active=True pos=(-3.00,2.00,0.00)", o);
    }

    [Fact]
    public void ReachingTheGoalClearsAndATapGoesToTheResult()
    {
        // Two timer shows taken one second apart after the clear should match. A tap at (540, 500)
        // then moves on to the result.
        string o = Host.Run(Play1 + "tap 540 1046\nwait 1.5\nsound\nwait 1.5\nshow BaseCanvas/Canvas/GameClear/ClearImage\n" + Timer + "wait 1\n" + Timer + "show BaseCanvas/Canvas/PauseButton\ntap 540 500\nwait 3", Host.SavedUser());
        Assert.Contains("sound: BGM=Main_BGM_Clear playing=True", o);
        Assert.Contains("ClearImage: active=True sprite=ClearImage enabled=True color=(1.00,1.00,1.00,1.00) alpha=1.00", o);
        Assert.Equal(Shows(o, "BaseCanvas/Canvas/TimerCanvas/TimeImage5")[0], Shows(o, "BaseCanvas/Canvas/TimerCanvas/TimeImage5")[1]);
        Assert.Equal(Shows(o, "BaseCanvas/Canvas/TimerCanvas/TimeImage4")[0], Shows(o, "BaseCanvas/Canvas/TimerCanvas/TimeImage4")[1]);
        // PauseButton must be printed hidden before the result scene load appears.
        Assert.True(o.IndexOf("PauseButton: active=False") < o.IndexOf("[Scene] ResultScene"), o);
    }

    [Fact]
    public void FallingBelowTheStageEndsTheGameYesRetriesNoGoesHome()
    {
        const string fall = "click BaseCanvas/Canvas/MapRotateButton\nwait 1.5\nclick BaseCanvas/Canvas/RotateBackButton\nwait 6\n";
        // The retry reloads the messages, so Read1 is needed again before the second fall. The
        // NoButton click ends the run.
        string o = Host.Run(Play1 + fall + "sound\n" + Player + "show BaseCanvas/Canvas/GameOver/GameOverImage\nshow BaseCanvas/Canvas/YesButton\nclick BaseCanvas/Canvas/YesButton\nwait 3\n"
            + Read1 + fall + "click BaseCanvas/Canvas/NoButton\nwait 3", Host.SavedUser());
        Assert.Contains("sound: BGM=Main_BGM_Gameover playing=True", o);
        Assert.True(Pos(o, "player_Prefab3(Clone)", 0)[1] < -25f);
        Assert.Contains("GameOverImage: active=True sprite=GameOverImage", o);
        Assert.Contains("YesButton: active=True", o);
        // The two loads are the first start and the Yes retry.
        Assert.Equal(2, Count(o, "[Scene] GameScene"));
        Assert.True(o.LastIndexOf("[Scene] GameScene") > o.IndexOf("YesButton: active=True"));
        Assert.EndsWith("[Scene] HomeScene", o.Trim());
    }

    [Fact]
    public void PauseStopsTimeCloseResumesRetryRestarts()
    {
        string o = Host.Run(Play1 + "tap 382 891\nwait 2\nclick BaseCanvas/Canvas/PauseButton\nshow BaseCanvas/PauseCanvas\n" + Timer + "wait 2\n" + Timer
            + "click BaseCanvas/PauseCanvas/PauseCloseButton\nshow BaseCanvas/PauseCanvas\nwait 1\n" + Timer
            + "click BaseCanvas/Canvas/PauseButton\nclick BaseCanvas/PauseCanvas/RetryButton\nwait 3\n" + Player + Timer, Host.SavedUser());
        Assert.Equal(new[] { "active=True canvas=True", "active=True canvas=False" }, Shows(o, "BaseCanvas/PauseCanvas"));
        string[] seconds = Shows(o, "BaseCanvas/Canvas/TimerCanvas/TimeImage4"), hundredths = Shows(o, "BaseCanvas/Canvas/TimerCanvas/TimeImage5");
        // The timer values match across the 2 s wait while paused, and they change again after the
        // pause closes.
        Assert.Equal(seconds[0] + hundredths[0], seconds[1] + hundredths[1]);
        Assert.NotEqual(seconds[1], seconds[2]);
        Assert.Equal(2, Count(o, "[Scene] GameScene"));
        // Only the output after the last load is searched, so the player must be back at its start
        // position after Retry.
        Assert.Contains("player_Prefab3(Clone): active=True pos=(0.00,0.52,3.00)", o.Substring(o.LastIndexOf("[Scene] GameScene")));
        Assert.Contains("sprite=Timer_0 ", seconds[3]);
    }

    [Fact]
    public void TheResultCountsSavesTheBestUnlocksTheNextStageAndOffersRetryHomeAndNext()
    {
        // "dialog" waits 6 s for the result counting to finish, opens the dialog, and then clicks
        // the button named after the fragment.
        const string score = "Canvas/Score/", clearTime = score + "ClearTimeCanvas/TimeImage4", dialog = "wait 6\nclick Canvas/DialogButton\nclick BaseCanvas/DialogCanvas/";
        string dir = Host.SavedUser();
        // The route is: stage 2 via one StageRightButton click, clear, watch the counting, retry,
        // clear again, go home, pick the next stage, clear it, and press Next.
        string o = Host.Run(Host.ToHome + "click BaseCanvas/Canvas/StageRightButton\nclick BaseCanvas/Canvas/StartButton\nwait 3\n" + Page + Page + Clear
            + "wait 2\nshow " + clearTime + "\nwait 1.1\nsound\nshow " + clearTime + "\nwait 3\nshow " + clearTime + "\nshow " + score + "ClearTimeCanvas/TimeImage5\n"
            + "show " + score + "EmblemBornasCanvas/TimeImage5\nshow " + score + "FinalScoreCanvas/TimeImage4\nshow " + score + "FinalScoreCanvas/TimeImage5\nshow " + score + "MyRecordCanvas/TimeImage4\n"
            + "click Canvas/DialogButton\nshow BaseCanvas/DialogCanvas\nclick BaseCanvas/DialogCanvas/CloseButton\nshow BaseCanvas/DialogCanvas\n"
            + dialog + "RetryButton\nwait 3\nsound\n" + Page + Page + Clear + dialog + "HomeButton\nwait 3\n"
            + "click BaseCanvas/Canvas/StageRightButton\nshow BaseCanvas/Canvas/StageText\nclick BaseCanvas/Canvas/StartButton\nsound\nwait 3\n"
            + Page + Clear + dialog + "NextButton\nwait 3\nsound", dir);
        // The clear time digit counts up: Timer_0 at 2 s, Timer_2 at 3.1 s, and Timer_4 once
        // counting is done.
        Assert.Contains("sprite=Timer_0 ", Shows(o, clearTime)[0]);
        Assert.Contains("sprite=Timer_2 ", Shows(o, clearTime)[1]);
        Assert.Contains("Result_SE_Count,", o);
        Assert.Contains("sprite=Timer_4 ", Shows(o, clearTime)[2]);
        Assert.Contains("sprite=Timer_3 ", Shows(o, score + "ClearTimeCanvas/TimeImage5")[0]);
        Assert.Contains("sprite=Timer_6 ", Shows(o, score + "EmblemBornasCanvas/TimeImage5")[0]);
        Assert.Contains("sprite=Timer_3 ", Shows(o, score + "FinalScoreCanvas/TimeImage4")[0]);
        Assert.Contains("sprite=Timer_6 ", Shows(o, score + "FinalScoreCanvas/TimeImage5")[0]);
        Assert.Contains("sprite=Timer_3 ", Shows(o, score + "MyRecordCanvas/TimeImage4")[0]);
        // The saved stage2 value begins with 3.6, the same digits the final score images show.
        Assert.Matches(@"stage2=3\.6\d*\n", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt")));
        Assert.Equal(new[] { "active=True canvas=True", "active=True canvas=False" }, Shows(o, "BaseCanvas/DialogCanvas"));
        Assert.Contains("sound: BGM=Main_BGM_Stage2 playing=True", o);
        string home = o.Substring(o.LastIndexOf("[Scene] HomeScene"));
        Assert.Contains("StageText: active=True text=\"stage3\"", home);
        // The start sound is followed by the load, and an ad line may appear between them.
        Assert.Matches(@"SE=Common_SE_Button,Home_SE_GameStart,.*\n(IMobileSdkAds: .*\n)?\[Scene\] GameScene\n", home);
        // No error sound plays anywhere, so every stage that was picked had been unlocked.
        Assert.DoesNotContain("Common_SE_Error", o);
        // Next from the stage 3 result loads the game straight away with stage 4's music.
        Assert.Matches(@"\[Scene\] ResultScene\n\[Scene\] GameScene\nsound: BGM=Main_BGM_Stage4 playing=True", home);
    }

    [Fact]
    public void TheThirdGameSceneLoadAsksForAnAdAndStillLoads()
    {
        // One retry block reads stage 1, pauses, and retries. Two blocks after Start give three
        // loads.
        const string retry = Read1 + "click BaseCanvas/Canvas/PauseButton\nclick BaseCanvas/PauseCanvas/RetryButton\nwait 3\n";
        string o = Host.Run(Start + retry + retry + "show BaseCanvas/MessageCanvas/Text", Host.SavedUser());
        int[] loads = Regex.Matches(o, @"\[Scene\] GameScene").Select(m => m.Index).ToArray();
        Assert.Equal(3, loads.Length);
        // The ad is asked for exactly once, between the second and the third load.
        Assert.InRange(o.IndexOf("IMobileSdkAds: show"), loads[1], loads[2]);
        Assert.Equal(1, Count(o, "IMobileSdkAds: show"));
        // The message text still shows after the third load, so the load went ahead despite the
        // ad.
        Assert.Contains("MessageCanvas/Text: active=True text=\"ステージ1へ", o.Substring(loads[2]));
    }
}
