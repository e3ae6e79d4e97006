/*
 * Drives the next-stage button. It swaps between pressed and normal sprites while interactable. A
 * click advances StageMgr to the next stage and loads GameScene through the fade. After fade-in,
 * Update disables the button for the stage5 prefab path, so there is no next stage to load from
 * the last stage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class NextBtn : ButtonBase, IPointerEnterHandler
{
    [SerializeField] private Image m_homeBtnImage = null;
    [SerializeField] private Sprite m_homeBtnSprite = null;
    [SerializeField] private Sprite m_homeBtnPushSprite = null;

    public override void Start()
    {
        base.Start();
        m_btn = transform.Find("NextButton").gameObject.GetComponent<Button>();
    }

    private void Update()
    {
        if (Fade.CompletedFadeIn() == false) {
            return;
        }

        // The button is turned off only here, and nothing in this script turns it back on within
        // the scene.
        if (StageMgr.GetInstance.NowStagePath.Contains("stage5/stage5Prefab")) {
            m_btn.interactable = false;
        }
    }

    // ボタンが押されているとき
    public void PointerDown()
    {
        // A disabled button keeps its normal sprite, so it never looks pressed.
        if (m_btn.interactable == false) {
            return;
        }
        m_homeBtnImage.sprite = m_homeBtnPushSprite;
    }

    // ボタンが離された時
    public void PointerUp()
    {
        if (m_btn.interactable == false) {
            return;
        }
        m_homeBtnImage.sprite = m_homeBtnSprite;
    }

    // ボタンが押された時に一回実行
    public void PointerClick()
    {
        // The system sound plays before the interactable check, so tapping the disabled button
        // still makes a sound.
        SoundMgr.GetInstance.PlaySE("Common_SE_System");
        if (m_btn.interactable == false) {
            return;
        }
        m_homeBtnImage.sprite = m_homeBtnSprite;

        // Sceneロード
        StageMgr.GetInstance.NextStage();
        // NextStage runs before the load, so GameScene.Start sees the new stage's file name when
        // it picks the music.
        Fade.LoadScene("GameScene");
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {

    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {

    }
}
