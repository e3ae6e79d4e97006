using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ランキングの次回戦ボタン
/// </summary>
public class RankingRightBtn : ButtonBase,
                               IPointerEnterHandler
{
    // 画像
    [SerializeField] private Image m_image    = null;

    // 次ステージボタン
    [SerializeField] private Sprite m_btnSprite = null;
    [SerializeField] private Sprite m_btnPushSprite = null;

    private int m_backupId = 0;
    private bool m_backupFlg = false;

    public override void Start()
    {
        base.Start();
        m_backupFlg = false;
    }


    // Update is called once per frame
    private void Update()
    {
        if( !Fade.CompletedFadeIn() ){
            return;
        }

        // m_backupFlg follows the RankingCanvas enabled state, flipping true when the canvas is
        // hidden and back to false when it is shown again.
        if( m_backupFlg == false
        && GameObject.Find( "BaseCanvas/RankingCanvas" ).GetComponent<Canvas>().enabled == false ){
            m_backupFlg = true;
        } else if( m_backupFlg == true
        && GameObject.Find( "BaseCanvas/RankingCanvas" ).GetComponent<Canvas>().enabled == true ){
            m_backupFlg = false;
        }
    }


    // ボタンを押したとき
    public void PointerDown()
    {
        // The pressed sprite stays until PointerUp or PointerClick puts the normal sprite back.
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

        // SE再生
        SoundMgr.GetInstance.PlaySE("Common_SE_Button");

        // NextStageProv must run before anything reads ProvisionalStageId, otherwise the rows show
        // the previous stage.
        var stageMgr = StageMgr.GetInstance;

        // ステージを進める
        stageMgr.NextStageProv();

        // ファイル名
        var fileName = stageMgr.NowFileName;

        // ユーザーのID
        var userId = UserData.GetInstance.UserId.ToString();

        // 自身のスコアを獲得する
        var bestScore = UserData.GetInstance.BestScore( stageMgr.NowFileName ).ToString();

        // ランキングを表記する
        for( var i = 0; i < stageMgr.GetFileNum; i++ )
        {
            // Each ranking row i reads the name and score for slot i of the stage that
            // NextStageProv just moved to; the loop runs once per stage file, so the canvas needs
            // a ScoreCanvasN and UserNameTextN for N = 1 to GetFileNum.
            GameObject.Find( "BaseCanvas/RankingCanvas/ScoreCanvas" + ( i + 1 ).ToString() ).GetComponent<Score>().Ranking( stageMgr.GetFileName( stageMgr.ProvisionalStageId ), i );
            GameObject.Find( "BaseCanvas/RankingCanvas/UserNameText" + ( i + 1 ).ToString() ).GetComponent<RankingText>().RankedName( stageMgr.GetFileName( stageMgr.ProvisionalStageId ), i );
        }
            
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
