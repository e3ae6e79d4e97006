/*
 * Drives scripted play sessions through Host.Run and checks the text log it returns. Each test
 * starts from Host.ToHome and builds one script of clicks, taps, gestures, waits and show queries.
 * InOrder then asserts that the expected log fragments appear in sequence. Both tests also require
 * that no "takes no click" line was logged.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Jobs 17 and 18 through the host as README starts it.
/// </summary>
public class TutorialJobTests
{
    const string Text = "BaseCanvas/MessageCanvas/Text";
    const string Hint = "show TutorialCanvas/TutorialBGImage";

    // Reads and pages through a message of the given number of pages, then lets it close.
    static string Talk(int pages)
    {
        // Each page shows the text, clicks the message button and waits 0.2; after the last page
        // it waits 0.8 and shows the canvas so the log records whether the message closed. For
        // example, Talk(2) gives two such blocks, then the closing pair.
        return string.Concat(Enumerable.Repeat("show " + Text + "\nclick BaseCanvas/MessageCanvas/Button\nwait 0.2\n", pages)) + "wait 0.8\nshow BaseCanvas/MessageCanvas\n";
    }

    static void InOrder(string output, params string[] parts)
    {
        int at = 0;
        foreach (string part in parts)
        {
            // Each search starts just past the previous match, so fragments must appear in the
            // given order without overlapping, and a repeated fragment needs a second occurrence.
            int next = output.IndexOf(part, at);
            // The failure message carries the offset and the full output, so a mismatch can be
            // located.
            Assert.True(next >= 0, "missing after offset " + at + ": " + part + "\n" + output);
            at = next + part.Length;
        }
    }

    [Fact]
    public void TheFirstRunWalksTheTutorialIntoPlay()
    {
        // Hint plus a digit queries the later tutorial images, and showing one before and after an
        // input checks that the input hides it. The script ends by going home and starting again
        // to check the tutorial is not replayed.
        string o = Host.Run(Host.ToHome + "click BaseCanvas/Canvas/StartButton\nwait 4\n" + Talk(3) + Hint + "\n"
            + "tap 240 790\nwait 0.1\n" + Hint + "\nwait 4\n" + Talk(3) + Hint + "2\n"
            + "swipe 300 900 700 900\n" + Hint + "2\n" + Hint + "3\ntwist 540 960 250 40\n" + Hint + "3\n"
            + "wait 0.5\ntap 817 1071\nwait 5\n" + Talk(4) + Hint + "4\n"
            + "click BaseCanvas/Canvas/MapRotateButton\n" + Hint + "4\nwait 1.5\n" + Hint + "4/HandImage\n"
            + "click BaseCanvas/Canvas/PButton\n" + Hint + "4\nwait 1.5\n" + Hint + "4/HandImage\n"
            + "click BaseCanvas/Canvas/RotateLeftButton\n" + Hint + "4\nwait 4\nshow TutoGoalPrefab4\n"
            + "tap 156 589\nwait 4\n" + Talk(2) + "show TutoGoalPrefab4\nshow TutoGoalPrefab3\n"
            + "tap 206 849\nwait 5\n" + Talk(2) + "show TutoGoalPrefab3\n"
            + "click BaseCanvas/Canvas/MapRotateButton\nwait 1.5\nclick BaseCanvas/Canvas/RotateRightButton\nwait 5\ntap 540 1100\nwait 5\ntap 540 960\nwait 10\n"
            + "click Canvas/DialogButton\nclick BaseCanvas/DialogCanvas/HomeButton\nwait 3\nclick BaseCanvas/Canvas/StartButton\nwait 4\nshow TutorialCanvas\nshow " + Text,
            Host.SavedUser(times: "5999.99 5999.99 5999.99 5999.99 5999.99"));
        // After each goal's message the goal object must be reported "not found". On the second
        // run TutorialCanvas is absent while the first message still appears.
        InOrder(o, "[Scene] GameScene", Text + ": active=True text=\"ステージ1へ ようこそ", "MessageCanvas: active=False",
            "TutorialBGImage: active=True", "TutorialBGImage: active=False",
            "text=\"よくできました", "TutorialBGImage2: active=True", "TutorialBGImage2: active=False", "TutorialBGImage3: active=True", "TutorialBGImage3: active=False",
            "text=\"ナイス", "TutorialBGImage4: active=True", "TutorialBGImage4: active=False", "TutorialBGImage4/HandImage: active=True",
            "TutorialBGImage4: active=False", "TutorialBGImage4/HandImage: active=True", "TutorialBGImage4: active=False", "TutoGoalPrefab4: active=True",
            "text=\"その調子", "MessageCanvas: active=False", "TutoGoalPrefab4: not found", "TutoGoalPrefab3: active=True",
            "text=\"崖の はしに", "text=\"ゴールが あらわれたよ", "MessageCanvas: active=False", "TutoGoalPrefab3: not found",
            "[Scene] ResultScene", "[Scene] HomeScene", "[Scene] GameScene", "TutorialCanvas: not found", Text + ": active=True text=\"ステージ1へ ようこそ");
        Assert.DoesNotContain("takes no click", o);
    }

    [Fact]
    public void AStageMessageOpensPagesOnATapAndClosesBeforeTheTimerRuns()
    {
        // Queried to read which timer sprite this digit shows.
        const string digit = "BaseCanvas/Canvas/TimerCanvas/TimeImage4";
        string o = Host.Run(Host.ToHome + "click BaseCanvas/Canvas/StageRightButton\nclick BaseCanvas/Canvas/StartButton\nwait 3\n"
            + "show BaseCanvas/MessageCanvas\nshow BaseCanvas/Canvas\nwait 2\nshow " + digit + "\n" + Talk(2) + "show BaseCanvas/Canvas\nwait 2\nshow " + digit, Host.SavedUser());
        // While the message is open, the base canvas is disabled and the timer still shows
        // Timer_0; after paging, the message is off and the canvas is enabled again.
        InOrder(o, "[Scene] GameScene", "MessageCanvas: active=True canvas=True", "BaseCanvas/Canvas: active=True canvas=False", digit + ": active=True sprite=Timer_0",
            Text + ": active=True text=\"ステージ2\\n段差が ふえてきたよ。\"", Text + ": active=True text=\"崖の はしに 立つと\\n",
            "MessageCanvas: active=False canvas=False", "BaseCanvas/Canvas: active=True canvas=True");
        // Two seconds after the message closes, the digit must show a nonzero sprite, so the timer
        // has advanced.
        Assert.Matches(digit + @": active=True sprite=Timer_[1-9]", o);
        Assert.DoesNotContain("takes no click", o);
    }
}
