/*
 * Keeps the pause button usable only at allowed tutorial steps and, on click, puts the game into
 * pause. Update and each pointer handler recompute Button.interactable from TutorialMgr state with
 * the same rule. Pointer down and up then swap between the pushed and normal sprites. Click shows
 * a background image, sets GameScene.timeScaleFlg, calls MyCanvas.PauseOn, stops the camera and
 * enables the canvas named PauseCanvas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PauseButton : ButtonBase , IPointerEnterHandler
{
    [SerializeField]
    private Image m_image;

    [SerializeField]
    private Sprite m_pauseSprite;

    [SerializeField]
    private Sprite m_pausePushSprite;

    [SerializeField]
    private Image m_backGroundImage;

    public override void Start()
    {
        base.Start();

        GameObject tempObj = GameObject.Find("BaseCanvas/Canvas/PauseButton");

        // If this path is not found, m_btn keeps the value it held after base.Start, and every
        // later read of m_btn.interactable relies on that value.
        if (tempObj != null)
        {
            m_btn = tempObj.GetComponent<Button>();
        }

        // The background image stays hidden until a click pauses the game.
        m_backGroundImage.enabled = false;
    }

    private void Update()
    {
        // Outside the tutorial this method leaves interactable untouched. Inside it, the listed
        // states disable the button with one exception, and every other state enables it.
        if (TutorialMgr.GetInstance.Tutorial)
        {
            var tutoState = TutorialMgr.GetInstance.TutoState;
            if(tutoState == TutorialMgr.STATE.INVALID ||
               tutoState == TutorialMgr.STATE.MARKER_START ||
               tutoState == TutorialMgr.STATE.MARKER ||
               tutoState == TutorialMgr.STATE.MOVE ||
               tutoState == TutorialMgr.STATE.ROTATE ||
               tutoState == TutorialMgr.STATE.MAP_ROTATE ||
               tutoState == TutorialMgr.STATE.P_ROTATE ||
               tutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE ||
               tutoState == TutorialMgr.STATE.P_BUTTON ||
               tutoState == TutorialMgr.STATE.JUMP)
            {
                // MARKER is the only listed state that can still allow pausing, and only while the
                // player is waiting or moving. For example, MARKER with the player in ROTATE
                // disables the button.
                if (tutoState == TutorialMgr.STATE.MARKER &&
                    (Player.NowActionState() == Player.ACTION_STATE.WAIT ||
                    Player.NowActionState() == Player.ACTION_STATE.MOVE))
                {
                    m_btn.interactable = true;
                } 
                else 
                {
                    m_btn.interactable = false;
                }
            }
            else
            {
                m_btn.interactable = true;
            }

        }
        
    }

    /// <summary>
    /// Repeating the rule here means a press is judged by the current tutorial state rather than
    /// the one Update saw on its last run.
    /// </summary>
    public void PointerDown()
    {
        if (TutorialMgr.GetInstance.Tutorial)
        {
            var tutoState = TutorialMgr.GetInstance.TutoState;
            if(tutoState == TutorialMgr.STATE.INVALID ||
               tutoState == TutorialMgr.STATE.MARKER_START ||
               tutoState == TutorialMgr.STATE.MARKER ||
               tutoState == TutorialMgr.STATE.MOVE ||
               tutoState == TutorialMgr.STATE.ROTATE ||
               tutoState == TutorialMgr.STATE.MAP_ROTATE ||
               tutoState == TutorialMgr.STATE.P_ROTATE ||
               tutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE ||
               tutoState == TutorialMgr.STATE.P_BUTTON ||
               tutoState == TutorialMgr.STATE.JUMP)
            {
                if (tutoState == TutorialMgr.STATE.MARKER &&
                    (Player.NowActionState() == Player.ACTION_STATE.WAIT ||
                    Player.NowActionState() == Player.ACTION_STATE.MOVE))
                {
                    m_btn.interactable = true;
                } 
                else 
                {
                    m_btn.interactable = false;
                }
            }
            else
            {
                m_btn.interactable = true;
            }
        }

        if (!m_btn.interactable) return;

        m_image.sprite = m_pausePushSprite;
    }

    public void PointerUp()
    {
        if (TutorialMgr.GetInstance.Tutorial)
        {
            var tutoState = TutorialMgr.GetInstance.TutoState;
            if(tutoState == TutorialMgr.STATE.INVALID ||
               tutoState == TutorialMgr.STATE.MARKER_START ||
               tutoState == TutorialMgr.STATE.MARKER ||
               tutoState == TutorialMgr.STATE.MOVE ||
               tutoState == TutorialMgr.STATE.ROTATE ||
               tutoState == TutorialMgr.STATE.MAP_ROTATE ||
               tutoState == TutorialMgr.STATE.P_ROTATE ||
               tutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE ||
               tutoState == TutorialMgr.STATE.P_BUTTON ||
               tutoState == TutorialMgr.STATE.JUMP)
            {
                if (tutoState == TutorialMgr.STATE.MARKER &&
                    (Player.NowActionState() == Player.ACTION_STATE.WAIT ||
                    Player.NowActionState() == Player.ACTION_STATE.MOVE))
                {
                    m_btn.interactable = true;
                } 
                else 
                {
                    m_btn.interactable = false;
                }
            }
            else
            {
                m_btn.interactable = true;
            }
        }

        if (!m_btn.interactable) return;

        m_image.sprite = m_pauseSprite;
    }

    public void PointerClick()
    {
        // This check uses the value left by Update or the previous pointer handler. The rule below
        // then refreshes interactable for later reads.
        if (!m_btn.interactable) return;

        if (TutorialMgr.GetInstance.Tutorial)
        {
            var tutoState = TutorialMgr.GetInstance.TutoState;
            if(tutoState == TutorialMgr.STATE.INVALID ||
               tutoState == TutorialMgr.STATE.MARKER_START ||
               tutoState == TutorialMgr.STATE.MARKER ||
               tutoState == TutorialMgr.STATE.MOVE ||
               tutoState == TutorialMgr.STATE.ROTATE ||
               tutoState == TutorialMgr.STATE.MAP_ROTATE ||
               tutoState == TutorialMgr.STATE.P_ROTATE ||
               tutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE ||
               tutoState == TutorialMgr.STATE.P_BUTTON ||
               tutoState == TutorialMgr.STATE.JUMP)
            {
                if (tutoState == TutorialMgr.STATE.MARKER &&
                    (Player.NowActionState() == Player.ACTION_STATE.WAIT ||
                    Player.NowActionState() == Player.ACTION_STATE.MOVE))
                {
                    m_btn.interactable = true;
                } 
                else 
                {
                    m_btn.interactable = false;
                }
            }
            else
            {
                m_btn.interactable = true;
            }
        }

        SoundMgr.GetInstance.PlaySE("Common_SE_System");
        m_backGroundImage.enabled = true;
        m_image.sprite = m_pauseSprite;
        // Setting the camera to STOP makes RotateRight.Update return early, which leaves that
        // button's interactable and any stage turn in progress frozen while paused.
        GameScene.timeScaleFlg = true;
        MyCanvas.PauseOn();
        CameraMgr.GetInstance.State = CameraMgr.CAMERA_STATE.STOP;
        // GameObject.Find only returns active objects, so PauseCanvas has to be active in the
        // scene. Only its Canvas component is switched on here.
        GameObject.Find("PauseCanvas").GetComponent<Canvas>().enabled = true;
    }

    public void OnPointerEnter(PointerEventData pointerEventData) { }
    public void OnPointerExit(PointerEventData pointerEventData) { }
}
