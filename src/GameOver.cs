/*
 * Shows the game-over screen as a GameState. Start hides its three images. Each frame after the
 * fade-in, while the GAMEOVER bit is set, it turns off the play UI, shows the Yes and No buttons
 * and the images, and in the tutorial hides the message canvas.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲームオーバー
/// </summary>
public class GameOver : GameState
{
    [SerializeField]
    private Image m_image;              // ゲームオーバー画像
    [SerializeField]
    private Image m_continueImame;      //コンティニュー表示画像
    [SerializeField]
    private Image m_backGroundImage;    //背景画像

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Start()
    {
        base.Start();

        m_image.enabled = false;
        m_continueImame.enabled = false;
        m_backGroundImage.enabled = false;
    }

    /// <summary>
    /// フレーム毎更新
    /// </summary>
    void Update()
    {
        //シーン移動終わってなければ処理しない
        if (!Fade.CompletedFadeIn()) { return; }

        if ((m_state & STATE.GAMEOVER) == STATE.GAMEOVER)
        {
            //チュートリアル中だったら
            if (TutorialMgr.GetInstance.Tutorial)
            {
                // Transform.Find under BaseCanvas also finds an inactive MessageCanvas, and it is
                // switched off only while it is active in the hierarchy.
                GameObject msgCanvas = GameObject.Find("BaseCanvas").transform.Find("MessageCanvas").gameObject;
                if (msgCanvas != null && msgCanvas.activeInHierarchy)
                {
                    msgCanvas.SetActive(false);
                }
            }

            MyCanvas.UIOff();
            MyCanvas.SetActive("YesButton", true);
            MyCanvas.SetActive("NoButton", true);
            GameScene.timeScaleFlg = true;
            m_backGroundImage.enabled = true;
            m_image.enabled = true;
            m_continueImame.enabled = true;
        }
    }
}
