/*
 * Home stage arrow. Start writes StageMgr's current stage name into m_stageText. Each click plays
 * the button sound, moves StageMgr one stage forward or back depending on m_next, then rewrites
 * the label from NowFileName. The label therefore always shows whatever StageMgr settled on,
 * including when it refuses or wraps a step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ホームのステージ選択の矢印ボタン
/// m_nextが真なら次のステージ、偽なら前のステージへ進めて、ステージ名を表示する
/// </summary>
public class StageSelectBtn : ButtonBase,
                              IPointerEnterHandler
{
    // 画像
    [SerializeField] private Image m_image = null;

    // ボタン
    [SerializeField] private Sprite m_btnSprite = null;
    [SerializeField] private Sprite m_btnPushSprite = null;

    // 進める向き
    [SerializeField] private bool m_next = true;

    // ステージ名のテキスト
    [SerializeField] private Text m_stageText = null;

    public override void Start()
    {
        base.Start();
        m_stageText.text = StageMgr.GetInstance.NowFileName;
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

        // SE再生
        SoundMgr.GetInstance.PlaySE( "Common_SE_Button" );

        // ステージを進める
        if( m_next )
        {
            StageMgr.GetInstance.NextStage();
        }
        else
        {
            StageMgr.GetInstance.PrevStage();
        }
        // In HomeScene both arrows share this one Text, so either arrow's click updates the same
        // label.
        m_stageText.text = StageMgr.GetInstance.NowFileName;
    }

    public void OnPointerEnter( PointerEventData pointerEventData )
    {
    }

    public void OnPointerExit( PointerEventData pointerEventData )
    {
    }
}
