using UnityEngine;

public class LogoScene : MonoBehaviour
{
    // カウント
    private float m_count = 0f;
    // 間隔
    [SerializeField] private float m_interval = 0f;
    // フェードフラグ
    private bool m_fadeFlg = false;

    // Start is called before the first frame update
    void Start()
    {
        m_count = 0f;
        m_fadeFlg = false;

        // シーン名
        SceneMgr.GetInstance.NowSceneName = "LogoScene";

        //リザルト広告の表示回数カウント
        Advertisement.GetInstance.LoadSceneCnt();


        // フェードイン開始
        Fade.Opening();
    }

    // Update is called once per frame
    void Update()
    {
        // フェード中なら弾く
        if( Fade.CompletedFadeIn() == false )
        {
            // The logo timer does not advance until the fade-in has finished, so m_interval is
            // counted from the end of the fade.
            return;
        }

        // カウントの計算
        m_count += Time.deltaTime;

        // 間隔カウントと間隔を比較
        if( m_fadeFlg == false
        && m_count >= m_interval )
        {
            // フェードフラグ
            m_fadeFlg = true;
            // フェードアウト開始
            Fade.LoadScene( "TitleScene" );
        }
    }
}
