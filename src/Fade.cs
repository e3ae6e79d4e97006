/*
 * Creates a full-screen fade panel before the first scene loads, and moves it between OPENED,
 * OPENING, CLOSING and CLOSED by stepping its alpha each frame. LoadScene records the old and new
 * names in SceneMgr, starts closing and counts game scenes for ads. Once CLOSED, Update frees the
 * stage BGM when leaving a game scene, shows the loading message after 2 seconds and calls
 * Advertisement.Show each frame, which performs the actual load. The panel starts opaque and
 * CLOSED, so a scene must call Opening to reveal itself; the predicates let other code wait on the
 * fade.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Fade : MonoBehaviour {

    //メンバ変数
    static Fade m_instance;
    private Image m_image;
    private STATE m_state;
    private float m_alpha;
    private string m_sceneName;

    private float m_loadingImageCnt = 0;

    //状態遷移
    public enum STATE { OPENED, OPENING, CLOSING, CLOSED, }

    //初期化関数
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Init() {

        // Canvas を生成
        GameObject canvasObject = new GameObject("FadeCanvas");
        // Static setup needs no scene object; the canvas, scaler, raycaster and this component are
        // all added in code.
        Canvas canvas = canvasObject.AddComponent<Canvas>();
        canvasObject.AddComponent<CanvasScaler>();
        canvasObject.AddComponent<GraphicRaycaster>();

        // モードはスクリーン空間オーバーレイ
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;

        // この Fade クラスをアタッチ
        canvasObject.AddComponent<Fade>();

        // 表示は最前面
        canvas.sortingOrder = 10000;

        // canvasScaler 設定
        CanvasScaler canvasScaler = canvas.GetComponent<CanvasScaler>();
        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        // Scales from a 1080x1920 portrait layout and expands so the whole reference area stays
        // visible.
        canvasScaler.referenceResolution = new Vector2(1080, 1920);
        canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

        // Instance にインスタンスを保持
        m_instance = canvas.GetComponent<Fade>();

        // パネルを作る
        GameObject panelObject = new GameObject("FadeImage");
        panelObject.AddComponent<Image>();
        Image panelImage = panelObject.GetComponent<Image>();
        panelImage.sprite = Resources.Load<Sprite>("Common/fade");

        // パネルをフェードのキャンバスの子供に設定
        panelObject.transform.SetParent(m_instance.transform);

        // ワールド上の位置に合わせる
        RectTransform rt = panelImage.GetComponent<RectTransform>();
        rt.position = new Vector3(540f, 960f, 0f);

        // サイズを基準解像度に合わせ、キャンバス全体に広げる
        rt.sizeDelta = new Vector2(1080f, 1920f);
        // Anchors 0 to 1 with zero offsets stretch the panel over the whole canvas at any
        // resolution, replacing the position and size set above.
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
        rt.pivot = new Vector2(0.5f, 0.5f);

        // 回転を戻す
        rt.rotation = Quaternion.Euler(0f, 0f, 0f);

        // スケールを 1 （等倍）にする
        rt.localScale = Vector3.one;

        // Fade.Image にアクセスしやすいようにパネルの参照を保持しておく
        m_instance.m_image = panelImage;

        // パネルの色を設定
        // Initial color of the panel (should be fully opaque)
        m_instance.m_alpha = 1;

        // 状態を完了状態にしておく
        m_instance.m_state = STATE.CLOSED;

        // 破棄しない
        DontDestroyOnLoad(m_instance);

        Debug.Log("[Fade] Init()");
    }

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update () {
        // message state
        switch (m_instance.m_state)
        {
            // Completed opening
            case STATE.OPENED:
                // An open panel lets touches and clicks reach the UI beneath.
                m_image.raycastTarget = false;
                break;

            // Currently opening
            case STATE.OPENING:
                // Reduce alpha
                m_alpha -= Time.deltaTime * 1f;

                // Alpha falls by 1 per second, so a fade from opaque takes about one second,
                // around 60 frames at 60 fps.
                if (m_alpha <= 0f)
                {
                    // fixed opacity
                    m_alpha = 0f;

                    // State change completed
                    m_state = STATE.OPENED;
                }
                break;

            // Current closing
            case STATE.CLOSING:
                // Increase alpha
                m_alpha += Time.deltaTime * 1f;

                // Closing mirrors opening: alpha rises 1 per second and is clamped at 1.
                if (m_alpha >= 1f)
                {
                    // fixed opacity
                    m_alpha = 1f;

                    // State change completed
                    m_state = STATE.CLOSED;
                }
                break;

            // Completed Closing
            case STATE.CLOSED:
                // A closed panel blocks input. This case runs every frame while closed, so the BGM
                // removals repeat until the state changes.
                m_image.raycastTarget = true;
                //各BGMデータの削除はここで
                if (SceneMgr.GetInstance.OldSceneName.Contains("GameScene"))
                {
                    SoundMgr.GetInstance.RemoveBGM("Main_BGM_Stage1");
                    SoundMgr.GetInstance.RemoveBGM("Main_BGM_Stage2");
                    SoundMgr.GetInstance.RemoveBGM("Main_BGM_Stage3");
                    SoundMgr.GetInstance.RemoveBGM("Main_BGM_Stage4");
                    SoundMgr.GetInstance.RemoveBGM("Main_BGM_Stage5");
                }

                //2秒経過したらローディング
                m_loadingImageCnt += Time.deltaTime;
                // The timer is reset only by LoadScene; after 2 seconds closed, the loading
                // message appears. Advertisement.Show is then called each frame and decides when
                // the scene loads.
                if (m_loadingImageCnt >= 2.0f) {
                    LoadingMes.Enable = true;
                }

                //広告処理
                Advertisement.GetInstance.Show();
                break;

        }

        // Reflects color to panel confirm here
        Color color = m_image.color;
        // Alpha is written to the panel every frame, whatever the state.
        color.a = m_alpha;
        m_image.color = color;
    }

    // Scene switching
    public static void LoadScene(string in_sceneName) {

        // Input is blocked at once, before the panel has darkened.
        m_instance.m_image.raycastTarget = true;
        // Attach a name to switch
        m_instance.m_sceneName = in_sceneName;

        // Change the state to close the image
        m_instance.m_state = STATE.CLOSING;
        m_instance.m_loadingImageCnt = 0;

        // The fade is driven by Time.deltaTime, which is zero at time scale 0, so the scale is
        // restored or a paused game would never finish closing.
        Time.timeScale = 1;

        // The old name lets the CLOSED state free game BGM, and Advertisement reloads the new
        // name.
        SceneMgr.GetInstance.OldSceneName = SceneMgr.GetInstance.NowSceneName;
        SceneMgr.GetInstance.NowSceneName = in_sceneName;

        TutorialMgr.GetInstance.TutoCnt = 1;

        //シーンチェンジ(ゲームシーンになったら)
        //4回中1回広告を出す
        if (in_sceneName.Contains("GameScene")) {
            // Only scene names containing "GameScene" count toward the next ad.
            Advertisement.GetInstance.CountUpLoadSceneCnt();
        }
    }

    //フェードインスタート
    public static void Opening() {
        // Fades in from the current alpha; CameraMgr ignores touches until this reaches OPENED.
        m_instance.m_state = STATE.OPENING;
    }

    //フェードイン完了かどうか
    public static bool CompletedFadeIn() {
        // Exact state match, so it is false while still opening or after a new close has begun.
        if (m_instance.m_state != Fade.STATE.OPENED) {
            return false;
        }
        return true;
    }

    //フェードイン中かどうか
    public static bool DuringFadeIn() {
        if (m_instance.m_state != Fade.STATE.OPENING) {
            return false;
        }
        return true;
    }

    //フェードアウト中かどうか
    public static bool DuringFadeOut() {
        if (m_instance.m_state != Fade.STATE.CLOSING) {
            return false;
        }
        return true;
    }

    //フェードアウト完了かどうか
    public static bool CompletedFadeOut() {
        if (m_instance.m_state != Fade.STATE.CLOSED) {
            return false;
        }
        return true;
    }
}
