/*
 * Runs the dialogue box's open and close animation and the hand-back to gameplay. OpenMesDialog
 * enables the canvas and resets both flags. Update then grows the Y scale of the
 * ConversationBoxImage and Text children to 1 while holding the camera stopped, which sets
 * OpenFlg. When MesButton sets CloseFlg, Update shrinks the children to 0, and SetScale calls
 * MessageHide. MessageHide hides the canvas, restores the timer, UI and camera, and moves the
 * tutorial on. State lives in static fields, so the last MesCanvas to wake owns the canvas
 * reference.
 */
using UnityEngine;

/// <summary>
/// 会話シーン（メッセージボードやディスクなど）
/// </summary>
public class MesCanvas : MonoBehaviour
{
    // キャンバス
    private static Canvas m_canvas = null;
    // スケール合わせたかのフラグ
    private static bool m_openFlg = false;
    // 閉まるまで待つよん！
    private static bool m_closeFlg = false;

    /// <summary>
    /// Caches this object's Canvas. Every static method acts on this reference, so they all need a
    /// MesCanvas that has woken.
    /// </summary>
    private void Awake()
    {
        // コンポーネント取得
        m_canvas = GetComponent<Canvas>();

        // スケールをあわせた会
        m_openFlg = false;
        m_closeFlg = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // フェード中なら弾く
        if( Fade.CompletedFadeIn() == false )
        {
            return;
        }

        // Until the box is fully open, the camera is set to STOP every frame.
        if( m_openFlg == false )
        {
            SetScale( "ConversationBoxImage", false );
            SetScale( "Text", false );

            // カメラ止める
            CameraMgr.GetInstance.State = CameraMgr.CAMERA_STATE.STOP;
        }
        else if( m_openFlg == true
        && m_closeFlg == true )
        {
            // Closing needs both flags: CloseFlg alone is ignored while the box is still opening.
            SetScale( "ConversationBoxImage", true );
            SetScale( "Text", true );
        }
    }

    /// <summary>
    /// Scales the first direct child named in_name; false grows it and true shrinks it. The speed
    /// is 1.8 per second, so a full 0-to-1 run takes about 0.56 s, about 34 frames at 60 fps.
    /// </summary>
    public static void SetScale( string in_name, bool in_flg )
    {
        // キャンバスの子に透明度をつけたImageとTextが入っている。
        foreach( Transform t in m_canvas.transform )
        {
            // 見つけたImageの名前が一致しているか
            if( t.name == in_name )
            {
                // YサイズがMaxになるまでスケーリング開始
                if( in_flg == false )
                {
                    // Yスケールのみ加算
                    var s = t.localScale;
                    s.y += Time.deltaTime * 1.8f;

                    // Yスケールが1以上なら1にする
                    // 処理を終わる
                    if( s.y >= 1f )
                    {
                        s.y = 1f;
                        // Either child reaching full height marks the box as open.
                        m_openFlg = true;
                    }
                    t.localScale = s;
                }
                else if( in_flg == true )    // 逆再生をして閉まる
                {
                    // Yスケールのみ減算
                    var s = t.localScale;
                    s.y -= Time.deltaTime * 1.8f;

                    // Yスケールが0以下なら0にして終了
                    if( s.y <= 0f )
                    {
                        s.y = 0f;

                        m_closeFlg = true;

                        // MessageHide runs from inside this scale step, as soon as a child reaches
                        // zero.
                        MessageHide();
                    }
                    t.localScale = s;
                }

                // Only the first matching child is handled.
                return;
            }
        }
    }

    /// <summary>
    /// Shows or hides the first direct child with that name; nothing happens if none matches.
    /// </summary>
    public static void SetActive( string in_name, bool in_flg )
    {
        foreach( Transform t in m_canvas.transform )
        {
            if( t.name == in_name )
            {
                t.gameObject.SetActive( in_flg );

                return;
            }
        }
    }

    /// <summary>
    /// Messageシーンを閉じる
    /// </summary>
    public static void MessageHide()
    {
        // Disables and deactivates the dialogue canvas, resumes the timer, re-enables the main
        // Canvas and player UI, and returns the camera to WAIT.
        m_canvas.enabled = false;
        m_canvas.transform.gameObject.SetActive( false );

        Timer.CountFlg = true;

        // キャンバスの表示切り替え
        BaseCanvas.CanvasEnable( "Canvas", true );

        MyCanvas.UIOn();

        // コリジョン設定
        CameraMgr.GetInstance.State = CameraMgr.CAMERA_STATE.WAIT;

        // チュートリアルだったら
        if( TutorialMgr.GetInstance.Tutorial == true )
        {
            TutorialMgr tuto = TutorialMgr.GetInstance;
            // Each tutorial intro state moves to its practice state. States not listed leave the
            // tutorial state as it is.
            switch (tuto.TutoState)
            {
                    // 最初のチュートリアルの時
                case TutorialMgr.STATE.INVALID:

                    // タイムは止めておくが、ミッションのフローを進める
                    tuto.TutoState = TutorialMgr.STATE.MARKER_START;


                    // 黒い部分（背景）を切り替える----------------------------
                    TutorialCanvas.SetActive( "TutorialBGImage", true );

                    var goTutoBG = GameObject.Find( "TutorialBG" );

                    // The dark backdrop is turned to match the camera's current rotation before it
                    // is shown.
                    goTutoBG.transform.rotation = Camera.main.transform.rotation;

                    var cTutoBG = goTutoBG.transform.Find( "TutorialBGSprite" ).GetComponent<SpriteRenderer>();
                    cTutoBG.enabled = true;


                    // 真ん中の切手のスケール変更
                    var mask = GameObject.Find( "TutorialMaskSprite" ).GetComponent<SpriteMask>();
                    mask.enabled = true;
                    //-----------------------------------------------------


                    break;

                case TutorialMgr.STATE.MOVE_START:

                    // チュートリアルを行うステートに
                    tuto.TutoState = TutorialMgr.STATE.MOVE;

                    //移動時のみ
                    // 黒い部分（背景）を切り替える----------------------------
                    TutorialCanvas.SetActive( "TutorialBGImage2", true );

                    var goTutoBG2 = GameObject.Find( "TutorialBG" );

                    goTutoBG2.transform.rotation = Camera.main.transform.rotation;

                    var cTutoBG2 = goTutoBG2.transform.Find( "TutorialBGSprite" ).GetComponent<SpriteRenderer>();
                    cTutoBG2.enabled = true;
                    //-----------------------------------------------------
                    break;

                case TutorialMgr.STATE.MAP_ROTATE_START:
                    var goTutoBG3 = GameObject.Find( "TutorialBG" );

                    goTutoBG3.transform.rotation = Camera.main.transform.rotation;

                    var cTutoBG3 = goTutoBG3.transform.Find( "TutorialBGSprite" ).GetComponent<SpriteRenderer>();
                    cTutoBG3.enabled = true;
                    //-----------------------------------------------------

                    TutorialCanvas.SetActive( "TutorialBGImage4", true );

                    // チュートリアルを行うステートに
                    tuto.TutoState = TutorialMgr.STATE.MAP_ROTATE;
                    break;

                    // Pボタンチュートリアル------------------
                case TutorialMgr.STATE.P_BUTTON_START:
                    // チュートリアルを行うステートに
                    tuto.TutoState = TutorialMgr.STATE.P_BUTTON;
                    // Pボタンの説明に終わりを告げる
                    tuto.TutoState = TutorialMgr.STATE.P_BUTTON_END;
                    break;

                    // ジャンプの説明終了------------------------
                case TutorialMgr.STATE.JUMP:
                    // ジャンプ開始の合図を出す
                    tuto.TutoState = TutorialMgr.STATE.JUMP_END;
                    break;
            }
        }
    }

    public static bool Enable
    {
        get
        {
            return m_canvas.enabled;
        }
    }
    /// <summary>
    /// True once the box has finished growing; MesButton accepts clicks only then.
    /// </summary>
    public static bool OpenFlg
    {
        get
        {
            return m_openFlg;
        }
    }
    /// <summary>
    /// MesButton sets this true to start closing. While it is true, MesButton's Update loads no
    /// lines.
    /// </summary>
    public static bool CloseFlg
    {
        get
        {
            return m_closeFlg;
        }
        set
        { 
            m_closeFlg = value;
        }
    }

    /// <summary>
    /// Messageシーンを表示させる
    /// </summary>
    public static void OpenMesDialog()
    {
        // 閉まったか判別するフラグ
        m_openFlg = false;
        // Both flags are reset so Update starts the grow animation again.
        m_closeFlg = false;

        // Clears the text and keyword left by the last dialogue.
        MesButton.TutoInit();

        // シーン表示
        m_canvas.enabled = true;

        // レイキャスト止める
        Marker.GetInstance.Enable = false;

        // キャラの速度を止める
        if( Player.NowActionState() == Player.ACTION_STATE.WAIT
        || Player.NowActionState() == Player.ACTION_STATE.MOVE )
        {
            // Only a waiting or moving player is stopped; other action states keep their velocity.
            Player.GetInstance.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }
}
