/*
 * Turns the whole stage 90 degrees about a horizontal axis taken from the camera's yaw, and
 * animates the turn in Update. PointerClick records the start and end rotations. It also parents
 * the player, emblems, goal and tutorial objects under the stage, turns off player gravity and
 * sets the stage state to ROTATE. Update advances the turn over about one second. When the turn
 * ends, Update unparents those objects, restores gravity and calls Player.DescendingAction.
 * m_rotateFlg marks a turn started by this instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 右回転ボタン.
/// </summary>
public class RotateRight : ButtonBase, IPointerEnterHandler
{
    /// <summary>
    /// 右回転ボタン.
    /// </summary>
    [SerializeField]
    private Image m_image;

    /// <summary>
    /// 右回転画像.
    /// </summary>
    [SerializeField]
    private Sprite m_rotateRightSprite;

    /// <summary>
    /// 右回転（押し）画像.
    /// </summary>
    [SerializeField]
    private Sprite m_rotateRightPushSprite;

    /// <summary>
    /// 回転したかのフラグ.
    /// </summary>
    private bool m_rotateFlg;

    /// <summary>
    /// 回転前.
    /// </summary>
    private Quaternion m_startQua;

    /// <summary>
    /// 回転後.
    /// </summary>
    private Quaternion m_endQua;

    /// <summary>
    /// 回転軸カウント.
    /// </summary>
    private float m_count;

    private TutorialGoal[] m_tutoGoal;

    /// <summary>
    /// Holds the player's world rotation captured when the turn starts. Each frame the player's
    /// local rotation is set so that its world rotation stays equal to this value.
    /// </summary>
    private Quaternion m_playerRotation;

    public override void Start()
    {
        base.Start();

        GameObject tempObj = GameObject.Find("BaseCanvas/Canvas/RotateRightButton");
        if(tempObj != null)
        {
            m_btn = tempObj.GetComponent<Button>();
            m_btn.gameObject.SetActive(false);
        }

        m_rotateFlg = false;
        m_count = 0.0f;

        m_tutoGoal = new TutorialGoal[4];

        // Slot order is 1, 2, 4, 3 by object name. A goal missing from the scene leaves its slot
        // null, which the loops skip.
        m_tutoGoal[0] = GameObject.Find("TutoGoalPrefab1")?.GetComponent<TutorialGoal>();
        m_tutoGoal[1] = GameObject.Find("TutoGoalPrefab2")?.GetComponent<TutorialGoal>();
        m_tutoGoal[2] = GameObject.Find("TutoGoalPrefab4")?.GetComponent<TutorialGoal>();
        m_tutoGoal[3] = GameObject.Find("TutoGoalPrefab3")?.GetComponent<TutorialGoal>();
    }

    private void Update()
    {
        // フェードイン未完了なら戻る.
        if (!Fade.CompletedFadeIn()) return;

        var tutoMgr = TutorialMgr.GetInstance;

        // 操作ボタン説明中.
        if (tutoMgr.Tutorial &&
            !( tutoMgr.TutoState == TutorialMgr.STATE.INVALID ||
            tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
            tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_END ||
            tutoMgr.TutoState == TutorialMgr.STATE.JUMP_START ||
            tutoMgr.TutoState == TutorialMgr.STATE.JUMP_END))
        {
            // While the tutorial runs, only INVALID, P_BUTTON_START, P_BUTTON_END, JUMP_START and
            // JUMP_END let the rest of Update run. Any other state disables the button and also
            // halts an unfinished turn, because the animation code below is skipped.
            m_btn.interactable = false;
            return;
        }

        // クリアだったら、戻る.
        if (Player.NowActionState() == Player.ACTION_STATE.CLEAR || Player.NowActionState() == Player.ACTION_STATE.GAMEOVER) return;

        // A STOP camera returns without changing interactable, so the button and any turn in
        // progress keep their state until the camera leaves STOP.
        if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.STOP)
        {
            return;
        }
        else if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.MOVE && m_rotateFlg == false)
        {
            m_btn.interactable = false;
            return;
        }
        else if (Stage1.GetInstance.State == Stage1.STAGE_STATE.ROTATE && m_rotateFlg == false)
        {
            m_btn.interactable = false;
            return;
        }
        else if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.WAIT || Stage1.GetInstance.State == Stage1.STAGE_STATE.NORMAL)
        {
            m_btn.interactable = true;
            m_btn.GetComponent<CanvasGroup>().alpha = 1.0f;
            Color c = m_image.color;
            c.a = 1.0f;
            m_image.color = c;
        }

        // The turn only advances while the player is in ROTATE. In any other state m_count keeps
        // its value.
        if (Player.NowActionState() == Player.ACTION_STATE.ROTATE)
        {
            if (m_rotateFlg == true)
            {
                m_btn.interactable = false;

                // Summing Time.deltaTime makes the turn last about one second at any frame rate.
                // At 60 frames per second, each step adds about 0.0167.
                m_count += Time.deltaTime;

                // Quaternion.Slerp clamps its parameter to 0..1, so on the frame where m_count
                // passes 1 the stage lands exactly on m_endQua.
                Stage1.GetInstance.transform.rotation = Quaternion.Slerp(m_startQua, m_endQua, m_count);

                // As a child of the stage, the player's world rotation equals the stage rotation
                // times its local rotation. This product cancels the stage part, so the player
                // keeps the orientation in m_playerRotation while it is carried along.
                Player.GetInstance.transform.localRotation = Quaternion.Inverse(Stage1.GetInstance.transform.rotation) * m_playerRotation;

                EmblemMgr.GetInstance.LocalRotation(Quaternion.Inverse(Stage1.GetInstance.transform.rotation));

                // Once past 1, the count and flag are reset so the next click can start a new
                // turn, and each object parented in PointerClick is detached again.
                if (m_count > 1.0f)
                {
                    m_count = 0;
                    m_rotateFlg = false;
                    Player.GetInstance.transform.SetParent(null);
                    Player.GetInstance.GetComponent<Rigidbody>().useGravity = true;
                    Player.DescendingAction();
                    EmblemMgr.GetInstance.SetParent(null);
                    Goal.GetInstance.transform.SetParent(null);

                    if (TutorialMgr.GetInstance.Tutorial)
                    {
                        GameObject g;

                        // The cubes are looked up by name: TutoCube1 to TutoCube4, plus TutoCube4
                        // (1). This list must match the one in PointerClick, or a cube would stay
                        // attached to the stage.
                        for (int i = 1; i < 5; i++)
                        {
                            g = GameObject.Find("TutoCube" + i);

                            g.transform.SetParent(null);
                        }

                        g = GameObject.Find("TutoCube4 (1)");

                        g.transform.SetParent(null);

                        for (int i = 0; i < m_tutoGoal.Length; i++)
                        {
                            if (m_tutoGoal[i] == null) continue;

                            m_tutoGoal[i].SetParent(null);
                        }
                    }
                }
            }

            return;
        }
    }

    /// <summary>
    /// ポインタが押されたとき.
    /// </summary>
    public void PointerDown()
    {
        var tutoMgr = TutorialMgr.GetInstance;

        // 操作ボタン説明中.
        if (tutoMgr.Tutorial &&
            !(tutoMgr.TutoState == TutorialMgr.STATE.INVALID ||
            tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
            tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_END ||
            tutoMgr.TutoState == TutorialMgr.STATE.JUMP_START ||
            tutoMgr.TutoState == TutorialMgr.STATE.JUMP_END))
        {
            m_btn.interactable = false;
            return;
        }

        // ボタンが無効なら戻る.
        if (!m_btn.interactable) return;

        // The pushed sprite appears only while the player is waiting or moving. Any other action
        // state disables the button instead.
        if (Player.NowActionState() != Player.ACTION_STATE.WAIT &&
                Player.NowActionState() != Player.ACTION_STATE.MOVE)
        {
            m_btn.interactable = false;
            return;
        }

        m_image.sprite = m_rotateRightPushSprite;
    }

    /// <summary>
    /// ポインタが離されたとき.
    /// </summary>
    public void PointerUp()
    {
        var tutoMgr = TutorialMgr.GetInstance;

        // 操作ボタン説明中.
        if (tutoMgr.Tutorial &&
            !(tutoMgr.TutoState == TutorialMgr.STATE.INVALID ||
            tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
            tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_END ||
            tutoMgr.TutoState == TutorialMgr.STATE.JUMP_START ||
            tutoMgr.TutoState == TutorialMgr.STATE.JUMP_END))
        {
            m_btn.interactable = false;
            return;
        }

        // ボタンが無効なら戻る.
        if (!m_btn.interactable) return;

        if (Player.NowActionState() != Player.ACTION_STATE.WAIT &&
                Player.NowActionState() != Player.ACTION_STATE.MOVE)
        {
            m_btn.interactable = false;
            return;
        }
        m_image.sprite = m_rotateRightSprite;
    }

    /// <summary>
    /// ポインタがクリックされたとき.
    /// </summary>
    public void PointerClick()
    {
        // ボタンが無効なら戻る.
        if (!m_btn.interactable) return;

        // The sprite is reset before the state checks, so a click that is then refused still ends
        // with the normal image.
        m_image.sprite = m_rotateRightSprite;

        // 操作ボタン説明中.
        if (TutorialMgr.GetInstance.Tutorial &&
            !(TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.INVALID ||
            TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
            TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.P_BUTTON_END ||
            TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.JUMP_START ||
            TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.JUMP_END))
        {
            m_btn.interactable = false;
            return;
        }

        // クリアだったら戻る.
        if (Player.NowActionState() == Player.ACTION_STATE.CLEAR || Player.NowActionState() == Player.ACTION_STATE.GAMEOVER) return;

        // 通常状態でなければ戻る.
        if (Player.NowActionState() != Player.ACTION_STATE.WAIT &&
            Player.NowActionState() != Player.ACTION_STATE.MOVE)
        {
            m_btn.interactable = false;
            return;
        }

        // A turn starts only from a NORMAL stage with no turn of this instance in progress, so
        // repeated clicks cannot restart the animation.
        if (Stage1.GetInstance.State == Stage1.STAGE_STATE.NORMAL && m_rotateFlg == false)
        {
            SoundMgr.GetInstance.PlaySE("Main_SE_Rotation");

            Quaternion turnRotation = Quaternion.identity;
            // Only the camera's yaw is kept, so the axis stays horizontal however the camera is
            // pitched. For example, a yaw of 90 degrees turns Vector3.back (0,0,-1) into (-1,0,0).
            Vector3 cameraYaw = CameraMgr.GetInstance.transform.eulerAngles;
            cameraYaw.x = 0.0f;
            cameraYaw.z = 0.0f;
            Quaternion yawRotation = Quaternion.Euler(cameraYaw);
            turnRotation = Quaternion.AngleAxis(90, yawRotation * Vector3.back);

            m_startQua = Stage1.GetInstance.transform.rotation;
            // Putting turnRotation on the left applies the turn in world space on top of the
            // stage's current rotation.
            m_endQua = turnRotation * Stage1.GetInstance.transform.rotation;

            m_rotateFlg = true;

            // The player is parented before its rotation is captured. The local rotation set below
            // then keeps its world rotation unchanged, using the same formula Update repeats each
            // frame.
            Player.GetInstance.transform.SetParent(Stage1.GetInstance.transform);

            m_playerRotation = Player.GetInstance.transform.rotation;

            Player.GetInstance.transform.localRotation = Quaternion.Inverse(Stage1.GetInstance.transform.rotation) * m_playerRotation;

            Player.GetInstance.GetComponent<Rigidbody>().useGravity = false;

            Player.RotateInit();

            EmblemMgr.GetInstance.SetParent(Stage1.GetInstance.transform);
            Goal.GetInstance.transform.SetParent(Stage1.GetInstance.transform);

            // All five TutoCube objects must exist while the tutorial is on, because a null from
            // GameObject.Find would throw here. Goal slots that are null are skipped instead.
            if (TutorialMgr.GetInstance.Tutorial)
            {
                GameObject g;

                for (int i = 1; i < 5; i++)
                {
                    g = GameObject.Find("TutoCube" + i);

                    g.transform.SetParent(Stage1.GetInstance.transform);
                }

                g = GameObject.Find("TutoCube4 (1)");

                g.transform.SetParent(Stage1.GetInstance.transform);

                for (int i = 0; i < m_tutoGoal.Length; i++)
                {
                    if (m_tutoGoal[i] == null) continue;

                    m_tutoGoal[i].SetParent(Stage1.GetInstance.transform);
                }
            }

            // ROTATE blocks new turns from this button until the stage state is NORMAL again, and
            // nothing in this class sets it back.
            Stage1.GetInstance.State = Stage1.STAGE_STATE.ROTATE;
        }
    }

    public void OnPointerEnter(PointerEventData pointerEventData) { }
    public void OnPointerExit(PointerEventData pointerEventData) { }
}
