/*
 * Drives the home button shared by the result and game scenes. It swaps between pressed and normal
 * sprites on pointer down and up. A click plays the system sound and loads HomeScene through the
 * fade. When the current scene is GameScene, it first freezes the goal's four twist animators and
 * pauses the goal particle, so they stay still during the fade.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ResultHome : ButtonBase, IPointerEnterHandler
{
    [SerializeField] private Image m_homeBtnImage = null;
    [SerializeField] private Sprite m_homeBtnSprite = null;
    [SerializeField] private Sprite m_homeBtnPushSprite = null;

    public override void Start()
    {
        base.Start();
        m_btn = transform.Find("HomeButton").gameObject.GetComponent<Button>();

    }

    void Update()
    {

    }

    // ボタンが押されているとき
    public void PointerDown()
    {
        m_homeBtnImage.sprite = m_homeBtnPushSprite;
    }

    // ボタンが離された時
    public void PointerUp()
    {
        m_homeBtnImage.sprite = m_homeBtnSprite;
    }

    // ボタンが押された時に一回実行
    public void PointerClick()
    {
        SoundMgr.GetInstance.PlaySE("Common_SE_System");
        m_homeBtnImage.sprite = m_homeBtnSprite;

        // SceneをGameSceneかResultSceneキープ、HomeScene遷移
        string scene = SceneMgr.GetInstance.NowSceneName;
        // The scene name comes from SceneMgr.NowSceneName, not from Unity's active scene. The goal
        // objects are only touched when that name is exactly GameScene.
        if (scene == "GameScene") {
            // ゴールアニメーションを停止させる処理
            Animator anim = Goal.GetInstance.transform.Find("twist").GetComponent<Animator>();
            // Setting the speed to 0 freezes each Animator on its current frame rather than
            // resetting it.
            anim.speed = 0;
            anim = Goal.GetInstance.transform.Find("twist").transform.Find("twist (1)").GetComponent<Animator>();
            anim.speed = 0;
            anim = Goal.GetInstance.transform.Find("twist (1)").GetComponent<Animator>();
            anim.speed = 0;
            anim = Goal.GetInstance.transform.Find("twist (1)").transform.Find("twist (1)").GetComponent<Animator>();
            anim.speed = 0;

            GameObject parObj = Goal.GetInstance.GetParticle();
            ParticleSystem par = parObj.GetComponent<ParticleSystem>();
            par.Pause();
        }
        Fade.LoadScene("HomeScene");
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {

    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {

    }
}
