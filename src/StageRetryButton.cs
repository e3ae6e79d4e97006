/*
 * Drives the retry button on the pause canvas. It swaps the button's own image between pressed and
 * normal sprites on pointer down and up. A click plays the system sound and freezes the goal's
 * four twist animators. It also pauses the goal particle, then reloads GameScene through the fade,
 * so the goal effects stay still while the screen fades.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.EventSystems;

public class StageRetryButton : ButtonBase, IPointerEnterHandler
{
    [SerializeField] private Sprite m_retryBtnSprite = null;
    [SerializeField] private Sprite m_retryBtnPushSprite = null;
    Image m_image;

    public override void Start()
    {
        base.Start();
        // The button is found by an absolute path under BaseCanvas/PauseCanvas, and its image is
        // taken from the same object. Unlike the other buttons, it has no serialized Image field.
        GameObject obj = GameObject.Find("BaseCanvas/PauseCanvas/RetryButton");
        m_btn = obj.GetComponent<Button>();
        m_image = m_btn.GetComponent<Image>();
    }

    void Update()
    {

    }

    // ボタンが押されているとき
    public void PointerDown()
    {
        m_image.sprite = m_retryBtnPushSprite;
    }

    // ボタンが離された時
    public void PointerUp()
    {
        m_image.sprite = m_retryBtnSprite;
    }

    // ボタンが押された時に一回実行
    public void PointerClick()
    {
        SoundMgr.GetInstance.PlaySE("Common_SE_System");
        m_image.sprite = m_retryBtnSprite;

        // ゴールアニメーションを停止させる処理
        Animator anim = Goal.GetInstance.transform.Find("twist").GetComponent<Animator>();
        // These are two Animators under "twist" and two under "twist (1)". Each one is frozen by
        // setting its speed to 0.
        anim.speed = 0;
        anim = Goal.GetInstance.transform.Find("twist").transform.Find("twist (1)").GetComponent<Animator>();
        anim.speed = 0;
        anim = Goal.GetInstance.transform.Find("twist (1)").GetComponent<Animator>();
        anim.speed = 0;
        anim = Goal.GetInstance.transform.Find("twist (1)").transform.Find("twist (1)").GetComponent<Animator>();
        anim.speed = 0;

        // パーティクルの停止
        GameObject parObj = Goal.GetInstance.GetParticle();
        ParticleSystem par = parObj.GetComponent<ParticleSystem>();
        // Pause keeps the current particles on screen instead of clearing them.
        par.Pause();

        // シーン読み込み
        Fade.LoadScene("GameScene");
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {

    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {

    }
}
