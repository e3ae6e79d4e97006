/*
 * Swaps the button image between normal and pushed sprites on pointer down and up. On click it
 * plays a system sound, restores the normal sprite and loads the home scene through Fade. Start
 * finds the button by its canvas path and hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NoButton : ButtonBase , IPointerEnterHandler
{
    [SerializeField]
    private Sprite m_noBtnSprite;

    [SerializeField]
    private Sprite m_noBtnPushSprite;

    private Image m_image;

    public override void Start()
    {
        base.Start();

        GameObject tempObj = GameObject.Find("BaseCanvas/Canvas/NoButton");
        // GameObject.Find returns null when this path is missing or inactive, and the GetComponent
        // call on that null would throw.
        m_btn = tempObj.GetComponent<Button>();
        m_image = m_btn.GetComponent<Image>();
        MyCanvas.SetActive("NoButton",false);
    }

    private void Update()
    {
    }

    public void PointerDown()
    {
        m_image.sprite = m_noBtnPushSprite;
    }
    public void PointerUp()
    {
        m_image.sprite = m_noBtnSprite;
    }
    public void PointerClick()
    {
        SoundMgr.GetInstance.PlaySE("Common_SE_System");
        m_image.sprite = m_noBtnSprite;
        Fade.LoadScene("HomeScene");
    }

    public void OnPointerEnter(PointerEventData pointerEventData) { }
    public void OnPointerExit(PointerEventData pointerEventData) { }
}
