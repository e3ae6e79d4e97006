/*
 * Drives registration and the ranking screen end to end. Each test starts the host process and a
 * ranking server process, feeds the host click, type, tap and show commands, and then searches the
 * printed output for object states. Runs within a test share its server, so the ids and times sent
 * by one run are seen by the next.
 */
using System.Collections.Generic;
using System.Net.Http;
using Xunit;

/// <summary>
/// Jobs 3 and 5 through the host, with the ranking server stand-in on a free loopback port.
/// </summary>
public class RankingJobTests
{
    /// <summary>
    /// Entry presses OK under the name field, and Confirm presses OK on the check dialog that
    /// follows it.
    /// </summary>
    const string Dialog = "TitleCanvas/RegisterCanvas/";
    const string Field = Dialog + "DialogBGImage/DialogImage/InputField/Text";
    const string Entry = "click " + Dialog + "DialogBGImage/DialogImage/OKButton\n";
    const string Confirm = "click " + Dialog + "CheckDialogBGImage/CheckDialogImage/OKButton\n";

    [Fact]
    public void ANameIsCheckedRegisteredAndKept()
    {
        using var server = new Host.Server();
        string dir = Host.NewDataDir();
        // OK on an empty field must leave the check dialog closed. The leading-space name and then
        // admin each end at the NG dialog, Cancel returns to the entry dialog, and the last
        // attempt completes. The type command drops only the one space that separates it from the
        // text, so the second space stays in the name.
        string o = Host.Run("wait 6\ntap 540 500\n" + Entry + "show " + Dialog + "CheckDialogBGImage\n"
            + "type " + Field + "  Taro\n" + Entry + "show " + Dialog + "CheckDialogBGImage/CheckDialogImage/Text\n" + Confirm + "show " + Dialog + "NGInfoBGImage\n"
            + "click " + Dialog + "NGInfoBGImage/NGInfoImage/OKButton\ntype " + Field + " admin\n" + Entry + Confirm + "show " + Dialog + "NGInfoBGImage\n"
            + "click " + Dialog + "NGInfoBGImage/NGInfoImage/OKButton\ntype " + Field + " Taro\n" + Entry
            + "click " + Dialog + "CheckDialogBGImage/CheckDialogImage/CancelButton\nshow " + Dialog + "DialogBGImage\n" + Entry + Confirm + "wait 1\n"
            + "show " + Dialog + "CompleteDialogBGImage\nclick " + Dialog + "CompleteDialogBGImage/CompleteDialogImage/OKButton\nshow " + Dialog.TrimEnd('/'), dir, server.Url);
        Assert.Contains("CheckDialogBGImage: active=False", o);
        Assert.Contains("CheckDialogImage/Text: active=True text=\" Taro\"", o);
        // Split gives one piece more than there are matches, so exactly two NG dialogs means the
        // final plain name was accepted.
        Assert.Equal(2, o.Split("NGInfoBGImage: active=True").Length - 1);
        Assert.Contains("DialogBGImage: active=True", o);
        Assert.Contains("CompleteDialogBGImage: active=True", o);
        Assert.Contains("RegisterCanvas: active=False", o);
        Assert.Contains("uesrId=1", System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "PlayerPrefs.txt")));

        // With the id saved in the same folder, the title tap now goes straight to home.
        o = Host.Run("wait 6\ntap 540 500\nwait 3", dir, server.Url);
        Assert.Contains("[Scene] HomeScene", o);
    }

    [Fact]
    public void WithoutTheServerTheErrorShowsAndReconnectSucceeds()
    {
        // Nothing listens on this port yet, so the first registration attempt fails to connect.
        int port = Host.FreePort();
        using var host = new Host.Session(serverUrl: "http://127.0.0.1:" + port);
        host.Send("wait 6\ntap 540 500\ntype " + Field + " Hanako\n" + Entry + Confirm + "wait 1\nshow " + Dialog + "ErrorBGImage");
        // The server must start only after the error dialog is up, and its constructor returns
        // once it prints its listening line.
        host.WaitFor("ErrorBGImage: active=True");
        using var server = new Host.Server(port);
        host.Send("click " + Dialog + "ErrorBGImage/ReConnectButton\nwait 1\nshow " + Dialog + "CompleteDialogBGImage\nclick " + Dialog + "CloseButton\nshow " + Dialog.TrimEnd('/'));
        string o = host.Close();
        Assert.Contains("RegisterCanvas: active=False", o);
        Assert.Contains("接続エラー", o);
        Assert.Contains("再接続完了", o);
        Assert.Contains("CompleteDialogBGImage: active=True", o);
    }

    /// <summary>
    /// Posts the name as the username form field, blocks on .Result for the reply and parses the
    /// body as the new id.
    /// </summary>
    static int Register(Host.Server server, string name)
    {
        using var http = new HttpClient();
        var form = new MultipartFormDataContent { { new StringContent(name), "username" } };
        return int.Parse(http.PostAsync(server.Url + "/apps/game/RegisterUser.php", form).Result.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void TheRankingShowsTimesInOrderOwnNameInOrangeAndStepsTheStage()
    {
        using var server = new Host.Server();
        int taro = Register(server, "Taro");
        int hanako = Register(server, "Hanako");
        const string ranking = "BaseCanvas/RankingCanvas/";

        // Taro sends stage 1 and stage 2.
        Host.Run(Host.ToHome + "click BaseCanvas/Canvas/RankingButton\nwait 1\nclick BaseCanvas/Canvas/StageRightButton\nclick BaseCanvas/Canvas/RankingButton\n"
            + "click BaseCanvas/Canvas/RankingButton\nwait 1", Host.SavedUser(taro, "80.5 95.25 5999.99 5999.99 5999.99"), server.Url);
        // On stage 1 the second player's 70.25 beats the first player's 80.5. After
        // RankingRightButton, stage 2 holds only the first player's 95.25.
        string o = Host.Run(Host.ToHome + "click BaseCanvas/Canvas/RankingButton\nwait 1\nshow " + ranking + "UserNameText1\nshow " + ranking + "UserNameText2\n"
            + "show " + ranking + "ScoreCanvas1/TimeImage4\nclick " + ranking + "RankingRightButton\nshow " + ranking + "UserNameText1\nshow " + ranking + "ScoreCanvas1/TimeImage3\n",
            Host.SavedUser(hanako, "70.25 5999.99 5999.99 5999.99 5999.99"), server.Url);
        // The player's own name is orange and the other names are white.
        Assert.Contains("UserNameText1: active=True text=\"Hanako\" color=(1.00,0.25,0.00,1.00)", o);
        Assert.Contains("UserNameText2: active=True text=\"Taro\" color=(1.00,1.00,1.00,1.00)", o);
        // 01:10.25 and then stage 2's 01:35.25.
        Assert.Contains("ScoreCanvas1/TimeImage4: active=True sprite=Timer_0", o);
        Assert.Contains("UserNameText1: active=True text=\"Taro\"", o);
        // Numbering the mm:ss.ss digits from 1 at the left, digit 4 of 01:10.25 is 0 and digit 3
        // of 01:35.25 is 3.
        Assert.Contains("ScoreCanvas1/TimeImage3: active=True sprite=Timer_3", o);
    }
}
