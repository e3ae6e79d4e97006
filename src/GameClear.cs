/*
 * Runs the clear screen as a GameState once the shared state flag has the CLEAR bit set. Each
 * frame it hides the play UI and grows and fades in the clear image over m_time frames, then shows
 * a tap prompt that pulses in and out. Start must run first to fetch the two CanvasGroups by scene
 * path and hide everything. A press followed by a release freezes the goal's twist animations and
 * particles and loads ResultScene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲームクリア
/// </summary>
public class GameClear : GameState
{
    [SerializeField]
    private Image m_image;          //ゲームクリア画像
    [SerializeField]
    private Image m_tapToNext;      //次の場面への移動を促す画像
    [SerializeField]
    private Image m_backGround;     //背景
    /// <summary>
    /// Counted in frames, not seconds: the ramp adds 1/m_time per Update, so a value of 60 gives
    /// one second only at 60 fps.
    /// </summary>
    [SerializeField]
    private int m_time;             //表示時間
    [SerializeField]
    private int m_intervalOfSwitch; //表示切替間隔

    private float m_count;          //表示段階変更カウント
    private float m_switchCnt;      //表示切り替えカウント
    private CanvasGroup m_canvasGroup;
    private CanvasGroup m_switchCanvasGroup;
    private bool m_switchFlg;       //表示切り替えフラグ
    private bool m_touchFlg;        //一度でもタッチされたかどうか
    private bool m_touchDown;       //タッチダウンしたかどうか

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Start()
    {
        base.Start();
        GameObject obj = GameObject.Find("BaseCanvas/Canvas/GameClear/ClearImage");
        m_canvasGroup = obj.GetComponent<CanvasGroup>();
        m_canvasGroup.alpha = 0.0f;
        m_image.transform.localScale = Vector3.zero;
        m_image.enabled = false;

        obj = GameObject.Find("BaseCanvas/Canvas/GameClear/TapToNext");
        m_switchCanvasGroup = obj.GetComponent<CanvasGroup>();
        m_switchCanvasGroup.alpha = 0.0f;
        m_tapToNext.enabled = false;
        m_backGround.enabled = false;

        m_count = 0.0f;
        m_touchFlg = false;
        m_touchDown = false;
    }

    /// <summary>
    /// フレーム毎更新
    /// </summary>
    void Update()
    {
        //シーン移動終わってなければ処理しない
        if (!Fade.CompletedFadeIn()) { return; }

        // This is a masked test, so a state of 3 (CLEAR and GAMEOVER both ORed in through
        // GameState.State) still enters this branch.
        if ((m_state & STATE.CLEAR) == STATE.CLEAR)
        {
            // These calls run every frame while cleared, not once.
            MyCanvas.UIOff();
            GameScene.timeScaleFlg = true;
            m_backGround.enabled = true;
            m_image.enabled = true;
            // With m_time 30, m_count reaches 1 on the 30th frame. The clamp then keeps alpha and
            // scale at exactly 1 and turns on the prompt, which starts the pulse and the tap check
            // below.
            m_count += 1f / m_time;
            if(m_count >= 1)
            {
                m_count = 1;
                m_tapToNext.enabled = true;
            }
            m_canvasGroup.alpha = m_count;
            m_image.transform.localScale = new Vector3(m_count, m_count, m_count);
            //次の場面へ移動を促す画像切替
            if (m_tapToNext.enabled && !m_switchFlg)
            {
                // m_switchCnt and m_switchFlg start at their field defaults of 0 and false. The
                // prompt therefore first fades in over m_intervalOfSwitch frames, then fades back
                // out, and repeats.
                m_switchCnt += 1f / m_intervalOfSwitch;
                if(m_switchCnt >= 1)
                {
                    m_switchCnt = 1;
                    m_switchFlg = true;
                }
                m_switchCanvasGroup.alpha = m_switchCnt;
            }
            else if(m_tapToNext.enabled && m_switchFlg)
            {
                m_switchCnt -= 1f / m_intervalOfSwitch;
                if(m_switchCnt <= 0)
                {
                    m_switchCnt = 0;
                    m_switchFlg = false;
                }
                m_switchCanvasGroup.alpha = m_switchCnt;
            }

            //画面の移動
            if (m_tapToNext.enabled)
            {
                for (int i = 0; i < TouchMgr.TOUCH_MAX; ++i)
                {
                    if (TouchMgr.Get(i) == null) { continue; }

                    // m_touchDown is raised only on the first frame a touch is seen after a reset,
                    // and any other action clears both flags. A release therefore counts only when
                    // it follows a press seen while the prompt was shown.
                    if (TouchMgr.GetAction(i) == TOUCH_ACTION.DOWN ||
                        TouchMgr.GetAction(i) == TOUCH_ACTION.STATIONARY ||
                        TouchMgr.GetAction(i) == TOUCH_ACTION.MOVE)
                    {
                        if (!m_touchFlg)
                        {
                            m_touchDown = true;
                        }
                        m_touchFlg = true;
                    }
                    else if (TouchMgr.GetAction(i) == TOUCH_ACTION.UP)
                    {
                        if (m_touchDown)
                        {
                            // All four animators are frozen and the goal particle is paused so the
                            // scene holds still while it fades to the result scene.
                            Animator anim = Goal.GetInstance.transform.Find("twist").GetComponent<Animator>();
                            anim.speed = 0.0f;
                            anim = Goal.GetInstance.transform.Find("twist").transform.Find("twist (1)").GetComponent<Animator>();
                            anim.speed = 0.0f;
                            anim = Goal.GetInstance.transform.Find("twist (1)").GetComponent<Animator>();
                            anim.speed = 0.0f;
                            anim = Goal.GetInstance.transform.Find("twist (1)").transform.Find("twist (1)").GetComponent<Animator>();
                            anim.speed = 0.0f;
                            GameObject par = Goal.GetInstance.GetParticle();
                            par.GetComponent<ParticleSystem>().Pause();
                            Fade.LoadScene("ResultScene");
                        }
                    }
                    else
                    {
                        m_touchDown = false;
                        m_touchFlg = false;
                    }
                }
            }
        }
    }
}
