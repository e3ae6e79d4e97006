/*
 * Home screen start button. Press and release swap the button image between its pushed and normal
 * sprites. A click reads the selected stage's state from StageMgr. A locked stage only plays the
 * error sound and leaves the scene alone. Any other state plays the start sound and asks Fade to
 * load GameScene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ホームのゲームスタートボタン
/// ロック中のステージは始められない
/// </summary>
public class GameStartBtn : ButtonBase,
                            IPointerEnterHandler
{
    // 画像
    [SerializeField] private Image m_image = null;

    // ボタン
    [SerializeField] private Sprite m_btnSprite = null;
    [SerializeField] private Sprite m_btnPushSprite = null;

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

        // ロック中なら弾く
        if( StageMgr.GetInstance.GetState( StageMgr.GetInstance.NowIndex ) == StageMgr.STATE.LOCK )
        {
            SoundMgr.GetInstance.PlaySE( "Common_SE_Error" );
            return;
        }

        // SE再生
        SoundMgr.GetInstance.PlaySE( "Home_SE_GameStart" );
        Fade.LoadScene( "GameScene" );
    }

    public void OnPointerEnter( PointerEventData pointerEventData )
    {
    }

    public void OnPointerExit( PointerEventData pointerEventData )
    {
    }
}
