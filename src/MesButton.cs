/*
 * Drives click-through dialogue text. Each accepted click advances a line counter. Update then
 * loads that line from Message and shows it in the shared message Text. A line carrying the end
 * code closes the dialogue and, during the tutorial, advances the tutorial state. Line ids are
 * built from the stage number in StageMgr's current file name, or from TutorialMgr's tutorial
 * count in tutorial message states. The counter, keyword, text and click flag are static, so
 * MesCanvas can reset them through TutoInit when it opens a dialogue.
 */
using UnityEngine;
using UnityEngine.EventSystems;       // EventSystem関連を使う
using UnityEngine.UI;

public class MesButton : ButtonBase,
                         IPointerEnterHandler
{
    /// <summary>
    /// 1-based line number within the current dialogue. It returns to 1 when a dialogue ends or
    /// opens.
    /// </summary>
    private static int    m_count      = 0;    // ファイルのカウント（会話数）
    private        string m_nowStageNum    = null; // nowの数字
    private static string m_keyword    = null; // 終了を知らせるキーワード保管
    private static Text   m_text       = null; // テキスト

    private bool         m_openFlg  = false;  // スケールあけ切ったか判定
    private bool         m_closeFlg = false;  // スケーリングが閉まったか判定

    /// <summary>
    /// Handshake with Update: true asks Update to load and show line m_count once. Update then
    /// clears it until the next accepted click.
    /// </summary>
    private static bool m_clickFlg = false;    // クリックをこんにちはの一回だけにさせる

    public override void Start()
    {
        base.Start();

        m_btn = transform.Find( "Button" ).gameObject.GetComponent<Button>();

        m_count = 1;    // 0はいらんねんな

        var stageMgr = StageMgr.GetInstance;

        // Nowはステージの番号を調べる
        m_nowStageNum = stageMgr.NowFileName;

        // Keeps what follows the first "stage" in the file name, e.g. "stage3" gives "3". The name
        // must contain "stage"; otherwise IndexOf's -1 plus 5 gives 4 and only the first four
        // characters are cut off.
        var stageIndex = m_nowStageNum.IndexOf( "stage" );
        m_nowStageNum = m_nowStageNum.Substring( stageIndex + 5 );


        m_keyword = string.Empty;

        // テキスト
        m_text = GameObject.Find( "BaseCanvas/MessageCanvas/Text" ).GetComponent<Text>();

        // Set so the first line is shown as soon as Update gets past its fade and close checks.
        m_clickFlg = true;
    }

    // Update is called once per frame
    private void Update()
    {
        // フェード中なら弾く
        if( Fade.CompletedFadeIn() == false )
        {
            return;
        }

        // Mesが閉まっているなら弾く
        if( MesCanvas.CloseFlg == true )
        {
            return;
        }

        // チュートリアルかの判定--------------------------------------------
        // チュートリアルだったら
        if( TutorialMgr.GetInstance.Tutorial == true )
        {
            // Only the states listed below load a line; in any other tutorial state Update shows
            // nothing.
            switch( TutorialMgr.GetInstance.TutoState )
            {
                    // こんにちは
                case TutorialMgr.STATE.INVALID:
                    // クリックしていなかったら弾く
                    if( m_clickFlg == false )
                    {
                        return;
                    }
                    // 初めのメッセージ
                    var name = "S" + m_nowStageNum + "_01-" + m_count.ToString();

                    // parseしたファイル 
                    var hText = Message.Read( name );

                    // ,を消す
                    hText = hText.Replace( ",", "\n" );

                    // キーワード検索
                    hText = hText.Replace( "\\n", "\n" );

                    var num = -1;

                    // The shown line ends at the two-character marker \0, which must be present.
                    // For example, a record "Hi\0\e" shows "Hi".
                    num = hText.IndexOf( "\\0" );
                    // 表にアウトプット
                    m_text.text = hText.Substring( 0, num );

                    // Keeps the marker and the two characters after it, so \e ends the dialogue
                    // only when it directly follows \0. In "Hi\0\e" the cut is "Hi\0\e" and \e is
                    // found. Because Read returns the rest of the whole file, any \e further on
                    // belongs to later records and must not count.
                    hText = hText.Substring( 0, num + 4 );
                    num = hText.IndexOf( "\\e" );
                    if( num >= 0 )
                    {
                        m_keyword = "\\e";
                    }

                    m_clickFlg = false;

                    break;

                    // ジャンプボタン表示終了
                case TutorialMgr.STATE.P_BUTTON_START:
                    // ジャンプボタンのチュートリアル
                case TutorialMgr.STATE.JUMP_START:
                    // 移動の説明
                case TutorialMgr.STATE.MOVE_START:
                    // マップの回転説明
                case TutorialMgr.STATE.MAP_ROTATE_START:
                    // クリックしていなかったら弾く
                    if( m_clickFlg == false )
                    {
                        return;
                    }
                    // 会話
                    var tutoName = "Tuto_0" + TutorialMgr.GetInstance.TutoCnt + "-" + m_count.ToString();

                    // parseしたファイル 
                    var tutoText = Message.Read( tutoName );

                    // ,を消す
                    tutoText = tutoText.Replace( ",", "\n" );

                    // キーワード検索
                    tutoText = tutoText.Replace( "\\n", "\n" );
                    int markIndex = -1;
                    markIndex = tutoText.IndexOf( "\\0" );
                    // 表にアウトプット
                    m_text.text = tutoText.Substring( 0, markIndex );

                    tutoText = tutoText.Substring( 0, markIndex + 4 );
                    markIndex = tutoText.IndexOf( "\\e" );
                    if( markIndex >= 0 )
                    {
                        m_keyword = "\\e";
                    }

                    m_clickFlg = false;

                    break;
            }
        }
        // チュートリアルじゃなかったら--------------------------------------
        else
        { 
            // クリックしていなかったら弾く
            if( m_clickFlg == false )
            {
                return;
            }

            // 初めのメッセージ
            var name = "S" + m_nowStageNum + "_01-" + m_count.ToString();

            // parseしたファイル 
            var hText = Message.Read( name );

            // ,を消す
            hText = hText.Replace( ",", "\n" );

            // キーワード検索
            hText = hText.Replace( "\\n", "\n" );

            var num = -1;

            num = hText.IndexOf( "\\0" );
            // 表にアウトプット
            m_text.text = hText.Substring( 0, num );

            hText = hText.Substring( 0, num + 4 );
            num = hText.IndexOf( "\\e" );
            if( num >= 0 )
            {
                m_keyword = "\\e";
            }

            m_clickFlg = false;
        }
    }

    // ボタンを押したとき
    public void PointerClick()
    {
        // Returns without advancing whenever TouchMgr.Get(1) returns an object.
        if( TouchMgr.Get( 1 ) != null )
        {
            return;
        }

        // メッセージが表示されていたら
        if( MesCanvas.OpenFlg == true
        && MesCanvas.CloseFlg == false
        && m_clickFlg == false )
        {
            // A click is accepted only while the box is fully open, not closing, and the current
            // line has already been shown. Repeated clicks therefore cannot skip lines before
            // Update loads them.
            m_clickFlg = true;

            // カウント加算
            m_count++;

            // キーワードまで見たら閉じる
            if( m_keyword.Contains( "\\e" ) == true )
            {
                // チュートリアルだったら
                if( TutorialMgr.GetInstance.Tutorial == true )
                {
                    // チュートリアルのサイクルを進める
                    var state = TutorialMgr.GetInstance.TutoState;
                    var nextTuto = false;

                    // ディスクとか管理しているのでチュートリアル数を進める
                    nextTuto = state == TutorialMgr.STATE.MOVE_START
                     || state == TutorialMgr.STATE.MAP_ROTATE_START
                     || state == TutorialMgr.STATE.P_BUTTON_START;
                    // The move, map-rotate and P-button intro dialogues raise the tutorial count,
                    // so the next tutorial dialogue reads the next Tuto_0 id.
                    if( nextTuto == true )
                    {
                        TutorialMgr.GetInstance.NextTutoCnt();
                    }
                    // ジャンプはリスタートしてもメッセージが始めないように
                    else if( state == TutorialMgr.STATE.JUMP_START )
                    {
                        state = TutorialMgr.STATE.JUMP;
                        TutorialMgr.GetInstance.TutoState = state;
                    }
                }

                // カウント初期化
                m_count = 1;

                // Hands over to MesCanvas, whose Update shrinks the box and calls MessageHide.
                // m_keyword is not cleared here; TutoInit clears it when the next dialogue opens.
                MesCanvas.CloseFlg = true;
            }
        }
    }

    /// <summary>
    /// Called from MesCanvas.OpenMesDialog. It needs m_text, which Start assigns. m_clickFlg is
    /// left as the closing click set it, true, so the new dialogue's first line loads straight
    /// away.
    /// </summary>
    public static void TutoInit()
    {
        // カウント初期化
        m_count = 1;
        m_text.text = string.Empty;
        m_keyword = string.Empty;
    }

    /// <summary>
    /// ポインターがボタンに入った時
    /// </summary>
    /// <param name="pointerEventData"></param>
    public void OnPointerEnter( PointerEventData pointerEventData )
    {
    }

    /// <summary>
    /// ポインターがボタンから出た時
    /// </summary>
    /// <param name="pointerEventData"></param>
    public void OnPointerExit( PointerEventData pointerEventData )
    {
    }
}
