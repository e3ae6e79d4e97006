/*
 * Animates a six-digit timer display that counts from zero up to a target value in minutes,
 * seconds and hundredths. Awake loads the ten digit sprites and finds the six Image children.
 * Update advances the count only after the fade-in has completed, CountUp is true and End is still
 * false. The count moves at a rate that makes any target take m_speed seconds, and End turns true
 * once the target is reached. A controller sets MaxCount first, then starts the count with
 * CountUp, BeginAtCountUp or NoCountUp and polls End.
 */
using UnityEngine;
using UnityEngine.UI;

public class Counter : MonoBehaviour
{
    /// <summary>
    /// This array is static, so every Counter shares one copy. Each Awake replaces it with a
    /// freshly loaded set.
    /// </summary>
    private static Sprite[] m_numberSprite;

    private Image[] m_image;

    // カウントスタートフラグ
    private bool m_startFlg;

    private float m_count;

    [SerializeField]
    private float m_speed;

    // 秒数を受け取る
    private float m_maxCount;

    // 演出が終わったらTrueになる
    private bool m_endFlg;

    private void Awake()
    {
        // スプライトを受け取る
        m_numberSprite = new Sprite[10];
        // Images 0 to 5 are the digits from left to right: two for minutes, two for seconds and
        // two for hundredths.
        m_image = new Image[6];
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

        m_image[0] = transform.Find("TimeImage1").GetComponent<Image>();
        m_image[1] = transform.Find("TimeImage2").GetComponent<Image>();
        m_image[2] = transform.Find("TimeImage3").GetComponent<Image>();
        m_image[3] = transform.Find("TimeImage4").GetComponent<Image>();
        m_image[4] = transform.Find("TimeImage5").GetComponent<Image>();
        m_image[5] = transform.Find("TimeImage6").GetComponent<Image>();

        // Every digit starts as the zero sprite, so the display reads all zeros until counting
        // begins.
        for(int i = 0; i < 6; i++) {
            m_image[i].sprite = m_numberSprite[0];
        }

        m_count = 0.0f;
        m_startFlg = false;
        m_endFlg = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Fade.CompletedFadeIn() == false) {
            return;
        }

        if (m_startFlg == false || m_endFlg == true) {
            return;
        }

        // While counting in a ResultScene, the tick sound is requested on every frame.
        if(SceneMgr.GetInstance.NowSceneName.Contains("ResultScene")) {
            SoundMgr.GetInstance.PlaySE("Result_SE_Count");
        }

        // The step is scaled by m_maxCount / m_speed, so the duration does not depend on the
        // target. For example, with a target of 90 and m_speed 2, the count adds 45 per second and
        // reaches 90 after 2 seconds. A target of 0 ends on the first counting frame.
        m_count += Time.deltaTime * (m_maxCount / m_speed);

        if (m_count >= m_maxCount) {
            
            if (SceneMgr.GetInstance.NowSceneName.Contains("ResultScene")) {
                SoundMgr.GetInstance.PlaySE("Result_SE_Count_Fin");
            }

            // The count is clamped so the last frame shows exactly the target. m_endFlg then stops
            // further updates until BeginAtCountUp clears it.
            m_count = m_maxCount;
            m_endFlg = true;
        }

        // For example, m_count 75.678 gives minutes 1, second 15 and dotSecond 678, which display
        // as 0 1 1 5 6 7.
        int minutes = (int)m_count / 60;
        int second = (int)m_count % 60;
        int dotSecond = (int)((m_count * 1000.0f) % 1000.0f);

        m_image[0].sprite = m_numberSprite[minutes / 10];
        m_image[1].sprite = m_numberSprite[minutes % 10];
        m_image[2].sprite = m_numberSprite[second / 10];
        m_image[3].sprite = m_numberSprite[second % 10];
        m_image[4].sprite = m_numberSprite[dotSecond / 100];
        // This keeps only the tens digit of the milliseconds, so the display shows hundredths and
        // drops the last millisecond digit.
        dotSecond %= 100; dotSecond /= 10; m_image[5].sprite = m_numberSprite[dotSecond];
    }

    public float MaxCount
    {
        get
        {
            return m_maxCount;
        }
        set
        {
            m_maxCount = value;
        }
    }

    public bool CountUp
    {
        get
        {
            return m_startFlg;
        }

        set
        {
            m_startFlg = value;
        }
    }

    public bool End
    {
        get
        {
            return m_endFlg;
        }
    }

    /// <summary>
    /// The count jumps straight to the target. The next counted frame then clamps it, sets End and
    /// draws the final value without any visible count-up.
    /// </summary>
    public void NoCountUp()
    {
        m_startFlg = true;
        m_count = m_maxCount;
    }

    /// <summary>
    /// This clears End without resetting m_count, so counting resumes from the current value.
    /// </summary>
    public void BeginAtCountUp()
    {
        m_startFlg = true;
        m_endFlg = false;
    }
}
