/*
 * Runs the result screen and animates four Counters in sequence: clear time, emblem bonus, final
 * score and best score. Start computes their targets from GameMgr, saves the best score, marks the
 * stage cleared and unlocks the next one. After fade-in, Update applies the pause flag and starts
 * the clear-time count when the interval timer first elapses. It chains the other counters through
 * their End flags. Once the best-score counter finishes, it enables the ranking button, fades the
 * tap-to-next prompt in and out and shows the dialog button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultScene : MonoBehaviour
{
    /// <summary>
    /// The close button clears this static flag, and Update turns it into Time.timeScale.
    /// </summary>
    public static bool timeScaleFlg;

    private Counter[] m_score;

    private float m_count;

    [SerializeField]
    private float m_interval;

    private CanvasGroup m_tapToNext;

    [SerializeField]
    private Image m_tapToNextImg;

    [SerializeField]
    private float m_flashSpeed;

    private float m_flashCnt;

    private bool m_flashFlg;

    private RankingBtn m_rankingBtn;

    // Start is called before the first frame update
    void Start()
    {
        timeScaleFlg = false;
        m_rankingBtn = GameObject.Find("BaseCanvas").transform.Find("Canvas").GetComponent<RankingBtn>();
        m_rankingBtn.Invalid = true;

        BaseCanvas.SetActive("RankingCanvas", false);

        m_score = new Counter[4];
        for(int i = 0; i < 4; i++) {
            m_score[i] = new Counter();
            m_score[i].CountUp = false;
        }
        
        // 秒数の計算
        // クリアタイム
        m_score[0] = GameObject.Find("Canvas/Score/ClearTimeCanvas").GetComponent<Counter>();
        // エンブレム取得のmaxCountの計算
        m_score[1] = GameObject.Find("Canvas/Score/EmblemBornasCanvas").GetComponent<Counter>();
        // 最終スコア
        m_score[2] = GameObject.Find("Canvas/Score/FinalScoreCanvas").GetComponent<Counter>();
        // マイベスト
        m_score[3] = GameObject.Find("Canvas/Score/MyRecordCanvas").GetComponent<Counter>();

        // For example, a time of 100 with 2 emblems gives a bonus of 100 × 0.30 = 30 and a final
        // score of 100 × 0.70 = 70. With 7 or more emblems the factor drops below zero.
        m_score[0].MaxCount = GameMgr.GetInstance.Time;
        // ここは例によって0.15掛けてます
        m_score[1].MaxCount = GameMgr.GetInstance.Time * (GameMgr.GetInstance.EmblemNum * 0.15f);
        // クリアタイムマイナスエンブレムで最終スコア
        m_score[2].MaxCount = GameMgr.GetInstance.Time * (1.0f - GameMgr.GetInstance.EmblemNum * 0.15f);

        // The best score is updated with this run's final score before it is read back. The
        // counter therefore shows the best score including this run.
        UserData.GetInstance.UpdateBestScore(StageMgr.GetInstance.NowFileName, m_score[2].MaxCount);
        float bestScore = UserData.GetInstance.BestScore(StageMgr.GetInstance.NowFileName);

        m_score[3].MaxCount = bestScore;

        m_count = 0f;

        m_tapToNext = GameObject.Find("Canvas/TapToNext").GetComponent<CanvasGroup>();
        m_tapToNext.alpha = 0.0f;
        m_tapToNextImg.enabled = false;
        m_flashCnt = 0.0f;
        m_flashFlg = false;

        // The final score is also handed to SaveBestScore, which stores it under the current stage
        // file name.
        UserData.GetInstance.SaveBestScore(StageMgr.GetInstance.NowFileName, m_score[2].MaxCount);

        ResultCanvas.SetActive("DialogButton", false);

        if (UserData.GetInstance.GetOptionData("BGM") == 0) {
            SoundMgr.GetInstance.Mute("BGM");
        } else {
            SoundMgr.GetInstance.UnMute("BGM");
        }
        if (UserData.GetInstance.GetOptionData("SE") == 0) {
            SoundMgr.GetInstance.Mute("SE");
        } else {
            SoundMgr.GetInstance.UnMute("SE");
        }

        SoundMgr.GetInstance.LoadSE("Common_SE_System");
        SoundMgr.GetInstance.LoadSE("Common_SE_Back");
        SoundMgr.GetInstance.LoadSE("Result_SE_Count");
        SoundMgr.GetInstance.LoadSE("Result_SE_Count_Fin");
        SoundMgr.GetInstance.LoadSE("Common_SE_Error");
        SoundMgr.GetInstance.LoadBGM("Result_BGM");
        SoundMgr.GetInstance.PlayBGM("Result_BGM", true);
        StageMgr.GetInstance.SetState(StageMgr.GetInstance.NowIndex, StageMgr.STATE.CLEAR);
        // Stage indices 0 to 4 exist, so the last stage unlocks nothing. Only a locked next stage
        // is changed, which keeps a cleared stage from reverting to unlocked.
        if (StageMgr.GetInstance.NowIndex + 1 < 5 && StageMgr.GetInstance.GetState(StageMgr.GetInstance.NowIndex + 1) == StageMgr.STATE.LOCK) {
            StageMgr.GetInstance.SetState(StageMgr.GetInstance.NowIndex + 1, StageMgr.STATE.UNLOCK);
        }
        TutorialMgr.GetInstance.Tutorial = false;

        // 広告
        Advertisement.GetInstance.LoadSceneCnt();
        Fade.Opening();
    }

    // Update is called once per frame
    void Update()
    {
        if (Fade.CompletedFadeIn() == false) {
            return;
        }

        if (timeScaleFlg == true) {
            Time.timeScale = 0;
        }
        else if(timeScaleFlg == false) {
            Time.timeScale = 1;
        }

        m_count += Time.deltaTime;

        // カウント速度調整タイム
        // このフレーム足して、カウント速度を調整しています
        if (m_count >= m_interval) {
            m_count = 0;

            if (m_score[0].CountUp == false) {
                m_score[0].CountUp = true;
            }
            ResultPlayer.ClearMotion();
        }

        // Each counter starts when the previous one ends. The final score and the best score start
        // together once the bonus has finished.
        if (m_score[0].End == true) {
            m_score[1].CountUp = true;
        }

        if (m_score[1].End == true) {
            m_score[2].CountUp = true;
            m_score[3].CountUp = true;
        }

        if (m_score[3].End == true) {
            m_rankingBtn.Invalid = false;
            m_tapToNextImg.enabled = true;
            if (m_flashFlg == false) {
                // The alpha moves back and forth between 0 and 1 at m_flashSpeed per second. For
                // example, a speed of 2 takes 0.5 s each way.
                m_flashCnt += m_flashSpeed * Time.deltaTime;
                if (m_flashCnt >= 1.0f) {
                    m_flashCnt = 1.0f;
                    m_flashFlg = true;
                }
            } else {
                m_flashCnt -= m_flashSpeed * Time.deltaTime;
                if (m_flashCnt <= 0.0f) {
                    m_flashCnt = 0.0f;
                    m_flashFlg = false;
                }
            }

            m_tapToNext.alpha = m_flashCnt;
        }

        // The dialog button appears in the same frame the prompt image is enabled, and it is
        // re-activated on every later frame.
        if (m_tapToNextImg.enabled) {
            ResultCanvas.SetActive("DialogButton", true);
        }
    }
}
