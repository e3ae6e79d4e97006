/*
 * Shows a time as six digit images, minutes, seconds and two fractional digits. The time is either
 * the local best time for the current stage or one ranking row's time. Start zeroes the digits,
 * then shows the best time, or the row at m_hiScoreId for the provisional stage if the ranking
 * canvas is active. Ranking can be called again when the shown stage changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    /// <summary>
    /// Needs ten sprites, for digits 0 to 9 by index; minute / 10 indexes past them at 100 minutes
    /// or more.
    /// </summary>
    [SerializeField] private Sprite[] m_numberSprite   = null;  // 数字の画像
    /// <summary>
    /// Six images: minute tens and ones, second tens and ones, tenths and hundredths.
    /// </summary>
    [SerializeField] private Image[]  m_image          = null;
    private float m_count    = 0;                          // カウント数
    private float m_maxCount = 0;                          // 制限まで持っていくカウント
    [SerializeField] private int m_hiScoreId = 0;                // ハイスコアのID

    void Start()
    {
        // リザルトのハイスコア初期化
        for (int i = 0; i < 6; i++)
        {
            // Indexes m_image 0 to 5, so the array needs at least six entries.
            m_image[i].sprite = m_numberSprite[0];
        }

        m_count = 0;
        m_maxCount = UserData.GetInstance.BestScore(StageMgr.GetInstance.NowFileName);

        //ランキング表記であれば
        if( BaseCanvas.ActiveInHierarchy( "RankingCanvas" ) == false )
        {
            BestScore( StageMgr.GetInstance.NowFileName );
        }
        else if (BaseCanvas.ActiveInHierarchy("RankingCanvas") == true)
        {
            var stageMgr = StageMgr.GetInstance;
            Ranking( stageMgr.GetFileName( stageMgr.ProvisionalStageId ), m_hiScoreId );
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Rankingシーンのハイスコア
    /// </summary>
    /// <param name="in_fileName"></param>
    /// <param name="in_id"></param>
    public void Ranking( string in_fileName, int in_id )
    {
        // ランキングを獲得する
        var data = UserData.GetInstance.GetRankingData( in_fileName, m_hiScoreId );
        // An empty row keeps what it showed, as RankingText does; parsing it would throw and
        // stop RankingRightBtn from filling the rows after it.
        if( data == null || data.Length == 0 )
        {
            return;
        }

        // 「,」を消す
        var num = -1;       // 「,」があればその位置が入る
        // 文字列が見つからなければ-1を返すので指定した位置が見つかった位置を探す
        num = data.IndexOf( "," );
        // Drops the id and name fields; the score runs up to the first newline, or to the end of
        // the string if there is none.
        data = data.Substring( num + 1 );
        num = data.IndexOf( "," );
        data = data.Substring( num + 1 );
        num = data.IndexOf( "\n" );
        if( num == -1 )
        {
        }
        else
        {
            data = data.Substring( 0, num );
        }

        // For example, row "12,abc,83.25" gives 83.25.
        var score = float.Parse( data );

        m_maxCount = score;
        m_count = m_maxCount;

        // 分、秒、ミリ秒決め
        var minute = (int)m_count / 60;
        var second = (int)m_count % 60;
        // Worked example: 83.25 gives minute 1, second 23 and milliSecond 250, shown as 01 23 2 5.
        // The third fractional digit is dropped, not rounded.
        var milliSecond = (int)( m_count * 1000f % 1000f );

        // img入れ
        // min
        m_image[0].sprite = m_numberSprite[minute / 10];
        m_image[1].sprite = m_numberSprite[minute % 10];

        // sec
        m_image[2].sprite = m_numberSprite[second / 10];
        m_image[3].sprite = m_numberSprite[second % 10];

        // milliSec
        // 100の桁
        var milliCount = milliSecond / 100;
        m_image[4].sprite = m_numberSprite[milliCount];
        milliSecond %= 100;

        // 10の桁
        milliSecond /= 10;
        m_image[5].sprite = m_numberSprite[milliSecond];
    }
    /// <summary>
    /// Shows the stored best time for in_fileName, split into digits the same way as Ranking.
    /// </summary>
    public void BestScore( string in_fileName )
    {
        m_maxCount = UserData.GetInstance.BestScore( in_fileName );
        m_count = m_maxCount;

        // 分、秒、ミリ秒決め
        var minute = (int)m_count / 60;
        var second = (int)m_count % 60;
        var milliSecond = (int)( m_count * 1000f % 1000f );

        // img入れ
        // min
        m_image[0].sprite = m_numberSprite[minute / 10];
        m_image[1].sprite = m_numberSprite[minute % 10];

        // sec
        m_image[2].sprite = m_numberSprite[second / 10];
        m_image[3].sprite = m_numberSprite[second % 10];

        // milliSec
        // 100の桁
        var milliCount = milliSecond / 100;
        m_image[4].sprite = m_numberSprite[milliCount];
        milliSecond %= 100;

        // 10の桁
        milliSecond /= 10;
        m_image[5].sprite = m_numberSprite[milliSecond];
    }
}
