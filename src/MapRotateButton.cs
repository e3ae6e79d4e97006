/*
 * Drives the map-rotate toggle button: one click opens four directional rotate buttons and snaps
 * the camera toward the nearest of six preset viewpoints, and the next click closes them again.
 * PointerClick picks the target rotation and raises m_revision. Update then slerps the camera over
 * about one second of frame time and returns the camera to WAIT. Each frame, Update also sets
 * interactability from the fade, tutorial step, player result, camera state and stage state, and
 * it resets everything when the stage starts rotating. The open flag and the snapped position are
 * static, so all instances share them and other code reads them through GetUnfold and
 * GetRevisedPos.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapRotateButton : ButtonBase
    , IPointerEnterHandler
{
    [SerializeField] public Sprite m_RotationSprite;
    [SerializeField] public Sprite m_RotationPushSprite;
    [SerializeField] public Sprite m_BackSprite;
    [SerializeField] public Sprite m_BackPushSprite;

    /// <summary>
    /// Flips on every accepted click; false picks the rotation push sprite on press, true picks the
    /// back push sprite.
    /// </summary>
    private bool m_btnFlg;

    // ボタンを押してるかどうか(カメラの回転が終わるまでの制限)
    private Image m_imageComponent;
    /// <summary>
    /// Sprite shown before a press; PointerDown saves it and PointerUp puts it back.
    /// </summary>
    private Sprite m_oldSprite;
    /// <summary>
    /// True while the four direction buttons are open; static and read through GetUnfold.
    /// </summary>
    private static bool m_unfoldFlg;
    /// <summary>
    /// Toggled on each accepted click: odd clicks open the menu and start a snap, even clicks close
    /// it.
    /// </summary>
    private static bool m_clickFlg;
    /// <summary>
    /// True while Update is slerping the camera toward m_endQua; it lets Update pass the
    /// camera-move and stage-rotate checks that would otherwise disable the button and return.
    /// </summary>
    private static bool m_revision;
    private Quaternion m_startQua;
    private Quaternion m_endQua;
    /// <summary>
    /// Slerp parameter, advanced by frame time; the snap ends once it exceeds 1.
    /// </summary>
    private float m_count;
    private static CameraMgr m_camera;
    private static Vector3 m_revisedPos; // 補正時の方向

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        // The button and image are looked up by this scene path, so the object must exist there
        // when Start runs.
        GameObject obj = GameObject.Find("BaseCanvas/Canvas/MapRotateButton");
        m_btn = obj.GetComponent<Button>();

        // The static state is reset here, so whichever instance starts last clears any open menu
        // or snap left over.
        m_unfoldFlg = false;
        m_clickFlg = false;
        m_revision = false;
        m_startQua = Quaternion.identity;
        m_endQua = Quaternion.identity;
        m_count = 0;
        m_camera = CameraMgr.GetInstance;
        m_revisedPos = Vector3.zero;

        m_imageComponent = obj.GetComponent<Image>();
        m_oldSprite = m_imageComponent.sprite;

        m_btnFlg = false;
    }

    private void Update()
    {
        // Nothing reacts until the fade-in has completed.
        if(!Fade.CompletedFadeIn())
        {
            return;
        }

        TutorialMgr tutoMgr = TutorialMgr.GetInstance;

        // Tutorial steps in which the button may be live; any other step during the tutorial
        // disables it and skips the rest of the frame.
        bool bTutoTrue = (tutoMgr.TutoState == TutorialMgr.STATE.MAP_ROTATE     ||
                        tutoMgr.TutoState == TutorialMgr.STATE.MAP_ROTATE_END   ||
                        tutoMgr.TutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE  ||
                        tutoMgr.TutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE_END);

        bTutoTrue = bTutoTrue ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_END;

        bTutoTrue = bTutoTrue ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_END;


        if (tutoMgr.Tutorial)
        {
            if (!bTutoTrue)
            {
                m_btn.interactable = false;
                return;
            }

            // At MAP_LEFT_ROTATE the button stays disabled, but the frame goes on, so a running
            // snap can still finish.
            if(tutoMgr.TutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE)
            {
                m_btn.interactable = false;
            }
        }


        // After a clear or game over the button freezes in whatever state it had.
        if(Player.NowActionState() == Player.ACTION_STATE.CLEAR ||
            Player.NowActionState() == Player.ACTION_STATE.GAMEOVER)
        {
            return;
        }

        // カメラ移動の停止時にボタン非アクティブ化
        if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.STOP)
        {
            return;
        }

        // ステージの回転中にボタン状態を元に戻す
        if (Stage1.GetInstance.State == Stage1.STAGE_STATE.ROTATE)
        {
            // A stage rotation, such as the one RotateBack's click starts, closes the menu and
            // cancels any snap. Because m_revision is cleared here, the stage-rotate check below
            // then disables the button and returns in this same frame.
            m_unfoldFlg = false;
            m_clickFlg = false;
            m_revision = false;
            m_startQua = Quaternion.identity;
            m_endQua = Quaternion.identity;
            m_count = 0;
            m_revisedPos = Vector3.zero;
            m_btnFlg = false;

            m_oldSprite = m_RotationSprite; // これを入れないとボタンの画像が生成された瞬間だけおかしくなる
            m_imageComponent.sprite = m_RotationSprite;
            MyCanvas.SetActive("RotateLeftButton", false);
            MyCanvas.SetActive("RotateFrontButton", false);
            MyCanvas.SetActive("RotateRightButton", false);
            MyCanvas.SetActive("RotateBackButton", false);
        }

        // カメラ移動中に非アクティブ化
        if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.MOVE &&
            !m_revision)
        {
            m_btn.interactable = false;
            return;
        }

        // ステージ回転中に非アクティブ化
        if (Stage1.GetInstance.State == Stage1.STAGE_STATE.ROTATE &&
            !m_revision)
        {
            m_btn.interactable = false;
            return;
        }

        // 重力回転・ステージの回転が完了したらボタンをアクティブ化
        // カメラ回転ボタンが押せなくならない範囲としてチュートリアルで待機状態に変更してもボタンを押せるようになる
        if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.WAIT ||
            Stage1.GetInstance.State == Stage1.STAGE_STATE.NORMAL)
        {
            // Either a waiting camera or a normal stage is enough to re-enable the button.
            m_btn.interactable = true;
            m_btn.GetComponent<CanvasGroup>().alpha = 1.0f;

            // 上記の理由によりここに条件を入れないと,左回転案内中にボタンが押せてしまう
            if (tutoMgr.Tutorial && 
                tutoMgr.TutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE)
            {
                m_btn.interactable = false;
            }
        }

        if (m_revision)
        {
            m_btn.interactable = false;

            // m_count grows by frame time and Slerp clamps its parameter to 0–1. At 60 fps (about
            // 0.0167 s per frame) the camera reaches m_endQua after roughly 60 frames, so the snap
            // takes about one second at any frame rate.
            m_count += Time.deltaTime;
            CameraMgr.GetInstance.transform.rotation = Quaternion.Slerp(m_startQua, m_endQua, m_count);

            // The snap ends only after m_count passes 1, so the last slerp used the full end
            // rotation. Returning the camera to WAIT lets the check above re-enable the button.
            if (m_count > 1.0f)
            {
                m_count = 0.0f;
                m_revision = false;
                m_camera.State = CameraMgr.CAMERA_STATE.WAIT;

                if (tutoMgr.Tutorial && 
                    tutoMgr.TutoState == TutorialMgr.STATE.MAP_ROTATE_END)
                {
                    // In the MAP_ROTATE_END step, the finished snap shows the next guidance panel
                    // and moves on to P_ROTATE_START. That step is not in the allowed list above,
                    // so from the next frame this button is disabled.
                    TutorialCanvas.SetActive("TutorialBGImage4", true);

                    // ボタンを押させるための手の矢印表示
                    GameObject hand = GameObject.Find("TutorialCanvas").transform.Find("TutorialBGImage4").transform.Find("HandImage").gameObject;
                    hand.transform.localPosition = new Vector3(-310, -850, 0);

                    // ここでフェードイン処理を行う
                    Color col = hand.GetComponent<Image>().color;
                    col.a = 0;
                    hand.GetComponent<Image>().color = col;

                    // チュートリアル背景を見えるようにする
                    GameObject tutoBG = GameObject.Find("TutorialBG");
                    // The backdrop takes the main camera's rotation so it lines up with the view
                    // after the snap.
                    tutoBG.transform.rotation = Camera.main.transform.rotation;
                    tutoBG.transform.Find("TutorialBGSprite").GetComponent<SpriteRenderer>().enabled = true;

                    tutoMgr.TutoState = TutorialMgr.STATE.P_ROTATE_START;
                }
            }
        }
    }

    public void OnClick()
    {
    }

    public void PointerDown()
    {
        TutorialMgr tutoMgr = TutorialMgr.GetInstance;

        // This list is narrower than Update's: MAP_ROTATE_END and the left-rotate steps are not
        // accepted here.
        bool bTutoTrue = (tutoMgr.TutoState == TutorialMgr.STATE.MAP_ROTATE);

        bTutoTrue = bTutoTrue ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_END;

        bTutoTrue = bTutoTrue ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_END;

        // Tutorialかつボタン押す前かそれ以降は無効
        if (tutoMgr.Tutorial && !bTutoTrue)
        {
            m_btn.interactable = false;
            return;
        }

        if (Player.NowActionState() == Player.ACTION_STATE.CLEAR ||
            Player.NowActionState() == Player.ACTION_STATE.GAMEOVER)
        {
            return;
        }

        if (!m_btn.interactable)
        {
            return;
        }

        // The current face is saved before the pressed look is applied.
        m_oldSprite = m_imageComponent.sprite;

        if (!m_btnFlg)
        {
            // m_btnFlg tells which face the button shows, so the matching pushed variant is used.
            m_imageComponent.sprite = m_RotationPushSprite;
        }
        else if (m_btnFlg)
        {
            m_imageComponent.sprite = m_BackPushSprite;
        }

    }

    public void Drag()
    {
        // ボタンを触った状態でスライド、触ってない状態でのスライド、チュートリアル中も
        // 処理には関係ない
        if (!m_btn.interactable)
        {
            return;
        }
    }

    public void PointerUp()
    {
        TutorialMgr tutoMgr = TutorialMgr.GetInstance;

        bool bTutoTrue = (tutoMgr.TutoState == TutorialMgr.STATE.MAP_ROTATE);

        bTutoTrue = bTutoTrue ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_END;

        bTutoTrue = bTutoTrue ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_END;

        // Tutorialかつボタン押す前かそれ以降は無効
        if (tutoMgr.Tutorial && !bTutoTrue)
        {
            m_btn.interactable = false;
            return;
        }

        if (Player.NowActionState() == Player.ACTION_STATE.CLEAR ||
            Player.NowActionState() == Player.ACTION_STATE.GAMEOVER)
        {
            return;
        }

        if (!m_btn.interactable)
        {
            return;
        }

        // Restores the sprite PointerDown saved last, or the one from Start if no press was ever
        // accepted.
        m_imageComponent.sprite = m_oldSprite;
    }

    public void PointerClick()
    {
        // This is checked first, so a click on a button Update has disabled changes nothing, not
        // even the tutorial step.
        if (!m_btn.interactable)
        {
            return;
        }

        TutorialMgr tutoMgr = TutorialMgr.GetInstance;

        bool bTutoTrue = (tutoMgr.TutoState == TutorialMgr.STATE.MAP_ROTATE);

        bTutoTrue = bTutoTrue ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.P_BUTTON_END;

        bTutoTrue = bTutoTrue ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_START ||
                    tutoMgr.TutoState == TutorialMgr.STATE.JUMP_END;


        if (tutoMgr.Tutorial)
        {
            if (!bTutoTrue)
            {
                m_btn.interactable = false;
                return;
            }

            // The click in the MAP_ROTATE step hides its guidance and advances to MAP_ROTATE_END,
            // which Update looks for when the snap finishes.
            if (tutoMgr.TutoState == TutorialMgr.STATE.MAP_ROTATE)
            {
                TutorialCanvas.SetActive("TutorialBGImage4", false);
                GameObject.Find("TutorialBG").transform.Find("TutorialBGSprite").GetComponent<SpriteRenderer>().enabled = false;

                tutoMgr.TutoState = TutorialMgr.STATE.MAP_ROTATE_END;
            }
        }

        if (Player.NowActionState() == Player.ACTION_STATE.CLEAR ||
            Player.NowActionState() == Player.ACTION_STATE.GAMEOVER)
        {
            return;
        }

        SoundMgr.GetInstance.PlaySE("Common_SE_Button");

        // 右回転・左回転ボタンの表示処理
        m_clickFlg = !m_clickFlg;

        // 回転時の補正
        if (m_clickFlg &&
            !m_revision)
        {
            // On opening, the Marker's Enable flag is cleared and a moving player's velocity is
            // zeroed before the snap is set up.
            m_unfoldFlg = true;
            Marker.GetInstance.Enable = false;

           if(Player.NowActionState() == Player.ACTION_STATE.MOVE)
            {
                Player.GetInstance.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }

            CameraMgr camera = CameraMgr.GetInstance;
            m_startQua = camera.GetQuaternion();

            // Indices 0–5 hold the six preset camera positions and 6–11 their Euler angles, so
            // entry i pairs with entry i + 6.
            Vector3[] vecQua = new Vector3[]
            {
                CameraMgr.CAMERA_MOVE.pos1,     CameraMgr.CAMERA_MOVE.pos2,     CameraMgr.CAMERA_MOVE.pos3,     CameraMgr.CAMERA_MOVE.pos4,     CameraMgr.CAMERA_MOVE.posUp,    CameraMgr.CAMERA_MOVE.posDown,
                CameraMgr.CAMERA_MOVE.pos1Angle,CameraMgr.CAMERA_MOVE.pos2Angle,CameraMgr.CAMERA_MOVE.pos3Angle,CameraMgr.CAMERA_MOVE.pos4Angle,CameraMgr.CAMERA_MOVE.posUpAngle,CameraMgr.CAMERA_MOVE.posDownAngle,
            };

            // 差が一番小さくなるものを選択 適応させるのは角度
            Vector3 endVec = new Vector3(9999, 9999, 9999);
            // Starts high so that the first candidate nearer than 9999 units replaces it; the loop
            // keeps the preset position closest to the camera.
            float difference = 9999.0f;
            Vector3 revisedPos = Vector3.zero;
            Vector3 revisedAngle = Vector3.zero;

            for (int i = 0; i < 6; i++)
            {
                Vector3 offset = vecQua[i] - camera.GetPos();
                float magnitude = offset.magnitude;
                if (magnitude < difference)
                {
                    difference = magnitude;
                    endVec = vecQua[i + 6];
                    revisedPos = vecQua[i];

                    // Side presets (0–3) use their own angle plus a small upward tilt. Top and
                    // bottom (4 and 5) get no tilt and take their yaw from a side angle instead.
                    if(i < 4)
                    {
                        revisedAngle = new Vector3(0, 10, 0);
                    }
                    else if(i == 4)
                    {
                        revisedAngle = Vector3.zero;

                        Vector3 up = Camera.main.transform.up; // 上方向
                        // The side angle is picked by the horizontal axis along which the camera's
                        // up vector leans most. For example, up = (0.8, 0, 0.2) gives |z| < |x|
                        // and x > 0, so the top view keeps posUpAngle's x and z and takes
                        // pos2Angle's y.
                        if (Mathf.Abs(up.z) < Mathf.Abs(up.x))
                        {
                            if (up.x > 0)
                            {
                                endVec = new Vector3(vecQua[10].x, vecQua[7].y, vecQua[10].z);
                            }
                            else
                            {
                                endVec = new Vector3(vecQua[10].x, vecQua[9].y, vecQua[10].z);
                            }
                        }
                        else
                        {
                            if (up.z > 0)
                            {
                                endVec = new Vector3(vecQua[10].x, vecQua[6].y, vecQua[10].z);
                            }
                            else
                            {
                                endVec = new Vector3(vecQua[10].x, vecQua[8].y, vecQua[10].z);
                            }
                        }

                    }
                    else if(i == 5)
                    {
                        revisedAngle = Vector3.zero;

                        // 上から見下ろした座標
                        Vector3 up = Camera.main.transform.up; // 上方向
                        // Same choice as for the top view, but with the side angles swapped. For
                        // example, up.x > 0 takes pos4Angle's y here instead of pos2Angle's, and
                        // up.z > 0 takes pos3Angle's instead of pos1Angle's.
                        if (Mathf.Abs(up.z) < Mathf.Abs(up.x))
                        {
                            if (up.x > 0)
                            {
                                endVec = new Vector3(vecQua[11].x, vecQua[9].y, vecQua[11].z);
                            }
                            else
                            {
                                endVec = new Vector3(vecQua[11].x, vecQua[7].y, vecQua[11].z);
                            }
                        }
                        else
                        {
                            if (up.z > 0)
                            {
                                endVec = new Vector3(vecQua[11].x, vecQua[8].y, vecQua[11].z);
                            }
                            else
                            {
                                endVec = new Vector3(vecQua[11].x, vecQua[6].y, vecQua[11].z);
                            }
                        }
                    }
                }
            }

            m_revisedPos = revisedPos;
            // FromToRotation from the position to the position shifted 10 units up tilts side
            // presets slightly. For top and bottom the offset is zero, rot is the identity, and
            // m_endQua is just Quaternion.Euler(endVec).
            Quaternion rot = Quaternion.FromToRotation(revisedPos, revisedPos + revisedAngle);
            m_endQua = rot * Quaternion.Euler(endVec);


            MyCanvas.SetActive("RotateLeftButton", true);
            MyCanvas.SetActive("RotateFrontButton", true);
            MyCanvas.SetActive("RotateRightButton", true);
            MyCanvas.SetActive("RotateBackButton", true);

            // Raising m_revision and putting the camera in MOVE hands the animation to Update,
            // which keeps the button disabled until the snap ends.
            m_revision = true;
            m_camera.State = CameraMgr.CAMERA_STATE.MOVE;

        }
        else if (!m_clickFlg)
        {
            // Closing only hides the four direction buttons; the camera stays where the last snap
            // left it.
            m_unfoldFlg = false;

            MyCanvas.SetActive("RotateLeftButton", false);
            MyCanvas.SetActive("RotateFrontButton", false);
            MyCanvas.SetActive("RotateRightButton", false);
            MyCanvas.SetActive("RotateBackButton", false);
        }

        // ボタンを押した直後にボタンを切り替える
        if (m_clickFlg)
        {
            // The face swaps right after the click: Back while the menu is open, Rotation once it
            // is closed.
            m_imageComponent.sprite = m_BackSprite;
            m_btnFlg = !m_btnFlg;
        }
        else
        {
            m_imageComponent.sprite = m_RotationSprite;
            m_btnFlg = !m_btnFlg;
        }
    }

    /// <summary>
    /// Lets other code ask, without an instance, whether the direction buttons are open.
    /// </summary>
    public static bool GetUnfold()
    {
        return m_unfoldFlg;
    }

    // 補正時にキャラクターの方向がわかるように向いた方向を返す
    public static Vector3 GetRevisedPos()
    {
        return m_revisedPos;
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
    }
}
