/*
 * Drives the rotate-back button, which tips the whole stage 90 degrees about the camera's
 * horizontal right axis. PointerClick records the start and end rotations and parents the player,
 * emblems, goal and tutorial objects to the stage. It then sets the stage state to ROTATE. While
 * the player's action state is ROTATE, Update slerps the stage over about a second of frame time
 * and unparents everything when done. Each frame, Update also sets interactability from the fade,
 * tutorial step, player result, camera state and stage state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RotateBack : ButtonBase
    , IPointerEnterHandler
{
    [SerializeField]
    private Image m_image;

    [SerializeField]
    private Sprite m_rotateBackSprite;

    [SerializeField]
    private Sprite m_rotateBackPushSprite;

    /// <summary>
    /// True from a click until the stage slerp finishes; it lets Update get past the camera-move
    /// and stage-rotate checks while the stage turns.
    /// </summary>
    private bool m_rotateFlg;
    private Quaternion m_startQua;
    private Quaternion m_endQua;
    /// <summary>
    /// Slerp parameter advanced by frame time; the turn ends once it exceeds 1.
    /// </summary>
    private float m_count;

    /// <summary>
    /// Up to four tutorial goals; entries not found in the scene stay null and are skipped wherever
    /// the array is used.
    /// </summary>
    private TutorialGoal[] m_tutoGoal;


    // 回転が始まった時の向き情報を記憶しておく
    private Quaternion m_playerRotation;

    // Start is called before the first frame update
    public override void Start()
    {
        // 3D操作のチュートリアルにより、一度非アクティブになるオブジェクトを見つけようとするとエラーになるためここ
        base.Start();
        GameObject obj = GameObject.Find("BaseCanvas/Canvas/RotateBackButton");
        if (obj != null)
        {
            m_btn = obj.GetComponent<Button>();
            // The button starts hidden.
            m_btn.gameObject.SetActive(false);
        }

        m_rotateFlg = false;
        m_count = 0;

        m_tutoGoal = new TutorialGoal[4];
        m_tutoGoal[0] = GameObject.Find("TutoGoalPrefab1")?.GetComponent<TutorialGoal>();
        m_tutoGoal[1] = GameObject.Find("TutoGoalPrefab2")?.GetComponent<TutorialGoal>();
        m_tutoGoal[2] = GameObject.Find("TutoGoalPrefab4")?.GetComponent<TutorialGoal>();
        m_tutoGoal[3] = GameObject.Find("TutoGoalPrefab3")?.GetComponent<TutorialGoal>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!Fade.CompletedFadeIn())
        {
            return;
        }

        TutorialMgr tutoMgr = TutorialMgr.GetInstance;

        // Allowed steps are INVALID plus the P_BUTTON and JUMP steps; any other step during the
        // tutorial disables the button and ends the frame.
        bool isEnableState = tutoMgr.TutoState == TutorialMgr.STATE.INVALID;

        isEnableState = isEnableState ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_END;

        isEnableState = isEnableState ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_END;


        if (tutoMgr.Tutorial && !isEnableState)
        {
            m_btn.interactable = false;
            return;
        }

        if (Player.NowActionState() == Player.ACTION_STATE.CLEAR ||
              Player.NowActionState() == Player.ACTION_STATE.GAMEOVER)
        {
            return;
        }

        // カメラ移動の停止時にボタン非アクティブ化
        if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.STOP)
        {
            return;
        }

        // カメラ移動中に非アクティブ化
        if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.MOVE &&
            !m_rotateFlg)
        {
            m_btn.interactable = false;
            return;
        }

        // ステージ回転中に非アクティブ化
        if (Stage1.GetInstance.State == Stage1.STAGE_STATE.ROTATE &&
            !m_rotateFlg)
        {
            m_btn.interactable = false;
            return;
        }

        // 右回転・左回転のボタンが押されたらボタンをアクティブ化
        // カメラ回転ボタンが押せなくならない範囲としてチュートリアルで待機状態に変更してもボタンを押せるようになる
        if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.WAIT ||
            Stage1.GetInstance.State == Stage1.STAGE_STATE.NORMAL)
        {
            m_btn.interactable = true;
            m_btn.GetComponent<CanvasGroup>().alpha = 1.0f;

            // The image's own alpha is restored as well as the CanvasGroup alpha.
            var col = m_image.color;
            col.a = 1.0f;
            m_image.color = col;
        }


        // 回転させる
        if (Player.NowActionState() != Player.ACTION_STATE.ROTATE)
        {
            // The stage animates only while the player's action state is ROTATE, so a click that
            // set m_rotateFlg waits here until that state is reached.
            return;
        }

        if (m_rotateFlg)
        {
            m_btn.interactable = false;

            // m_count sums frame time and Slerp clamps at 1, so the 90-degree turn takes about one
            // second: at 30 fps, roughly 30 frames of 0.033 s.
            m_count += Time.deltaTime;

            Stage1.GetInstance.transform.rotation = Quaternion.Slerp(m_startQua, m_endQua, m_count);
            // With the player a child of the stage, a local rotation of inverse(stage) × saved
            // gives a world rotation of stage × inverse(stage) × saved = saved. The player
            // therefore keeps its facing while the stage turns.
            Player.GetInstance.transform.localRotation = Quaternion.Inverse(Stage1.GetInstance.transform.rotation) * m_playerRotation;
            // The emblems are handed the inverse of the current stage rotation each frame.
            EmblemMgr.GetInstance.LocalRotation(Quaternion.Inverse(Stage1.GetInstance.transform.rotation));

            if (m_count > 1.0f)
            {
                // On completion, everything PointerClick parented is released to the scene root,
                // gravity comes back on and the player is sent into its descending action.
                m_count = 0.0f;
                m_rotateFlg = false;

                // Player移動可、Stateがrotateから移るので座標も移るのに
                Player.GetInstance.transform.SetParent(null);
                Player.GetInstance.GetComponent<Rigidbody>().useGravity = true;
                Player.DescendingAction();

                // エンブレムにゴールがついている関係、細かく、この順でしたい
                EmblemMgr.GetInstance.SetParent(null);
                Goal.GetInstance.transform.SetParent(null);

                if (TutorialMgr.GetInstance.Tutorial)
                {
                    GameObject tutoObj;
                    // キューブと移動床
                    for (int i = 1; i < 5; ++i)
                    {
                        // These cubes must exist whenever the tutorial flag is set, since each
                        // found object is used without a null check.
                        tutoObj = GameObject.Find("TutoCube" + i);
                        tutoObj.transform.SetParent(null);
                    }

                    tutoObj = GameObject.Find("TutoCube4 (1)");
                    tutoObj.transform.SetParent(null);

                    for (int i = 0; i < m_tutoGoal.Length; ++i)
                    {
                        if (m_tutoGoal[i] == null)
                        {
                            continue;
                        }
                        m_tutoGoal[i].SetParent(null);
                    }
                }
              
            }
        }
    }

    public void PointerDown()
    {
        TutorialMgr tutoMgr = TutorialMgr.GetInstance;

        bool isEnableState = tutoMgr.TutoState == TutorialMgr.STATE.INVALID;

        isEnableState = isEnableState ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_END;

        isEnableState = isEnableState ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_END;


        if (tutoMgr.Tutorial && !isEnableState)
        {
            m_btn.interactable = false;
            return;
        }

        // A press on a disabled button leaves the sprite unchanged.
        if (!m_btn.interactable)
        {
            return;
        }

        // 回転中のステートであればボタンも非アクティブにする
        if (Player.NowActionState() != Player.ACTION_STATE.WAIT &&
            Player.NowActionState() != Player.ACTION_STATE.MOVE)
        {
            // Only a waiting or moving player may start a turn; any other action state disables
            // the button.
            m_btn.interactable = false;
            return;
        }

        m_image.sprite = m_rotateBackPushSprite;
    }

    public void PointerUp()
    {
        TutorialMgr tutoMgr = TutorialMgr.GetInstance;

        bool isEnableState = tutoMgr.TutoState == TutorialMgr.STATE.INVALID;

        isEnableState = isEnableState ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_END;

        isEnableState = isEnableState ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_END;


        if (tutoMgr.Tutorial && !isEnableState)
        {
            m_btn.interactable = false;
            return;
        }

        if (!m_btn.interactable)
        {
            return;
        }

        // 回転中のステートであればボタンも非アクティブにする
        if (Player.NowActionState() != Player.ACTION_STATE.WAIT &&
            Player.NowActionState() != Player.ACTION_STATE.MOVE)
        {
            m_btn.interactable = false;
            return;
        }

        // Puts back the normal sprite after the push sprite set in PointerDown.
        m_image.sprite = m_rotateBackSprite;
    }

    public void PointerClick()
    {
        if (!m_btn.interactable)
        {
            return;
        }

        // The normal sprite is restored before the remaining checks, so even a rejected click
        // clears the pushed look.
        m_image.sprite = m_rotateBackSprite;

        TutorialMgr tutoMgr = TutorialMgr.GetInstance;

        bool isEnableState = tutoMgr.TutoState == TutorialMgr.STATE.INVALID;

        isEnableState = isEnableState ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_END;

        isEnableState = isEnableState ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_END;


        if (tutoMgr.Tutorial && !isEnableState)
        {
            m_btn.interactable = false;
            return;
        }

        if (Player.NowActionState() == Player.ACTION_STATE.CLEAR ||
              Player.NowActionState() == Player.ACTION_STATE.GAMEOVER)
        {
            return;
        }

        // 回転中のステートであればボタンも非アクティブにする
        if (Player.NowActionState() != Player.ACTION_STATE.WAIT &&
            Player.NowActionState() != Player.ACTION_STATE.MOVE) 
        {
            m_btn.interactable = false;
            return;
        }

        // A new turn starts only while the stage is at rest and no turn is running, so repeated
        // clicks cannot stack.
        if (Stage1.GetInstance.State == Stage1.STAGE_STATE.NORMAL &&
            !m_rotateFlg)
        {
            SoundMgr.GetInstance.PlaySE("Main_SE_Rotation");

            Quaternion rot = Quaternion.identity;
            Vector3 angle = CameraMgr.GetInstance.transform.eulerAngles;
            // Only the camera's yaw is kept, so the tip axis stays horizontal however the camera
            // is pitched. For example, yaw 90 turns Vector3.right into (0, 0, -1), and the stage
            // turns 90 degrees about world -z.
            angle.x = 0;
            angle.z = 0;
            Quaternion yawRotation = Quaternion.Euler(angle);

            rot = Quaternion.AngleAxis(90, yawRotation * Vector3.right);
            m_startQua = Stage1.GetInstance.transform.rotation;
            // Multiplying on the left applies the turn in world space on top of the stage's
            // current rotation.
            m_endQua = rot * Stage1.GetInstance.transform.rotation;

            m_rotateFlg = true;

            Player.GetInstance.transform.SetParent(Stage1.GetInstance.transform);
            // The world rotation is saved after parenting and the local rotation is rebuilt from
            // it, so reparenting leaves the player's facing unchanged and gives Update the
            // rotation to hold.
            m_playerRotation = Player.GetInstance.transform.rotation;
            Player.GetInstance.transform.localRotation = Quaternion.Inverse(Stage1.GetInstance.transform.rotation) * m_playerRotation;
            // Gravity stays off during the turn and is switched on again when Update finishes.
            Player.GetInstance.GetComponent<Rigidbody>().useGravity = false;
            Player.RotateInit();
            // 先にやるとおかしくなる
            EmblemMgr.GetInstance.SetParent(Stage1.GetInstance.transform);
            Goal.GetInstance.transform.SetParent(Stage1.GetInstance.transform);

            if (TutorialMgr.GetInstance.Tutorial)
            {
                GameObject tutoObj;
                // キューブと移動床
                for (int i = 1; i < 5; ++i)
                {
                    tutoObj = GameObject.Find("TutoCube" + i);
                    tutoObj.transform.SetParent(Stage1.GetInstance.transform);
                }

                tutoObj = GameObject.Find("TutoCube4 (1)");
                tutoObj.transform.SetParent(Stage1.GetInstance.transform);

                for (int i = 0; i < m_tutoGoal.Length; ++i)
                {
                    if (m_tutoGoal[i] == null)
                    {
                        continue;
                    }
                    m_tutoGoal[i].SetParent(Stage1.GetInstance.transform);
                }
            }

            // Setting ROTATE also makes MapRotateButton close its direction buttons and cancel any
            // camera snap on its next Update.
            Stage1.GetInstance.State = Stage1.STAGE_STATE.ROTATE;
        }
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
    }
}
