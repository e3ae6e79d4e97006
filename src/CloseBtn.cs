/*
 * Swaps the close button's image between its normal and pressed sprites as the pointer goes down
 * and up. A click plays the back sound, restores the normal sprite, disables the Canvas on
 * BaseCanvas/DialogCanvas and clears ResultScene.timeScaleFlg.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class CloseBtn : ButtonBase, IPointerEnterHandler
{
    [SerializeField] private Image m_closeBtnImage = null;
    [SerializeField] private Sprite m_closeBtnSprite = null;
    [SerializeField] private Sprite m_closeBtnPushSprite = null;

    public override void Start()
    {
        base.Start();
        m_btn = transform.Find("CloseButton").gameObject.GetComponent<Button>();

    }

    void Update()
    {

    }

    // ボタンが押されているとき
    public void PointerDown()
    {
        m_closeBtnImage.sprite = m_closeBtnPushSprite;
    }

    // ボタンが離された時
    public void PointerUp()
    {
        m_closeBtnImage.sprite = m_closeBtnSprite;
    }

    // ボタンが押された時に一回実行
    public void PointerClick()
    {
        SoundMgr.GetInstance.PlaySE("Common_SE_Back");
        m_closeBtnImage.sprite = m_closeBtnSprite;
        GameObject.Find("BaseCanvas/DialogCanvas").GetComponent<Canvas>().enabled = false;
        // Once this flag is false, ResultScene.Update sets Time.timeScale back to 1 on its next
        // frame after fade-in.
        ResultScene.timeScaleFlg = false;
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {

    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {

    }
}
