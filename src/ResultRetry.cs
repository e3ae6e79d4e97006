/*
 * Drives the retry button on the result dialog. It swaps between pressed and normal sprites on
 * pointer down and up. A click plays the system sound, restores the normal sprite and reloads
 * GameScene through the fade, replaying the same stage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ResultRetry : ButtonBase,IPointerEnterHandler
{
    [SerializeField] private Image m_retryBtnImage = null;
    [SerializeField] private Sprite m_retryBtnSprite = null;
    [SerializeField] private Sprite m_retryBtnPushSprite = null;

    public override void Start()
    {
        base.Start();
        // The button is found by an absolute path under BaseCanvas, not under this object's own
        // transform.
        GameObject obj = GameObject.Find("BaseCanvas/DialogCanvas/RetryButton");
        m_btn = obj.GetComponent<Button>();
    }

    void Update()
    {

    }

    // ボタンが押されているとき
    public void PointerDown()
    {
        m_retryBtnImage.sprite = m_retryBtnPushSprite;
    }

    // ボタンが離された時
    public void PointerUp()
    {
        m_retryBtnImage.sprite = m_retryBtnSprite;
    }

    // ボタンが押された時に一回実行
    public void PointerClick()
    {
        SoundMgr.GetInstance.PlaySE("Common_SE_System");
        m_retryBtnImage.sprite = m_retryBtnSprite;
        //Sceneロード
        Fade.LoadScene("GameScene");
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {

    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {

    }
}
