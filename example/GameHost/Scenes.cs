// The scene builders that stand in for the scene files of LogoScene, TitleScene, HomeScene and
// DebugScene: only the objects, paths, components and [SerializeField] values the scripts use.
using UnityEngine;
using UnityEngine.UI;
using static Builder;

public static class Scenes
{
    /// <summary>
    /// Each scene name is paired with its builder method and handed to Runtime.RegisterScene, then
    /// GameScenes.Register is called.
    /// </summary>
    public static void Register()
    {
        Runtime.RegisterScene("LogoScene", Logo);
        Runtime.RegisterScene("TitleScene", Title);
        Runtime.RegisterScene("HomeScene", Home);
        Runtime.RegisterScene("DebugScene", DebugScene);
        GameScenes.Register();
    }

    // The managers every scene file holds; the first of each is kept over scene loads by the
    // scripts themselves.
    public static void Managers()
    {
        // All three StageMgr arrays come from this one list, so index i means the same stage in
        // each. For example, "stage2" gives "stage2/stage2Prefab" and "stage2/stage2ColPrefab".
        string[] files = { "stage1", "stage2", "stage3", "stage4", "stage5" };
        // Each (name, value) pair after the object names a field of the added component and the
        // value it gets.
        Add<StageMgr>(Obj("StageMgr"),
            ("m_fileName", files),
            ("m_stagePath", System.Array.ConvertAll(files, f => f + "/" + f + "Prefab")),
            ("m_stageColPath", System.Array.ConvertAll(files, f => f + "/" + f + "ColPrefab")));
        Add<TutorialMgr>(Obj("TutorialMgr"));
        Add<SoundMgr>(Obj("SoundMgr"));
        Add<Advertisement>(Obj("Advertisement"));
        GameObject connect = Obj("ConnectMgr");
        Add<Connect>(connect);
        Add<ConnectMgr>(connect);
        Add<TouchMgr>(Obj("TouchMgr"));
        Add<FileMgr>(Obj("FileMgr"));
        Add<FPS>(Obj("FPS"));

        // The loading text sits three levels deep, under LoadingMesCanvas and then LoadingMes, and
        // its Text component starts disabled.
        GameObject loading = Canvas("LoadingMesCanvas");
        Add<LoadingMes>(loading);
        Text(UI("LoadingMesText", UI("LoadingMes", loading.transform).transform), "Now Loading...").enabled = false;
    }

    static void Logo()
    {
        // Logo, Title and Home each call Managers first, so all three carry the same manager
        // objects.
        Managers();
        Add<LogoScene>(Obj("LogoScene"), ("m_interval", 2f));
    }

    static void Title()
    {
        Managers();
        Add<TitleScene>(Obj("TitleScene"), ("m_intervalOfSwitch", 1f));

        GameObject title = Canvas("TitleCanvas");
        Add<BaseCanvas>(title);
        GameObject tap = UI("TapToStartImage", UI("Canvas", title.transform).transform, 240, 400, 600, 120);
        Image(tap, "TapToStartImage", raycast: false);
        tap.AddComponent<CanvasGroup>();

        // RegisterCanvas is a child of TitleCanvas. The five dialogs below are built inactive
        // under it, while the close button stays active.
        GameObject register = Canvas("RegisterCanvas", title.transform);
        Add<RegisterCanvas>(register);
        Transform r = register.transform;

        // 名前入力
        GameObject entry = UI("DialogBGImage", r, active: false);
        Image(entry, "DialogBGImage");
        // Every dialog here repeats one layout: a background image holding a dialog image built
        // with 90, 660, 900, 600.
        Transform entryDialog = UI("DialogImage", entry.transform, 90, 660, 900, 600).transform;
        Text(UI("Text", UI("InputField", entryDialog, 100, 300, 700, 120).transform));
        GameObject entryOK = Button("OKButton", entryDialog, 300, 60, 300, 120);
        // ButtonScript takes the object that carries the script first and the button second. For
        // the name entry these are the same object, while the check dialog's OK and Cancel scripts
        // both sit on its background object.
        ButtonScript<RegisterOKBtn>(entryOK, entryOK, "m_btnImage", "m_btnSprite", "m_btnPushSprite");

        // 確認
        GameObject check = UI("CheckDialogBGImage", r, active: false);
        Image(check, "CheckDialogBGImage");
        Transform checkDialog = UI("CheckDialogImage", check.transform, 90, 660, 900, 600).transform;
        Text(UI("Text", checkDialog, 100, 300, 700, 120));
        ButtonScript<CheckOKBtn>(check, Button("OKButton", checkDialog, 100, 60, 300, 120), "m_btnImage", "m_btnSprite", "m_btnPushSprite");
        ButtonScript<CancelBtn>(check, Button("CancelButton", checkDialog, 500, 60, 300, 120), "m_btnImage", "m_btnSprite", "m_btnPushSprite");

        // 不正な名前
        GameObject ng = UI("NGInfoBGImage", r, active: false);
        Image(ng, "NGInfoBGImage");
        ButtonScript<NGInfoOKBtn>(ng, Button("OKButton", UI("NGInfoImage", ng.transform, 90, 660, 900, 600).transform, 300, 60, 300, 120), "m_btnImage", "m_btnSprite", "m_btnPushSprite");

        // 登録完了
        GameObject complete = UI("CompleteDialogBGImage", r, active: false);
        Image(complete, "CompleteDialogBGImage");
        ButtonScript<CompleteBtn>(complete, Button("OKButton", UI("CompleteDialogImage", complete.transform, 90, 660, 900, 600).transform, 300, 60, 300, 120), "m_btnImage", "m_btnSprite", "m_btnPushSprite");

        // 接続エラー
        GameObject error = UI("ErrorBGImage", r, active: false);
        Image(error, "ErrorBGImage");
        Image(UI("ErrorImage", error.transform, 90, 660, 900, 600), "ErrorImage");
        // The reconnect button is a child of the error background itself, not of ErrorImage.
        ButtonScript<ReConnectBtn>(error, Button("ReConnectButton", error.transform, 390, 700, 300, 120), "m_btnImage", "m_btnSprite", "m_btnPushSprite");

        // 閉じる
        GameObject close = Button("CloseButton", r, 900, 1700, 150, 150);
        ButtonScript<TitleNoBtn>(close, close, "m_btnImage", "m_btnSprite", "m_btnPushSprite");
    }

    static void Home()
    {
        Managers();
        Add<HomeScene>(Obj("HomeScene"));

        GameObject baseCanvas = Canvas("BaseCanvas");
        Add<BaseCanvas>(baseCanvas);
        Transform canvas = Canvas("Canvas", baseCanvas.transform).transform;

        // オプション
        string[] toggleSprites = { "m_btnBeforeSprite", "m_btnBeforePushSprite", "m_btnAfterSprite", "m_btnAfterPushSprite" };
        // The BGM, SE and camera buttons are toggles, so they get the four sprite field names in
        // toggleSprites instead of two.
        GameObject bgm = Button("BGMButton", canvas, 60, 1700, 150, 150);
        ButtonScript<BGMBtn>(bgm, bgm, "m_image", toggleSprites);
        GameObject se = Button("SEButton", canvas, 240, 1700, 150, 150);
        ButtonScript<SEBtn>(se, se, "m_image", toggleSprites);
        GameObject cam = Button("CameraButton", canvas, 420, 1700, 150, 150);
        ButtonScript<CameraBtn>(cam, cam, "m_image", toggleSprites);
        GameObject privacy = Button("PrivacyPolicyButton", canvas, 870, 1700, 150, 150);
        ButtonScript<PrivacyPolicy>(privacy, privacy, "m_image", "m_btnSprite", "m_btnPushSprite");

        // ステージ選択
        Text stageText = Text(UI("StageText", canvas, 340, 900, 400, 120));
        // Both arrows share StageText. The left arrow gets m_next false, so it calls PrevStage.
        // The right arrow keeps the field's default of true and calls NextStage.
        GameObject left = Button("StageLeftButton", canvas, 100, 900, 150, 150);
        Set(ButtonScript<StageSelectBtn>(left, left, "m_image", "m_btnSprite", "m_btnPushSprite"), "m_stageText", stageText);
        Set(left.GetComponent<StageSelectBtn>(), "m_next", false);
        GameObject right = Button("StageRightButton", canvas, 830, 900, 150, 150);
        Set(ButtonScript<StageSelectBtn>(right, right, "m_image", "m_btnSprite", "m_btnPushSprite"), "m_stageText", stageText);
        GameObject start = Button("StartButton", canvas, 340, 500, 400, 200);
        ButtonScript<GameStartBtn>(start, start, "m_image", "m_btnSprite", "m_btnPushSprite");

        // ランキング
        ButtonScript<RankingBtn>(canvas.gameObject, Button("RankingButton", canvas, 640, 1700, 150, 150), "m_image", "m_btnSprite", "m_btnPushSprite");
        // Built under BaseCanvas, the panel gets the path BaseCanvas/RankingCanvas that
        // RankingBtn.PointerClick finds. RankingBtn's own script sits on the Canvas object rather
        // than on its button.
        RankingCanvas(baseCanvas.transform);
    }

    // The ranking panel of home and result: five rows of name and time, and the next arrow.
    public static void RankingCanvas(Transform baseCanvas)
    {
        Transform ranking = Canvas("RankingCanvas", baseCanvas).transform;
        Image(UI("RankingBGImage", ranking, 90, 300, 900, 1300), "RankingBGImage");
        // The ten sprites Timer_0 to Timer_9 are loaded once, and this one array is given to every
        // Score row.
        Sprite[] digits = new Sprite[10];
        for (int d = 0; d < 10; d++)
        {
            digits[d] = Resources.Load<Sprite>("Canvas/Timer/Timer_" + d);
        }
        for (int i = 0; i < 5; i++)
        {
            // Rows step down by 200: index 0 gets y 1400 and index 4 gets y 600.
            float y = 1400 - i * 200;
            GameObject name = UI("UserNameText" + (i + 1), ranking, 150, y, 450, 150);
            Text(name);
            // RankingText's m_id and Score's m_hiScoreId get the same zero-based row index.
            Add<RankingText>(name, ("m_id", i));
            GameObject score = Canvas("ScoreCanvas" + (i + 1), ranking);
            Image[] images = new Image[6];
            for (int d = 0; d < 6; d++)
            {
                // Six digit images per row, placed 50 apart from 620, so the last one starts at
                // 870 (620 + 5 × 50).
                images[d] = Image(UI("TimeImage" + (d + 1), score.transform, 620 + d * 50, y, 50, 150), raycast: false);
            }
            Add<Score>(score, ("m_numberSprite", digits), ("m_image", images), ("m_hiScoreId", i));
        }
        GameObject next = Button("RankingRightButton", ranking, 850, 350, 120, 120);
        ButtonScript<RankingRightBtn>(next, next, "m_image", "m_btnSprite", "m_btnPushSprite");
    }

    static void DebugScene()
    {
        // DebugScene builds only this object and does not call Managers.
        Add<Debugscene>(Obj("Debugscene"));
    }
}
