/*
 * Shows a full-screen interstitial ad through the ad plugin every few game-scene loads, and
 * otherwise reloads the current scene directly, as the last step of a fade-out. Fade.LoadScene
 * raises the counter through CountUpLoadSceneCnt for game scenes, and Fade.Update calls Show on
 * every frame while the fade is closed. Show either starts the ad or loads SceneMgr's current
 * scene, and m_loadSceneFlg keeps that from happening twice. The plugin callbacks reset the state
 * and reload the scene when the ad closes, and a 15 second timer reloads it if the ad never
 * reports being shown. All state lives on one instance that is found by name and kept across scene
 * loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Advertisement : MonoBehaviour {

    //静的メンバ変数の宣言
    static Advertisement m_instance = null;

    //次のシーンへ引き継ぎ用変数
    private bool m_dontDestroy = false;

    //インスタンス
    public static Advertisement GetInstance {
        // Finds the GameObject named "Advertisement" on first use, clears every counter and flag,
        // and keeps it across scene loads; later calls return the cached instance. If no object
        // has that name, Find returns null and the GetComponent call throws.
        get {
            if (m_instance == null) {
                m_instance = GameObject.Find("Advertisement").GetComponent<Advertisement>();
                m_instance.m_dontDestroy = false;
                m_instance.m_loadSceneCnt = 0;
                m_instance.m_loadSceneFlg = false;
                m_instance.m_timeOutFlg = false;
                m_instance.m_timeOut = 0;
                m_instance.m_advInitFlg = false;
                // m_dontDestroy was set false just above, so this branch runs on first lookup; the
                // flag then stops Start from calling DontDestroyOnLoad a second time.
                if (m_instance.m_dontDestroy == false) {
                    m_instance.m_dontDestroy = true;
                    DontDestroyOnLoad(m_instance.gameObject);
                }
            }
            return m_instance;
        }
    }

    //i-mobile広告
    private const string PARTNER_ID = "YOUR_PARTNER_ID";  //広告取得のパートナーID
    private const string MEDIA_ID = "YOUR_MEDIA_ID";   //広告取得のメディアID
    private const string SPOT_ID = "YOUR_SPOT_ID";   //広告取得のスポットID

    //ロードシーン用
    private int m_loadSceneCnt = 0;     //ロードシーンカウント
    private bool m_loadSceneFlg = false;
    //タイムアウト用
    private bool m_timeOutFlg = false;  //タイムアウトフラグ
    private float m_timeOut = 0;        //タイムアウトタイマー
    /// <summary>
    /// Seconds an armed ad may take to report it is on screen before TimeOut reloads the scene
    /// without it.
    /// </summary>
    private const float TIME_LIMIT = 15; //タイムアウト用定数

    private bool m_advInitFlg = false;

    // Use this for initialization
    void Start() {
        // Repeats the getter's initialisation when the instance has not been looked up yet, so the
        // state is the same whichever runs first.
        if (m_instance == null) {
            m_instance = GameObject.Find("Advertisement").GetComponent<Advertisement>();
            m_instance.m_dontDestroy = false;
            m_instance.m_loadSceneCnt = 0;
            m_instance.m_loadSceneFlg = false;
            m_instance.m_timeOutFlg = false;
            m_instance.m_timeOut = 0;
            m_instance.m_advInitFlg = false;
        }
        //DontDestroyを出来るのは1つだけ
        if (m_instance.m_dontDestroy == false) {
            m_instance.m_dontDestroy = true;
            DontDestroyOnLoad(m_instance.gameObject);
        }
        // Registers the spot, gives the plugin this object's name so its callbacks below can be
        // addressed to it, and starts loading the ad.
        IMobileSdkAdsUnityPlugin.registerFullScreen(PARTNER_ID, MEDIA_ID, SPOT_ID);
        IMobileSdkAdsUnityPlugin.addObserver(m_instance.gameObject.name);
        IMobileSdkAdsUnityPlugin.start(SPOT_ID);
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Runs every frame while the fade is closed. With the counter at 3 or more it mutes the BGM,
    /// shows the ad and arms the timeout. With the counter at, say, 1 it loads the current scene at
    /// once. Either action sets m_loadSceneFlg, so later frames do nothing until a callback or
    /// LoadSceneCnt clears it.
    /// </summary>
    public void Show() {
        //4回に1回広告が出る(ロードシーンを直で読み込むと落ちるため3回に1回とした)
        if (m_instance.m_loadSceneCnt >= 3) {
            if (m_instance.m_loadSceneFlg == false) {
                SoundMgr.GetInstance.Mute("BGM");
                IMobileSdkAdsUnityPlugin.show(SPOT_ID);
                m_instance.m_loadSceneFlg = true;
                m_instance.m_timeOutFlg = true;
            }
        } else if(m_instance.m_loadSceneCnt < 3 && m_instance.m_loadSceneFlg == false) {
            m_instance.m_loadSceneFlg = true;
            m_instance.m_timeOutFlg = false;
            m_instance.m_timeOut = 0;
            SceneManager.LoadScene(SceneMgr.GetInstance.NowSceneName);
        }

        // タイムアウト処理
        TimeOut();
    }

    // インタースティシャルが読み込まれた時のデリゲート
    private void imobileSdkAdsSpotDidReady(string value) {
        m_instance.m_advInitFlg = true;
    }

    // インタースティシャルが表示された時のデリゲート
    private void imobileSdkAdsSpotDidShow(string value) {
        // Once the ad is on screen the timeout is disarmed, so the ad is not cut off after 15
        // seconds.
        m_instance.m_timeOutFlg = false;
        m_instance.m_timeOut = 0;
    }

    // インタースティシャルが閉じた時のデリゲート
    private void imobileSdkAdsSpotDidClose(string value) {
        // Closing resets the counter, so another three game-scene loads are needed before the next
        // ad, then loads the scene the fade was heading to.
        m_instance.m_loadSceneCnt = 0;
        m_instance.m_loadSceneFlg = false;
        m_instance.m_timeOutFlg = false;
        m_instance.m_timeOut = 0;
        m_instance.m_advInitFlg = false;
        SceneManager.LoadScene(SceneMgr.GetInstance.NowSceneName);
    }

    // インタースティシャルの表示に失敗した時のデリゲート
    private void imobileSdkAdsSpotDidFail(string spotIdAndFailReason) {
        // No scene is loaded here, but with the flag false and the counter 0, the next Show call
        // loads the scene directly.
        m_instance.m_loadSceneCnt = 0;
        m_instance.m_loadSceneFlg = false;
        m_instance.m_advInitFlg = false;
    }

    /// <summary>
    /// Clears the per-load flags and hides the loading message. The counter is zeroed only if it
    /// reached 3, so lower counts carry over to the next load.
    /// </summary>
    public void LoadSceneCnt() {
        if(m_instance.m_loadSceneCnt >= 3) {
            m_instance.m_loadSceneCnt = 0;
        }
        m_instance.m_loadSceneFlg = false;
        m_instance.m_timeOutFlg = false;
        m_instance.m_timeOut = 0;
        m_instance.m_advInitFlg = false;
        LoadingMes.Enable = false;
    }

    public void CountUpLoadSceneCnt() {
        m_instance.m_loadSceneCnt += 1;
    }

    /// <summary>
    /// Adds frame time only while armed. Once 15 seconds have passed, it zeroes the counter and, if
    /// a load is still pending, loads the current scene. The timer only advances while Show keeps
    /// calling this.
    /// </summary>
    private void TimeOut() {
        if(m_instance.m_timeOutFlg == false) {
            return;
        }
        m_instance.m_timeOut += Time.deltaTime;
        if(m_instance.m_timeOut < TIME_LIMIT) {
            return;
        }
        m_instance.m_loadSceneCnt = 0;
        if(m_instance.m_loadSceneFlg == true) {
            m_instance.m_loadSceneFlg = false;
            SceneManager.LoadScene(SceneMgr.GetInstance.NowSceneName);
        }
    }
}
