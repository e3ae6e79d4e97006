// The scene builders that stand in for the scene files of GameScene and ResultScene: only the
// objects, paths, components and [SerializeField] values the scripts use. The placeholder prefabs
// for the Models/... paths are in Prefabs.cs, the tutorial objects in Tutorial.cs.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Builder;

static class GameScenes
{
    public static void Register()
    {
        Runtime.RegisterScene("GameScene", Game);
        Runtime.RegisterScene("ResultScene", Result);
        Prefabs.Register();
    }

    // The four rotate buttons (side as in the script's sprite names, script, position); their
    // scripts sit on the canvas, as the buttons are hidden between uses while a turn goes on.
    static readonly (string side, Type script, float x, float y)[] s_rotateButtons =
    {
        ("Left", typeof(RotateLeft), 300f, 400f), ("Front", typeof(RotateFront), 480f, 400f),
        ("Right", typeof(RotateRight), 660f, 400f), ("Back", typeof(RotateBack), 840f, 400f),
    };

    // The result counters, top to bottom.
    static readonly string[] s_counters = { "ClearTimeCanvas", "EmblemBornasCanvas", "FinalScoreCanvas", "MyRecordCanvas" };

    static void Game()
    {
        Scenes.Managers();
        Add<GameScene>(Obj("GameScene"));

        // The camera rig turns about the origin; the main camera looks at the stage from above.
        GameObject rig = Obj("Camera");
        Add<CameraMgr>(rig);
        GameObject camera = Obj("Main Camera", rig.transform);
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0f, 10f, -20.5f);
        camera.AddComponent<Camera>();

        // The stage, player, goal and marker come from their prefabs through the scripts; these
        // place the emblems, the sky and the stage's particles.
        foreach (Type t in new[] { typeof(EmblemMgr), typeof(SkySphere), typeof(StageParticle) })
        {
            Obj(t.Name).AddComponent(t);
        }

        // The tutorial goals are in the scene in every mode (the rotate buttons look them up in
        // Start); each hides itself until its tutorial step.
        for (int i = 1; i <= 4; i++)
        {
            Add<TutorialGoal>(Prefabs.Twists(Obj("TutoGoalPrefab" + i)), ("m_name", "tuto" + i));
        }

        GameObject baseCanvas = Canvas("BaseCanvas");
        Add<BaseCanvas>(baseCanvas);
        PauseButton pause = Hud(baseCanvas.transform);
        Set(pause, "m_backGroundImage", Pause(baseCanvas.transform));
        Messages(baseCanvas.transform);

        if (TutorialMgr.GetInstance.Tutorial)
        {
            Tutorial.Objects(baseCanvas.transform);
        }
    }

    // The in-game canvas (MyCanvas): pause, P and map buttons, the rotate buttons, timer, emblem
    // badges, and the clear and game-over displays. Hidden until the stage message closes
    // (MesCanvas.MessageHide enables it).
    static PauseButton Hud(Transform baseCanvas)
    {
        GameObject canvasObject = Canvas("Canvas", baseCanvas);
        Add<MyCanvas>(canvasObject);
        canvasObject.GetComponent<Canvas>().enabled = false;
        Transform canvas = canvasObject.transform;

        PauseButton pause = Btn<PauseButton>("PauseButton", canvas, 900, 1740, 150, 150, null, "m_image", "m_pauseSprite", "m_pausePushSprite");
        Btn<PButton>("PButton", canvas, 60, 180, 180, 180, null, "m_image", "m_pButtonSprite", "m_pPushButtonSprite")
            .gameObject.AddComponent<CanvasGroup>();
        MapRotateButton map = Btn<MapRotateButton>("MapRotateButton", canvas, 840, 180, 180, 180, null, null,
            "m_RotationSprite", "m_RotationPushSprite", "m_BackSprite", "m_BackPushSprite");
        map.gameObject.AddComponent<CanvasGroup>();
        foreach (var (side, script, x, y) in s_rotateButtons)
        {
            string name = "Rotate" + side + "Button";
            Btn(script, name, canvas, x, y, 150, 150, canvasObject, "m_image", $"m_rotate{side}Sprite", $"m_rotate{side}PushSprite");
            canvas.Find(name).gameObject.AddComponent<CanvasGroup>();
        }

        // タイマー: mm ss hh
        GameObject timer = Canvas("TimerCanvas", canvas);
        Image(UI("TimerBoardImage", timer.transform, 280, 1720, 520, 160), "TimerBoardImage", false);
        for (int d = 0; d < 6; d++)
        {
            Image(UI("TimeImage" + (d + 1), timer.transform, 320 + d * 70 + d / 2 * 20, 1750, 60, 100), "Timer_0", false);
        }
        Image(UI("CommaImage1", timer.transform, 455, 1750, 20, 100), "CommaImage", false);
        Image(UI("CommaImage2", timer.transform, 615, 1750, 20, 100), "CommaImage", false);
        timer.AddComponent<Timer>();

        // エンブレム
        GameObject emblems = Canvas("EmblemCanvas", canvas);
        for (int i = 1; i <= 4; i++)
        {
            GameObject badge = UI($"Emblem{i}UIImg", emblems.transform, 60 + (i - 1) * 110, 1580, 100, 100);
            Add<EmblemUI>(badge, ("m_image", Image(badge, "EmblemFrame", false)), ("m_emblemFrame", Sprite("EmblemFrame")), ("m_emblemSprite", Sprite($"Emblem{i}")));
        }

        // クリア
        GameObject clear = UI("GameClear", canvas);
        Image clearBG = Image(UI("ClearBGImage", clear.transform), "ClearBGImage", false);
        GameObject clearImage = UI("ClearImage", clear.transform, 140, 900, 800, 300);
        clearImage.AddComponent<CanvasGroup>();
        GameObject tapToNext = UI("TapToNext", clear.transform, 240, 500, 600, 120);
        tapToNext.AddComponent<CanvasGroup>();
        Add<GameClear>(clear, ("m_image", Image(clearImage, "ClearImage", false)), ("m_tapToNext", Image(tapToNext, "TapToNext", false)),
            ("m_backGround", clearBG), ("m_time", 60), ("m_intervalOfSwitch", 30));

        // ゲームオーバー
        GameObject over = UI("GameOver", canvas);
        Add<GameOver>(over, ("m_backGroundImage", Image(UI("GameOverBGImage", over.transform), "GameOverBGImage", false)),
            ("m_image", Image(UI("GameOverImage", over.transform, 140, 1000, 800, 300), "GameOverImage", false)),
            ("m_continueImame", Image(UI("ContinueImage", over.transform, 190, 780, 700, 150), "ContinueImage", false)));
        Btn<YesButton>("YesButton", canvas, 190, 500, 300, 150, null, null, "m_retryBtnSprite", "m_retryBtnPushSprite");
        Btn<NoButton>("NoButton", canvas, 590, 500, 300, 150, null, null, "m_noBtnSprite", "m_noBtnPushSprite");
        return pause;
    }

    // The pause dialog, shown by enabling its canvas: close, retry and home. Returns the dim
    // background the pause button shows.
    static Image Pause(Transform baseCanvas)
    {
        GameObject pause = Canvas("PauseCanvas", baseCanvas);
        pause.GetComponent<Canvas>().enabled = false;
        Add<PauseCanvas>(pause);
        Image background = Image(UI("PauseBGImage", pause.transform), "PauseBGImage");
        Add<PauseDialog>(pause, ("m_dialogImage", Image(UI("PauseDialogImage", pause.transform, 90, 560, 900, 800), "PauseDialogImage")));
        Btn<PauseClose>("PauseCloseButton", pause.transform, 860, 1240, 120, 120, null, "m_closeBtnImage", "m_closeBtnSprite", "m_closeBtnPushSprite");
        Btn<StageRetryButton>("RetryButton", pause.transform, 190, 800, 300, 150, null, null, "m_retryBtnSprite", "m_retryBtnPushSprite");
        Btn<ResultHome>("HomeButton", pause.transform, 590, 800, 300, 150, pause, "m_homeBtnImage", "m_homeBtnSprite", "m_homeBtnPushSprite");
        return background;
    }

    // The stage message (MesCanvas, MesButton): the box and text open by scaling up; a tap
    // anywhere shows the next line of CSV/Message_Dialog, and after the last one it closes.
    static void Messages(Transform baseCanvas)
    {
        GameObject messages = Canvas("MessageCanvas", baseCanvas);
        Add<MesCanvas>(messages);
        MesButton next = Add<MesButton>(messages);
        Image(UI("ConversationBoxImage", messages.transform, 40, 200, 1000, 500), "ConversationBoxImage", false)
            .transform.localScale = new Vector3(1f, 0f, 1f);
        Text(UI("Text", messages.transform, 80, 240, 920, 420)).transform.localScale = new Vector3(1f, 0f, 1f);
        Button("Button", messages.transform, 0, 0, 0, 0, next);
    }

    static void Result()
    {
        Scenes.Managers();
        GameObject canvas = Canvas("Canvas");
        Add<ResultCanvas>(canvas);

        // クリアタイム, エンブレムボーナス, 最終スコア, マイベスト: six digits each
        Transform score = UI("Score", canvas.transform).transform;
        for (int i = 0; i < s_counters.Length; i++)
        {
            GameObject counter = Canvas(s_counters[i], score);
            for (int d = 0; d < 6; d++)
            {
                Image(UI("TimeImage" + (d + 1), counter.transform, 560 + d * 70, 1400 - i * 220, 60, 100), "Timer_0", false);
            }
            Add<Counter>(counter, ("m_speed", 1f));
        }
        GameObject tapToNext = UI("TapToNext", canvas.transform, 240, 300, 600, 120);
        Image tapImage = Image(tapToNext, "TapToNext", false);
        tapToNext.AddComponent<CanvasGroup>();
        Btn<DialogBtn>("DialogButton", canvas.transform, 0, 0, 1080, 1600);
        Add<ResultScene>(Obj("ResultScene"), ("m_interval", 0.5f), ("m_tapToNextImg", tapImage), ("m_flashSpeed", 1f));

        GameObject player = Obj("ResultPlayer");
        player.AddComponent<ResultPlayer>();
        player.AddComponent<Animator>().runtimeAnimatorController = Prefabs.Controller(
            new (string, float, string, string)[] { ("Wait", 1f, null, null), ("Run", 0.5f, null, null), ("Clear", 1f, "", "IsClear") },
            ("Run", "Run", "Wait"));

        GameObject baseCanvas = Canvas("BaseCanvas");
        Add<BaseCanvas>(baseCanvas);
        Transform buttons = Canvas("Canvas", baseCanvas.transform).transform;
        ButtonScript<RankingBtn>(buttons.gameObject, Button("RankingButton", buttons, 60, 1700, 150, 150), "m_image", "m_btnSprite", "m_btnPushSprite");
        Scenes.RankingCanvas(baseCanvas.transform);

        // もう一度, ホーム, 次のステージ, 閉じる
        GameObject dialog = Canvas("DialogCanvas", baseCanvas.transform);
        dialog.GetComponent<Canvas>().enabled = false;
        Image(UI("DialogImage", dialog.transform, 90, 560, 900, 800), "DialogImage");
        Btn<ResultRetry>("RetryButton", dialog.transform, 140, 800, 250, 150, null, "m_retryBtnImage", "m_retryBtnSprite", "m_retryBtnPushSprite");
        Btn<ResultHome>("HomeButton", dialog.transform, 415, 800, 250, 150, dialog, "m_homeBtnImage", "m_homeBtnSprite", "m_homeBtnPushSprite");
        Btn<NextBtn>("NextButton", dialog.transform, 690, 800, 250, 150, dialog, "m_homeBtnImage", "m_homeBtnSprite", "m_homeBtnPushSprite");
        Btn<CloseBtn>("CloseButton", dialog.transform, 860, 1240, 120, 120, dialog, "m_closeBtnImage", "m_closeBtnSprite", "m_closeBtnPushSprite");
    }

    // A button and its script, on host (its EventTrigger calling it) or on the button itself: the
    // button's image in the field named image, a sprite for each sprite field, the first shown.
    static T Btn<T>(string name, Transform parent, float x, float y, float w, float h, GameObject host = null, string image = null, params string[] sprites) where T : MonoBehaviour
    {
        return (T)Btn(typeof(T), name, parent, x, y, w, h, host, image, sprites);
    }

    static MonoBehaviour Btn(Type script, string name, Transform parent, float x, float y, float w, float h, GameObject host, string image, params string[] sprites)
    {
        GameObject button = Button(name, parent, x, y, w, h);
        MonoBehaviour s = (MonoBehaviour)(host ?? button).AddComponent(script);
        if (image != null)
        {
            Set(s, image, button.GetComponent<Image>());
        }
        foreach (string field in sprites)
        {
            Set(s, field, Sprite(name + field));
        }
        if (sprites.Length > 0)
        {
            button.GetComponent<Image>().sprite = Sprite(name + sprites[0]);
        }
        if (host != null)
        {
            Triggers[button] = s;
        }
        return s;
    }
}
