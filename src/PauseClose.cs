/*
 * Drives the pause menu's close button: pressing and releasing swap its sprite, and a click plays
 * the back sound, hides the pause canvas, returns the camera to WAIT, calls MyCanvas.PauseOff and
 * clears GameScene.timeScaleFlg. Start must run base.Start before replacing m_btn with the Button
 * found by its hierarchy path.
 */
using UnityEngine;
using UnityEngine.UI;
using static CameraMgr;

public class PauseClose : ButtonBase, UnityEngine.EventSystems.IPointerEnterHandler
{
    [SerializeField]
    Image m_closeBtnImage;

    [SerializeField]
    Sprite m_closeBtnSprite;

    [SerializeField]
    Sprite m_closeBtnPushSprite;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        // GameObject.Find only finds active objects, so this path must exist and be active when
        // Start runs.
        GameObject t_obj = GameObject.Find("BaseCanvas/PauseCanvas/PauseCloseButton");

        m_btn = t_obj.GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {

    }



    /// <summary>
    /// ボタンをおした時の表示を変更
    /// </summary>
    public void PointerDown()
    {
        m_closeBtnImage.sprite = m_closeBtnPushSprite;
    }


    /// <summary>
    /// ボタンを離した時の表示を変更
    /// </summary>
    public void PointerUp()
    {
        m_closeBtnImage.sprite = m_closeBtnSprite;
    }


    /// <summary>
    /// クローズボタンをおした時の処理
    /// </summary>
    public void PointerClick()
    {
        SoundMgr.GetInstance.PlaySE("Common_SE_Back");

        // Restores the normal sprite so the button is not left looking pressed.
        m_closeBtnImage.sprite = m_closeBtnSprite;

        GameObject.Find("BaseCanvas/PauseCanvas").GetComponent<Canvas>().enabled = false;

        CameraMgr.GetInstance.State = CAMERA_STATE.WAIT;

        MyCanvas.PauseOff();

        GameScene.timeScaleFlg = false;
    }





    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData pointerEventData)
    {
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData pointerEventData)
    {
    }
}
