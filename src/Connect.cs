/*
 * Sends player registration and ranking requests as coroutines and reports their progress through
 * shared flags that callers poll. A single instance is looked up on the ConnectMgr object and kept
 * across scene loads. RankingUpdate posts the score update through SetRanking. If the server
 * accepts it, SetRanking starts five GetRankingData fetches, one per stage, and GetRanking stores
 * each answer in UserData. UpdateComplete turns true only after all five have arrived. Any
 * response body containing the word error is treated like a failed request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// インターネット接続を管理
/// </summary>
public class Connect : MonoBehaviour
{
    // 名前の登録URL
    private const string REGISTER_NAME_URL = "https://api.ranking.example/apps/game/RegisterUser.php";

    // ランキングの情報を獲得するURL
    private const string GET_RANKING_URL = "https://api.ranking.example/apps/game/GetRankingData.php";

    // ランキングを更新するURL
    private const string RANKING_UPDATE_URL = "https://api.ranking.example/apps/game/RankingUpdate.php";

    // タイムアウト（秒）
    private const int TIME_OUT = 5;

    // エラー
    private bool m_error = false;

    // 接続中か
    private bool m_connecting = false;
    // 接続済みか
    private bool m_connected = false;

    // ランキング更新終了したか
    private bool m_updateFlg = false;
    // 受け取ったステージのランキング数
    private int m_rankingCnt = 0;

    /// <summary>
    /// Cached singleton. The coroutines and properties read and write the flags through it rather
    /// than through this, so every caller shares one set of flags.
    /// </summary>
    private static Connect m_instance = null;

    public static Connect GetInstance
    {
        get
        {
            // シングルトン
            if( m_instance == null )
            {
                // Needs an active GameObject named ConnectMgr carrying this component in the
                // loaded scene; otherwise Find returns null and the chained GetComponent call
                // throws.
                m_instance = GameObject.Find( "ConnectMgr" ).GetComponent<Connect>();
                m_instance.m_error = false;
                m_instance.m_connecting = false;
                m_instance.m_connected = false;
                m_instance.m_updateFlg = false;

                // シーン遷移をしても削除しない
                DontDestroyOnLoad( m_instance );
            }

            return m_instance;
        }
    }

    /// <summary>
    /// Runs the same lookup as GetInstance, so the singleton exists and survives scene loads even
    /// if no caller touches GetInstance first. If it is already set, nothing changes.
    /// </summary>
    private void Start()
    {
        // シングルトン
        if( m_instance == null )
        {
            m_instance = GameObject.Find( "ConnectMgr" ).GetComponent<Connect>();
            m_instance.m_error = false;
            m_instance.m_connecting = false;
            m_instance.m_connected = false;
            m_instance.m_updateFlg = false;

            // シーン遷移をしても削除しない
            DontDestroyOnLoad( m_instance );
        }
    }

    // Update is called once per frame
    private void Update()
    {

    }

    /// <summary>
    /// Posts the multipart form to the registration endpoint and waits for it. Callers yield on
    /// this coroutine or poll IsConnecting, IsConnected and IsError to learn the outcome.
    /// </summary>
    public IEnumerator RegisterName( List<IMultipartFormSection> in_formData )
    {
        // 初期化
        m_instance.m_error = false;
        m_instance.m_connecting = false;
        m_instance.m_connected = false;

        // 送信開始
        var transmission = StartCoroutine( Transmission( in_formData ) );
        yield return transmission;
    }

    /// <summary>
    /// 送信
    /// </summary>
    /// <param name="in_formData"></param>
    /// <returns></returns>
    private IEnumerator Transmission( List<IMultipartFormSection> in_formData )
    {
        var www = UnityWebRequest.Post( REGISTER_NAME_URL, in_formData );
        www.downloadHandler = new DownloadHandlerBuffer();
        // The timeout is in seconds, so a request with no answer after 5 seconds ends as a network
        // failure and sets the error flag.
        www.timeout = TIME_OUT;

        // 接続開始
        m_instance.m_connecting = true;
        yield return www.SendWebRequest();       // POST送信
        m_instance.m_connecting = false;
        // Connected turns true once the request finishes, whether it succeeded or not, so it marks
        // completion rather than success.
        m_instance.m_connected = true;

        if( ( www.isHttpError == true ) || ( www.isNetworkError == true ) )      // エラー判定
        { 
            m_instance.m_error = true;
        }
        else if( www.downloadHandler.isDone == true )    // 通信完了したか
        { 
            var ans = www.downloadHandler.text;
            // The server can report failure inside a normal HTTP response, so any body containing
            // the word error counts as failure.
            if( ans.Contains( "error" ) == true )
            {
                m_instance.m_error = true;

                // 強制終了
                yield break;
            }
            else
            {
                // The body must be a bare integer user id; int.Parse throws otherwise and no id is
                // saved.
                m_instance.m_error = false;

                // レスポンス内容を取得。
                UserData.GetInstance.SaveUserId( int.Parse( ans ) ); // ユーザーID
            }
        }
    }

    public IEnumerator RankingUpdate( List<IMultipartFormSection> in_param, int in_no )
    {
        // 初期化
        m_instance.m_error = false;
        m_instance.m_connecting = false;
        m_instance.m_connected = false;
        // UpdateComplete starts false here and turns true only when all five ranking fetches
        // have succeeded.
        m_instance.m_updateFlg = false;
        // Resets the count of successful fetches. Without it a second update would count 6 to 10,
        // never equal 5, and never report completion.
        m_instance.m_rankingCnt = 0;

        // Update送信
        var setRanking = StartCoroutine( SetRanking( in_param, in_no ) );
        yield return setRanking;
    }

    /// <summary>
    /// Updateして
    /// get実行
    /// </summary>
    /// <param name="in_param"></param>
    /// <returns></returns>
    private IEnumerator SetRanking( List<IMultipartFormSection> in_param, int in_no )
    {
        var www = UnityWebRequest.Post( RANKING_UPDATE_URL, in_param );
        www.downloadHandler = new DownloadHandlerBuffer();
        www.timeout = TIME_OUT;

        // 接続開始
        m_instance.m_connecting = true;
        yield return www.SendWebRequest();       // POST送信
        m_instance.m_connecting = false;
        m_instance.m_connected = true;

        if( ( www.isHttpError == true ) || ( www.isNetworkError == true ) )      // エラー判定
        {
            m_instance.m_error = true;
        }
        else if( www.downloadHandler.isDone == true )    // 通信完了したか
        {
            var ans = www.downloadHandler.text;
            if( ans.Contains( "error" ) == true )
            {
                m_instance.m_error = true;

                // 強制終了
                yield break;
            }
            else
            {
                m_instance.m_error = false;

                // Stages are requested as stage1 to stage5, and the loop index i (0 to 4) becomes
                // the UserData slot each answer is stored under. These coroutines are not awaited,
                // so SetRanking finishes before the fetches do; UpdateComplete is the signal that
                // they have all arrived.
                for( var i = 0; i < 5; i++ )
                {
                    // 1からなので
                    var stage = "stage" + ( i + 1 ).ToString();

                    // 送ってreturn で返ってくるランキングデータをUserDataに渡す
                    var formData = new List<IMultipartFormSection>();
                    formData.Add( new MultipartFormDataSection( "stage", stage ) );
                    // The concurrent fetches share the error and connection flags; a failed one
                    // leaves the error set for the others.
                    StartCoroutine( GetRankingData( formData, i ) );
                }
            }
        }
    }

    /// <summary>
    /// Resets the shared flags and runs one ranking fetch; in_no selects the UserData slot the
    /// answer is stored in.
    /// </summary>
    public IEnumerator GetRankingData( List<IMultipartFormSection> in_formData, int in_no )
    {
        // 初期化
        m_instance.m_error = false;
        m_instance.m_connecting = false;
        m_instance.m_connected = false;

        // 送信開始
        var getranking = StartCoroutine( GetRanking( in_formData, in_no ) );
        yield return getranking;
    }
    /// <summary>
    /// ランキングを受け取る
    /// </summary>
    /// <param name="in_formData"></param>
    /// <returns></returns>
    private IEnumerator GetRanking( List<IMultipartFormSection> in_formData, int in_no )
    {
        var www = UnityWebRequest.Post( GET_RANKING_URL, in_formData );
        www.downloadHandler = new DownloadHandlerBuffer();
        www.timeout = TIME_OUT;

        // 接続開始
        m_instance.m_connecting = true;
        yield return www.SendWebRequest();       // POST送信
        m_instance.m_connecting = false;
        m_instance.m_connected = true;

        if( ( www.isHttpError == true ) || ( www.isNetworkError == true ) )      // エラー判定
        {
            m_instance.m_error = true;
        }
        else if( www.downloadHandler.isDone == true )    // 通信完了したか
        {
            var ans = www.downloadHandler.text;
            if( ans.Contains( "error" ) == true )
            {
                m_instance.m_error = true;

                // 強制終了
                yield break;
            }
            else
            {
                // An earlier stage's failure stays in the error flag.

                // レスポンス内容を取得。
                UserData.GetInstance.SetRankingData( ans, in_no );

                // 更新が終わったかどうか判断する変数
                if( ++m_instance.m_rankingCnt == 5 )
                {
                    // Only the fifth success sets the flag. A failed fetch never increments the
                    // count, so after any failure the flag stays false for this update.
                    m_instance.m_updateFlg = true;
                }
            }
        }
    }

    /// <summary>
    /// エラーが起きたどうか
    /// </summary>
    public bool IsError
    {
        get
        {
            // Each property reads the singleton's field, so it gives the same value whichever
            // Connect instance it is asked through.
            return m_instance.m_error;
        }
    }
    /// <summary>
    /// 接続中か
    /// </summary>
    public bool IsConnecting
    {
        get
        {
            return m_instance.m_connecting;
        }
    }

    /// <summary>
    /// 接続をチェック
    /// </summary>
    public bool IsConnected
    {
        get
        {
            return m_instance.m_connected;
        }
    }

    /// <summary>
    /// ランキングの更新が終わったかどうか
    /// </summary>
    public bool UpdateComplete
    {
        get
        {
            return m_instance.m_updateFlg;
        }
    }

}
