/*
 * Two-state image button that records whether the "Camera" option is on, stored as 1 for on and 0
 * for off in the user's option data. m_changeFlg false stands for on. Start loads the state,
 * PointerDown and PointerUp show the pressed or normal sprite of the current state, and
 * PointerClick plays the button sound, flips the state and saves it. Nothing in this class acts on
 * a camera; it only shows and persists the choice.
 */
using UnityEngine;
using UnityEngine.EventSystems;       // EventSystem関連を使う
using UnityEngine.UI;

/// <summary>
/// カメラボタン
/// </summary>
public class CameraBtn : ButtonBase,
                         IPointerEnterHandler
{
    // 画像
    [SerializeField] private Image m_image     = null;

    // ボタン
    [SerializeField] private Sprite m_btnBeforeSprite = null;
    [SerializeField] private Sprite m_btnBeforePushSprite = null;

    [SerializeField] private Sprite m_btnAfterSprite = null;
    [SerializeField] private Sprite m_btnAfterPushSprite = null;

    // 切替用フラグ
    private bool m_changeFlg = false;

    public override void Start()
    {
        base.Start();

        // ローカルデータの設定を受け取る
        if( UserData.GetInstance.GetOptionData( "Camera" ) == 1 )
        {
            // Any stored value other than 1 is shown as off.
            m_changeFlg = false;
            m_image.sprite = m_btnBeforeSprite;
        }
        else
        {
            m_changeFlg = true;
            m_image.sprite = m_btnAfterSprite;
        }
    }

    // Update is called once per frame
    private void Update()
    {

    }

    // ボタンを押したとき
    public void PointerDown()
    {
        if( m_changeFlg == false )
        {
            m_image.sprite = m_btnBeforePushSprite;
        }
        else if( m_changeFlg == true )
        {
            m_image.sprite = m_btnAfterPushSprite;
        }
    }

    // ボタンを離したとき
    public void PointerUp()
    {
        if( m_changeFlg == false )
        {
            m_image.sprite = m_btnBeforeSprite;
        }
        else if( m_changeFlg == true )
        {
            m_image.sprite = m_btnAfterSprite;
        }

    }

    // ボタンを押したとき
    public void PointerClick()
    {
        // SE再生
        SoundMgr.GetInstance.PlaySE( "Common_SE_Button" );

        // アニメーション切替
        m_changeFlg = !m_changeFlg;

        // After the flip, false means the option was just switched on, so 1 is stored.
        if( m_changeFlg == false )
        {
            m_image.sprite = m_btnBeforeSprite;

            // ローカルデータのUpdate
            UserData.GetInstance.SetOptionData( "Camera", 1 );
        }
        else if( m_changeFlg == true )
        {
            m_image.sprite = m_btnAfterSprite;

            // ローカルデータのUpdate
            UserData.GetInstance.SetOptionData( "Camera", 0 );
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
