/*
 * Drives boot, title, home, sound and loading through host runs and checks printed object states,
 * with some steps also run inside this process. Scripts begin with wait 6 because boot fades
 * through the logo and has reached the title by six seconds. Host.SavedUser supplies a registered
 * player wherever a run should get past the title.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1, 2, 4, 6, 7, 19, 21, 22 and 23, each through the host as README starts it.
/// </summary>
public class StartJobTests
{
    /// <summary>
    /// Returns the alpha from the nth printed line for path, counting from 0. The lazy match stays
    /// on one line, so a line such as path: ... alpha=0.35 gives 0.35, and too few lines throw.
    /// </summary>
    static float Alpha(string output, string path, int nth)
    {
        MatchCollection m = Regex.Matches(output, Regex.Escape(path) + @": .*?alpha=([0-9.]+)");
        return float.Parse(m[nth].Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    [Fact]
    public void BootFadesTheLogoInWaitsAndFadesToTheTitle()
    {
        string o = Host.Run("wait 0.5\nshow FadeCanvas/FadeImage\nwait 3\nshow LogoScene\nwait 2.5\nshow LogoScene");
        Assert.True(o.IndexOf("[Fade] Init()") < o.IndexOf("[Scene] LogoScene"));
        // Half a second in, the white fade image's alpha reads between 0.4 and 0.7.
        Assert.Matches(@"FadeImage: .*color=\(1.00,1.00,1.00,0.[456]", o);
        Assert.Contains("LogoScene: active=True", o);
        Assert.Contains("[Scene] TitleScene", o);
        Assert.Contains("LogoScene: not found", o);
    }

    [Fact]
    public void TheTitlePromptBlinksAndATapRegistersOrGoesHome()
    {
        const string prompt = "TitleCanvas/Canvas/TapToStartImage";
        string o = Host.Run("wait 6\nshow " + prompt + "\nwait 0.7\nshow " + prompt + "\nwait 0.7\nshow " + prompt + "\nwait 0.7\nshow " + prompt + "\ntap 540 500\nshow TitleCanvas/RegisterCanvas/DialogBGImage\nwait 3");
        float[] a = { Alpha(o, prompt, 0), Alpha(o, prompt, 1), Alpha(o, prompt, 2), Alpha(o, prompt, 3) };
        // Among the three steps between the four samples, at least one must fall and at least one
        // must rise, so a prompt that fades only one way fails.
        Assert.True((a[1] < a[0] || a[2] < a[1] || a[3] < a[2]) && (a[1] > a[0] || a[2] > a[1] || a[3] > a[2]));
        Assert.Contains("DialogBGImage: active=True", o);
        Assert.DoesNotContain("HomeScene", o);

        // With saved data, the tap plays the start sound and loads home instead of opening
        // registration.
        o = Host.Run("wait 6\ntap 540 500\nsound\nwait 3", Host.SavedUser());
        Assert.Contains("SE=Common_SE_Start", o);
        Assert.Contains("[Scene] HomeScene", o);
    }

    [Fact]
    public void TheTitleTapStillWorksAfterTheFirstFingerLiftsFirstOrATouchIsCancelled()
    {
        const string dialog = "TitleCanvas/RegisterCanvas/DialogBGImage";
        // Finger 0 lifts while finger 1 still rests, and then a touch is cancelled. After these
        // the dialog is closed, and a plain tap must still open it with no exception printed.
        string o = Host.Run("wait 6\ntouch 0 Began 540 500, 1 Began 700 900\ntouch 0 Ended 540 500, 1 Stationary 700 900\ntouch 1 Stationary 700 900\n"
            + "touch 1 Ended 700 900\nclick TitleCanvas/RegisterCanvas/CloseButton\ntouch 0 Began 540 500\ntouch 0 Canceled 540 500\nwait 0.1\n"
            + "click TitleCanvas/RegisterCanvas/CloseButton\nshow " + dialog + "\ntap 540 500\nshow " + dialog);
        Assert.DoesNotContain("Exception", o);
        Assert.Contains(dialog + ": active=False", o);
        Assert.Contains(dialog + ": active=True", o);
    }

    [Fact]
    public void HomeOptionsAreSavedAndApplied()
    {
        string dir = Host.SavedUser();
        string o = Host.Run(Host.ToHome + "click BaseCanvas/Canvas/BGMButton\nclick BaseCanvas/Canvas/SEButton\nclick BaseCanvas/Canvas/CameraButton\nsound", dir);
        Assert.Matches("BGM=Home_BGM playing=False SE=.* BGMVolume=-80 SEVolume=-80", o);

        // This second run checks that the saved options are applied at start, before one BGM click
        // turns the music back on at volume 0.
        o = Host.Run(Host.ToHome + "sound\nshow BaseCanvas/Canvas/CameraButton\nclick BaseCanvas/Canvas/BGMButton\nsound", dir);
        Assert.Contains("BGM=Home_BGM playing=False SE= BGMVolume=-80 SEVolume=-80", o);
        Assert.Contains("CameraButton: active=True sprite=CameraButtonm_btnAfterSprite", o);
        Assert.Matches("BGM=Home_BGM playing=True SE=.* BGMVolume=0 SEVolume=-80", o);
        // In the saved file, each = and each newline inside the value is written with a backslash.
        Assert.Contains("optionData=SE\\=0\\nBGM\\=1\\nCamera\\=0\\n", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.txt")));
    }

    [Fact]
    public void ThePrivacyPolicyOpensItsUrl()
    {
        string o = Host.Run(Host.ToHome + "click BaseCanvas/Canvas/PrivacyPolicyButton", Host.SavedUser());
        Assert.Contains("OpenURL: http://www.company.example/privacy.html", o);
    }

    [Fact]
    public void AStageIsChosenALockedOneRefusedAndTheGameStarts()
    {
        // The saved times clear only stage 1, so stage 3 is refused with the error sound and stage
        // 2 starts the game.
        string o = Host.Run(Host.ToHome + "show BaseCanvas/Canvas/StageText\nclick BaseCanvas/Canvas/StageRightButton\nclick BaseCanvas/Canvas/StageRightButton\nshow BaseCanvas/Canvas/StageText\n"
            + "click BaseCanvas/Canvas/StartButton\nsound\nwait 2\nclick BaseCanvas/Canvas/StageLeftButton\nclick BaseCanvas/Canvas/StartButton\nsound\nwait 3", Host.SavedUser());
        Assert.Contains("StageText: active=True text=\"stage1\"", o);
        Assert.Contains("StageText: active=True text=\"stage3\"", o);
        Assert.Contains("SE=Common_SE_Button,Common_SE_Button,Common_SE_Error,", o);
        Assert.Contains("Home_SE_GameStart,", o);
        Assert.Contains("[Scene] GameScene", o);
        Assert.True(o.IndexOf("Common_SE_Error") < o.IndexOf("[Scene] GameScene"));
    }

    [Fact]
    public void SoundLoadsPlaysAndMutes()
    {
        string o = Host.Run("wait 6\nsound\ntap 540 500\nclick TitleCanvas/RegisterCanvas/CloseButton\nsound", Host.SavedUser(options: "SE=1\\nBGM=0\\nCamera=1\\n"));
        // With BGM off, the title music still plays, but at volume -80.
        Assert.Contains("sound: BGM=Title_BGM playing=True SE= BGMVolume=-80 SEVolume=0", o);
        o = Host.Run("wait 6\nsound\ntap 540 500\nclick TitleCanvas/RegisterCanvas/CloseButton\nsound");
        Assert.Contains("sound: BGM=Title_BGM playing=True SE= BGMVolume=0 SEVolume=0", o);
        Assert.Contains("SE=Common_SE_Back,", o);
    }

    [Fact]
    public void SavedTimesUnlockTheStageAfterEachClearedOne()
    {
        // Times for stages 1 and 2 unlock stage 3, so stage 4, three steps right, is refused and
        // stage 3 starts.
        string o = Host.Run(Host.ToHome + "click BaseCanvas/Canvas/StageRightButton\nclick BaseCanvas/Canvas/StageRightButton\nclick BaseCanvas/Canvas/StageRightButton\nclick BaseCanvas/Canvas/StartButton\nsound\n"
            + "click BaseCanvas/Canvas/StageLeftButton\nwait 1\nclick BaseCanvas/Canvas/StartButton\nsound\nwait 3", Host.SavedUser(times: "80 90.5 5999.99 5999.99 5999.99"));
        Assert.Contains("Common_SE_Error", o);
        Assert.Contains("Home_SE_GameStart", o);
        Assert.True(o.IndexOf("Common_SE_Error") < o.IndexOf("Home_SE_GameStart"));
        Assert.Contains("[Scene] GameScene", o);
    }

    [Fact]
    public void TheLoadingMessageShowsAfterTwoSecondsOfClosedFade()
    {
        const string text = "LoadingMesCanvas/LoadingMes/LoadingMesText";
        // Asking for the scene Nowhere keeps the fade closed; the message is disabled at 2 seconds
        // and enabled by 3.5 seconds.
        string o = Host.Run("wait 6\nscene Nowhere\nwait 2\nshow " + text + "\nwait 1.5\nshow " + text);
        Assert.Contains(text + ": active=True text=\"Now Loading...\" color=(1.00,1.00,1.00,1.00) enabled=False", o);
        Assert.Contains(text + ": active=True text=\"Now Loading...\" color=(1.00,1.00,1.00,1.00) enabled=True", o);
    }

    [Fact]
    public void DebugSceneFilesMetadataAndInvisibleGraphic()
    {
        string dir = Host.SavedUser();
        string o = Host.Run("wait 6\nscene DebugScene\nwait 2", dir);
        Assert.Contains("delete", o);
        // After the debug scene deletes the files, the same folder starts as a new player and the
        // tap opens registration.
        o = Host.Run("wait 6\ntap 540 500\nshow TitleCanvas/RegisterCanvas/DialogBGImage", dir);
        Assert.Contains("DialogBGImage: active=True", o);

        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        FileMgr files = new GameObject("FileMgr").AddComponent<FileMgr>();
        // Start is private and no frame runs for this object, so it is invoked by reflection
        // before the file calls.
        typeof(FileMgr).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(files, null);
        // A file that does not exist reads as false with empty data.
        Assert.False(FileMgr.ReadFile(out string data, "note.txt"));
        Assert.Equal(string.Empty, data);
        FileMgr.WriteFile("ステージ1\n", "note.txt");
        Assert.True(FileMgr.ReadFile(out data, "note.txt"));
        Assert.Equal("ステージ1\n", data);
        Assert.True(File.Exists(Path.Combine(dir, "note.txt")));

        Assert.Equal(string.Empty, ScriptableObject.CreateInstance<Build.Runtime.Metadata>().version);

        GameObject canvas = Builder.Canvas("InvisibleCanvas");
        Builder.UI("Invisible", canvas.transform, 0, 0, 100, 100).AddComponent<UnityEngine.UI.InvisibleGraphic>();
        // The graphic is hit inside its 100 by 100 rect and missed outside it.
        Assert.True(Over(50, 50));
        Assert.False(Over(500, 500));
    }

    static bool Over(float x, float y)
    {
        // A default Touch has finger id 0, which is the pointer that IsPointerOverGameObject(0)
        // asks about after one frame processes the queued touch.
        Touch t = new Touch();
        t.position = new Vector2(x, y);
        Runtime.QueueTouches(new[] { t });
        Runtime.Frame();
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0);
    }
}
