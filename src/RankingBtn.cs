/*
 * Home ranking button. A click either closes a ranking panel that is already shown, or sends the
 * player's best time for the selected stage through Connect.RankingUpdate and then waits.
 * m_clickFlg marks that wait. Update polls Connect each frame until Connect reports an error,
 * which plays the error sound, or UpdateComplete, which activates and enables RankingCanvas.
 * Clicks are ignored while a request is pending or while Invalid is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// ランキングボタン
/// 自分のベストタイムを送ってから全ステージのランキングを受け取り、ランキングキャンバスを出す
/// </summary>
public class RankingBtn : ButtonBase,
                          IPointerEnterHandler
{
    // 画像
    [SerializeField] private Image m_image = null;

    // ボタン
    [SerializeField] private Sprite m_btnSprite = null;
    [SerializeField] private Sprite m_btnPushSprite = null;

    // 押せないかどうか(リザルトではカウントが終わるまで押せない)
    private bool m_invalid = false;

    // 通信待ちフラグ
    private bool m_clickFlg = false;

    public override void Start()
    {
        base.Start();
        m_clickFlg = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // Connect's state is read only while this button has a request outstanding.
        if( !m_clickFlg )
        {
            return;
        }

        // The error case is tested first, so if both the error and UpdateComplete hold, only the
        // error sound plays and the panel stays closed.
        if( Connect.GetInstance.IsConnected && Connect.GetInstance.IsError )
        {
            m_clickFlg = false;
            SoundMgr.GetInstance.PlaySE( "Common_SE_Error" );
        }
        else if( Connect.GetInstance.UpdateComplete )
        {
            // ランキング表示
            m_clickFlg = false;
            BaseCanvas.SetActive( "RankingCanvas", true );
            BaseCanvas.CanvasEnable( "RankingCanvas", true );
        }
    }

    // ボタンを押したとき
    public void PointerDown()
    {
        m_image.sprite = m_btnPushSprite;
    }

    // ボタンを離したとき
    public void PointerUp()
    {
        m_image.sprite = m_btnSprite;
    }

    // ボタンを押したとき
    public void PointerClick()
    {
        m_image.sprite = m_btnSprite;

        if( m_invalid || m_clickFlg )
        {
            return;
        }

        // 表示中なら閉じる
        if( BaseCanvas.ActiveInHierarchy( "RankingCanvas" )
        && GameObject.Find( "BaseCanvas/RankingCanvas" ).GetComponent<Canvas>().enabled )
        {
            SoundMgr.GetInstance.PlaySE( "Common_SE_Back" );
            BaseCanvas.CanvasEnable( "RankingCanvas", false );
            return;
        }

        // SE再生
        SoundMgr.GetInstance.PlaySE( "Common_SE_Button" );

        // 自分のベストタイムを送る
        var stageName = StageMgr.GetInstance.NowFileName;
        var formData = new List<IMultipartFormSection>();
        // These form field names, id, stage and score, are the ones the ranking server reads for
        // RankingUpdate.php.
        formData.Add( new MultipartFormDataSection( "id", UserData.GetInstance.UserId.ToString() ) );
        formData.Add( new MultipartFormDataSection( "stage", stageName ) );
        formData.Add( new MultipartFormDataSection( "score", UserData.GetInstance.BestScore( stageName ).ToString() ) );
        StartCoroutine( Connect.GetInstance.RankingUpdate( formData, StageMgr.GetInstance.NowIndex ) );
        // The flag is set once the coroutine has started, so Update begins polling on the
        // following frames.
        m_clickFlg = true;
    }

    /// <summary>
    /// 押せないかどうか
    /// </summary>
    public bool Invalid
    {
        get { return m_invalid; }
        set { m_invalid = value; }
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
