/*
 * Retry button. Start caches the shared Button and its Image and hides the button through
 * MyCanvas, and GameOver later shows it again. A press swaps to the pushed sprite and a release
 * swaps back. A click plays the system sound and reloads GameScene through Fade.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class YesButton : ButtonBase, IPointerEnterHandler
{
    [SerializeField]
    Sprite m_retryBtnSprite;
    [SerializeField]
    Sprite m_retryBtnPushSprite;

    Image m_image;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Start()
    {
        base.Start();
        GameObject obj = GameObject.Find("BaseCanvas/Canvas/YesButton");       //検索
        m_btn = obj.GetComponent<Button>();                             //ボタン取得
        m_image = m_btn.GetComponent<Image>();
        // Relies on MyCanvas.Awake having stored the canvas; Unity runs Awake before any Start for
        // objects active at load.
        MyCanvas.SetActive("YesButton", false);
    }

   void Update()
    {
        
    }

    /// <summary>
    /// ボタン押下
    /// </summary>
    public void PointerDown()
    {
        m_image.sprite = m_retryBtnPushSprite;
    }

    /// <summary>
    /// ボタン開放
    /// </summary>
    public void PointerUp()
    {
        m_image.sprite = m_retryBtnSprite;
    }

    /// <summary>
    /// ボタンクリック
    /// </summary>
    public void PointerClick()
    {
        SoundMgr.GetInstance.PlaySE("Common_SE_System");
        m_image.sprite = m_retryBtnSprite;
        Fade.LoadScene("GameScene");
    }

    /// <summary>
    /// ボタン上にポインタが重なる
    /// </summary>
    /// <param name="eventData">ポインタデータ</param>
    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        
    }

    /// <summary>
    /// ボタン上からポインタが離れる
    /// </summary>
    /// <param name="eventData">ポインタデータ</param>
    public void OnPointerExit(PointerEventData pointerEventData)
    {
        
    }
}
