/*
 * Counts elapsed time in a static field and draws it as six digit images, two for minutes, two for
 * seconds and two for hundredths, using ten number sprites. Time advances only after fade-in
 * completes and CountFlg is true. Start shows zeros, resets the time and stops counting. In
 * tutorial mode each frame also sets the alpha of the digits, the two dot images and the frame
 * depending on the tutorial step.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

    // プライベート変数
    private static float m_time;    // 経過時間
    // 数字用のスプライト
    private Sprite[] m_numberSprite;
    private Image[] m_image;
    // カウント開始フラグ
    static private bool m_countFlg;



    ///////////////////////
    // 2020.9.5 Add //
    ///////////////////////
    // Timerの枠画像
    private Image m_frameImage;
    // カンマ画像
    private Image[] m_dotImage;



    // 経過時間を取得するためのプロパティ
    static public float GetTime {
        // Static, so the last elapsed time stays readable through GetTime after this Timer is
        // gone.
        get { return m_time; }
    }

    // カウントフラグ用のプロパティ
    static public bool CountFlg {
        get { return m_countFlg; }
        set { m_countFlg = value; }
    }

    // 初期化
    private void Start() {
        // 配列の確保
        m_numberSprite = new Sprite[10];
        // Slots 0 to 5 hold minute tens, minute ones, second tens, second ones, tenths and
        // hundredths.
        m_image = new Image[6];

        // 画像を取得する
        m_numberSprite[0] = Resources.Load("Canvas/Timer/Timer_0", typeof(Sprite)) as Sprite;
        m_numberSprite[1] = Resources.Load("Canvas/Timer/Timer_1", typeof(Sprite)) as Sprite;
        m_numberSprite[2] = Resources.Load("Canvas/Timer/Timer_2", typeof(Sprite)) as Sprite;
        m_numberSprite[3] = Resources.Load("Canvas/Timer/Timer_3", typeof(Sprite)) as Sprite;
        m_numberSprite[4] = Resources.Load("Canvas/Timer/Timer_4", typeof(Sprite)) as Sprite;
        m_numberSprite[5] = Resources.Load("Canvas/Timer/Timer_5", typeof(Sprite)) as Sprite;
        m_numberSprite[6] = Resources.Load("Canvas/Timer/Timer_6", typeof(Sprite)) as Sprite;
        m_numberSprite[7] = Resources.Load("Canvas/Timer/Timer_7", typeof(Sprite)) as Sprite;
        m_numberSprite[8] = Resources.Load("Canvas/Timer/Timer_8", typeof(Sprite)) as Sprite;
        m_numberSprite[9] = Resources.Load("Canvas/Timer/Timer_9", typeof(Sprite)) as Sprite;

        // 名前を取得してから、Image型で切り取る。
        m_image[0] = transform.Find("TimeImage1").GetComponent<Image>();
        m_image[1] = transform.Find("TimeImage2").GetComponent<Image>();
        m_image[2] = transform.Find("TimeImage3").GetComponent<Image>();
        m_image[3] = transform.Find("TimeImage4").GetComponent<Image>();
        m_image[4] = transform.Find("TimeImage5").GetComponent<Image>();
        m_image[5] = transform.Find("TimeImage6").GetComponent<Image>();

        // Every digit shows sprite 0 until the first counting frame, which gives 00:00.00.
        for(int i = 0; i < 6; ++i) {
            m_image[i].sprite = m_numberSprite[0];
        }
        

        // Reset on each Timer's Start, so every scene with a Timer starts counting from zero with
        // counting off.
        m_time = 0.0f;
        m_countFlg = false;

        ///////////////////////
        // 2020.9.5 Add //
        ///////////////////////
        // Timerの枠を取得
        m_frameImage = transform.Find("TimerBoardImage").GetComponent<Image>();
        // カンマ画像を取得
        m_dotImage = new Image[2];
        m_dotImage[0] = transform.Find("CommaImage1").GetComponent<Image>();
        m_dotImage[1] = transform.Find("CommaImage2").GetComponent<Image>();
    }

    // 毎フレーム実行
    void Update() {
        // While fade-in is still running, neither the count nor the tutorial alpha is updated.
        if (!Fade.CompletedFadeIn()) {
            return;
        }
        // カウント開始でなければ処理終了
        if (!m_countFlg) { return; }

        // タイマー処理
        m_time += Time.deltaTime;

        // Minutes：分を取得
        int minutes = (int)m_time / 60;
        // Seconds ：秒を取得
        int seconds = (int)m_time % 60;
        // Milli Seconds：ミリ秒を取得
        int milli_Seconds = (int)((m_time * 1000) % 1000);

        // スプライトの変換
        m_image[0].sprite = m_numberSprite[minutes / 10];
        // Tracing 83.456 s: minutes is 1, which gives digits 0 and 1, and seconds is 23, which
        // gives digits 2 and 3.
        m_image[1].sprite = m_numberSprite[minutes % 10];
        m_image[2].sprite = m_numberSprite[seconds / 10];
        m_image[3].sprite = m_numberSprite[seconds % 10];
        // ミリ秒も同じ
        // For example 83.456 s gives 1000-ms part 456, so this digit is 4.
        m_image[4].sprite = m_numberSprite[milli_Seconds / 100];
        // Continuing that trace, 456 % 100 is 56 and 56 / 10 is 5, so the last digit shows
        // hundredths and the single milliseconds digit is dropped.
        milli_Seconds %= 100;
        milli_Seconds /= 10;
        m_image[5].sprite = m_numberSprite[milli_Seconds];

        ///////////////////////
        // 2020.9.5 Add //
        ///////////////////////
        // テュオリアル中ならば、タイマーが透明になる。
        if (TutorialMgr.GetInstance.Tutorial) {
            TutorialMgr.STATE state = TutorialMgr.GetInstance.TutoState;

            // The steps listed here are the ones that dim the timer.
            bool dimmedStep =TutorialMgr.STATE.INVALID == state ||
                                TutorialMgr.STATE.MARKER_START == state ||
                                TutorialMgr.STATE.MARKER == state ||
                                TutorialMgr.STATE.MOVE == state ||
                                TutorialMgr.STATE.ROTATE == state ||
	                            TutorialMgr.STATE.MAP_ROTATE == state ||
		                        TutorialMgr.STATE.P_ROTATE == state ||
                                TutorialMgr.STATE.MAP_LEFT_ROTATE == state ||
	                            TutorialMgr.STATE.P_BUTTON == state ||
	                            TutorialMgr.STATE.JUMP == state;

            // 初期値
            Color color = m_image[0].color;

            // もしステートが
            // INVALID、MARKER_START、MARKER、MOVE、ROTATE、MAP_ROTATE、P_ROTATE、MAP_LEFT_ROTATE、P_BUTTON、JUMP
            // だとしたら、画像を透明にしてく
            if (dimmedStep) {
                // Half alpha while a listed tutorial step is active.
                color.a = 0.5f;

                // The MARKER step is the one exception: the timer shows at full alpha while the
                // player is waiting or moving.
                if (TutorialMgr.STATE.MARKER == state) {
                    if (Player.ACTION_STATE.WAIT == Player.NowActionState() ||
                        Player.ACTION_STATE.MOVE == Player.NowActionState()) {
                        color.a = 1.0f;
                    }
                }
            }
            else {
                // Tutorial steps not in the list bring back full opacity. Outside the tutorial,
                // alpha is not touched here at all.
                color.a = 1.0f;
            }

            // 画像に色を戻す
            for (int i = 0; i < 6; ++i) {
                m_image[i].color = color;
            }

            for (int i = 0; i < 2; ++i) {
                m_dotImage[i].color = color;
            }

            // The frame image, the digits and the dots all get the same colour, so the timer fades
            // as a single unit.
            m_frameImage.color = color;
        }
    }
}
