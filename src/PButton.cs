/*
 * Drives the P button, which turns the camera to face the side of the cube the player is on, or to
 * a top view when the player is above it. PointerClick works out a start and end rotation and sets
 * m_moveFlg and the camera manager's state to MOVE. Update then slerps the camera over about one
 * second, sets the camera back to WAIT and, in the tutorial, moves on to the next step. Update
 * also decides each frame whether the button is interactable, from the tutorial step, player
 * action, camera state and stage state, while PointerDown and PointerUp swap the pressed sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// プッシュボタン
/// </summary>
public class PButton : ButtonBase, IPointerEnterHandler
{
    [SerializeField]
    private Image m_image;              //プッシュボタンのイメージ
    [SerializeField]
    private Sprite m_pButtonSprite;     //プッシュボタンのスプライト
    [SerializeField]
    private Sprite m_pPushButtonSprite; //押された時のスプライト

    /// <summary>
    /// Set by PointerClick and cleared by Update when the rotation ends; while it is true the
    /// button stays non-interactable.
    /// </summary>
    private bool m_moveFlg;         //カメラ移動フラグ
    private Quaternion m_startQua;  //開始クォータニオン
    private Quaternion m_endQua;    //終了クォータニオン
    /// <summary>
    /// Seconds into the current rotation, used directly as the Slerp fraction.
    /// </summary>
    private float m_count;          //経過時間
    private CameraMgr m_camera;     //カメラマネージャー

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Start()
    {
        base.Start();
        // m_btn is taken by path from the PButton object under BaseCanvas/Canvas, so it need not
        // be on this GameObject.
        GameObject obj = GameObject.Find("BaseCanvas/Canvas/PButton");         //検索

        m_btn = obj.GetComponent<Button>();                             //ボタン取得
        m_moveFlg = false;
        m_count = 0;
        m_camera = CameraMgr.GetInstance;
    }

    /// <summary>
    /// フレーム毎更新
    /// </summary>
    void Update()
    {
        //シーン移動終わってなければ処理しない
        if (!Fade.CompletedFadeIn()) { return; }

        //チュートリアルボタンが押せていいタイミングであるか
        TutorialMgr tuto = TutorialMgr.GetInstance;
        bool validFlg = false;
        // Unlike the pointer handlers, Update also allows P_ROTATE_END, the step PointerClick
        // switches to. Without it the running rotation could not finish and the tutorial could not
        // advance.
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.P_ROTATE || tuto.TutoState == TutorialMgr.STATE.P_ROTATE_END);
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.P_BUTTON || tuto.TutoState == TutorialMgr.STATE.P_BUTTON_END);
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.JUMP_START || tuto.TutoState == TutorialMgr.STATE.JUMP_END);
        if (tuto.Tutorial && !validFlg)
        {
            m_btn.interactable = false;
            return;
        }

        if (Player.NowActionState() == Player.ACTION_STATE.CLEAR ||
            Player.NowActionState() == Player.ACTION_STATE.GAMEOVER)
        {
            return;
        }

        //カメラが移動している場合はボタンを無効化
        if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.STOP)
        {
            // Returning here also skips the rotation block below, so a rotation in progress holds
            // its current angle while the camera is STOP.
            return;
        }
        else if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.MOVE
            && !m_moveFlg)
        {
            // This case falls through without returning; the rotation block below does nothing
            // because m_moveFlg is false.
            m_btn.interactable = false;
        }
        else if (Stage1.GetInstance.State == Stage1.STAGE_STATE.ROTATE && !m_moveFlg)
        {
            m_btn.interactable = false;
            return;
        }
        else if(CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.WAIT||
            Stage1.GetInstance.State == Stage1.STAGE_STATE.NORMAL)
        {
            // Reached while the camera waits or the stage is normal, and it needs a CanvasGroup on
            // the button. It can also fire during a rotation, but the block below turns the button
            // off again in the same frame.
            m_btn.interactable = true;              //アクティブ化
            m_btn.GetComponent<CanvasGroup>().alpha = 1;    //アルファ値初期化

        }
        //カメラが回転しているか
        if (m_moveFlg)
        {
            m_btn.interactable = false;             //非アクティブ化
            m_count += Time.deltaTime;
            // Slerp clamps its fraction to 0..1, so the last frame, with m_count just over 1,
            // lands exactly on m_endQua; at 60 fps this takes about 60 frames.
            CameraMgr.GetInstance.transform.rotation = Quaternion.Slerp(m_startQua, m_endQua, m_count);
            //一定時間で終了
            if (m_count > 1)
            {
                m_count = 0;
                m_moveFlg = false;
                m_camera.State = CameraMgr.CAMERA_STATE.WAIT;

                //チュートリアル
                if (tuto.Tutorial && tuto.TutoState == TutorialMgr.STATE.P_ROTATE_END)
                {
                    // Ends the P_ROTATE_END step. It shows the next tutorial panel, places its
                    // hand image at a fixed local position with alpha 0, and turns TutorialBG to
                    // the camera's final rotation before showing its sprite.
                    tuto.TutoState = TutorialMgr.STATE.MAP_LEFT_ROTATE_START;

                    TutorialCanvas.SetActive("TutorialBGImage4", true);
                    GameObject hand = GameObject.Find("TutorialCanvas").transform.Find("TutorialBGImage4").transform.Find("HandImage").gameObject;
                    hand.transform.localPosition = new Vector3(-116, -616, 0);
                    Color col = hand.GetComponent<Image>().color;
                    col.a = 0;
                    hand.GetComponent<Image>().color = col;
                    GameObject bg = GameObject.Find("TutorialBG");
                    bg.transform.rotation = Camera.main.transform.rotation;
                    bg.transform.Find("TutorialBGSprite").GetComponent<SpriteRenderer>().enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// ボタン上にポインタが重なる
    /// </summary>
    /// <param name="eventData">ポインタデータ</param>
    public void OnPointerEnter(PointerEventData pointerEventData)
    {

    }

    /// <summary>
    /// ボタン上からポインタが離れる
    /// </summary>
    /// <param name="eventData">ポインタデータ</param>
    public void OnPointerExit(PointerEventData pointerEventData)
    {

    }

    /// <summary>
    /// ボタン押下
    /// </summary>
    public void PointerDown()
    {
        //チュートリアルボタンが押せていいタイミングであるか
        TutorialMgr tuto = TutorialMgr.GetInstance;
        bool validFlg = false;
        // Only P_ROTATE is allowed here, not P_ROTATE_END, so pressing again during the tutorial
        // rotation disables the button.
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.P_ROTATE);
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.P_BUTTON || tuto.TutoState == TutorialMgr.STATE.P_BUTTON_END );
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.JUMP_START || tuto.TutoState == TutorialMgr.STATE.JUMP_END);
        if (tuto.Tutorial && !validFlg)
        {
            m_btn.interactable = false;
            return;
        }

        // This is checked after the tutorial gate, so a disallowed step disables the button even
        // if it was interactable.
        if (!m_btn.interactable) { return; }               //無効なら終了

        m_image.sprite = m_pPushButtonSprite;               //押された画像にする
    }

    /// <summary>
    /// ボタン開放
    /// </summary>
    public void PointerUp()
    {
        //チュートリアルボタンが押せていいタイミングであるか
        TutorialMgr tuto = TutorialMgr.GetInstance;
        bool validFlg = false;
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.P_ROTATE);
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.P_BUTTON || tuto.TutoState == TutorialMgr.STATE.P_BUTTON_END);
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.JUMP_START || tuto.TutoState == TutorialMgr.STATE.JUMP_END);
        if (tuto.Tutorial && !validFlg)
        {
            m_btn.interactable = false;
            return;
        }

        if (!m_btn.interactable) { return; }               //無効なら終了

        m_image.sprite = m_pButtonSprite;                  //プッシュボタンの画像にする
    }

    /// <summary>
    /// ボタンクリック
    /// </summary>
    public void PointerClick()
    {
        // Restoring the normal sprite first means a click never leaves the pushed sprite showing,
        // even when the tutorial or player checks below stop the click.
        if (!m_btn.interactable) { return; }               //無効なら終了

        m_image.sprite = m_pButtonSprite;                  //プッシュボタンの画像にする

        //チュートリアルボタンが押せていいタイミングであるか
        TutorialMgr tuto = TutorialMgr.GetInstance;
        bool validFlg = false;
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.P_ROTATE);
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.P_BUTTON || tuto.TutoState == TutorialMgr.STATE.P_BUTTON_END );
        validFlg |= (tuto.TutoState == TutorialMgr.STATE.JUMP_START || tuto.TutoState == TutorialMgr.STATE.JUMP_END);
        if (tuto.Tutorial)
        {
            if (!validFlg)
            {
                m_btn.interactable = false;
                return;
            }
            else
            {
                // Advances the tutorial before the player check below, so the step moves to
                // P_ROTATE_END even if no rotation then starts.
                if (tuto.TutoState == TutorialMgr.STATE.P_ROTATE)
                {
                    tuto.TutoState = TutorialMgr.STATE.P_ROTATE_END;
                    TutorialCanvas.SetActive("TutorialBGImage4", false);
                    GameObject.Find("TutorialBG").transform.Find("TutorialBGSprite").GetComponent<SpriteRenderer>().enabled = false;
                }
            }
            
        }

        // A finished or lost run gets only the sprite reset and the tutorial update, with no sound
        // and no camera move.
        if (Player.NowActionState() == Player.ACTION_STATE.CLEAR ||
            Player.NowActionState() == Player.ACTION_STATE.GAMEOVER)
        {
            return;
        }

        SoundMgr.GetInstance.PlaySE("Common_SE_Button");

        Vector3 playerPos = Player.GetInstance.GetPos();    //プレイヤー座標取得

        //上にいるならカメラを逆さに
        if (CheckUp(playerPos.y))
        {
            // Top view: the start is the current camera rotation, and the end keeps posUpAngle's x
            // and z but takes its y, the yaw, from the side angle that matches the way the
            // camera's up vector points.
            m_startQua = CameraMgr.GetInstance.transform.rotation;
            m_endQua = Quaternion.Euler(CameraMgr.CAMERA_MOVE.posUpAngle);

            m_moveFlg = true;
            m_camera.State = CameraMgr.CAMERA_STATE.MOVE;

            Vector3 camVec = Camera.main.transform.up;

            //カメラの向き
            if (Mathf.Abs(camVec.z) < Mathf.Abs(camVec.x))
            {
                Vector3 rotateVec = Vector3.zero;
                if (camVec.x > 0)
                {
                    Vector3 tmpVec = CameraMgr.CAMERA_MOVE.pos2Angle;
                    Vector3 tmpAngle = CameraMgr.CAMERA_MOVE.posUpAngle;
                    tmpAngle.y = tmpVec.y;
                    rotateVec = tmpAngle;

                }
                else
                {
                    Vector3 tmpVec = CameraMgr.CAMERA_MOVE.pos4Angle;
                    Vector3 tmpAngle = CameraMgr.CAMERA_MOVE.posUpAngle;
                    tmpAngle.y = tmpVec.y;
                    rotateVec = tmpAngle;
                }

                Quaternion toRot =
                    Quaternion.FromToRotation(CameraMgr.CAMERA_MOVE.posUp, CameraMgr.CAMERA_MOVE.posUp + Vector3.zero);

                m_endQua = toRot * Quaternion.Euler(rotateVec);
            }
            else
            {
                Vector3 rotateVec = Vector3.zero;
                if (camVec.z > 0)
                {
                    Vector3 tmpVec = CameraMgr.CAMERA_MOVE.pos1Angle;
                    Vector3 tmpAngle = CameraMgr.CAMERA_MOVE.posUpAngle;
                    tmpAngle.y = tmpVec.y;
                    rotateVec = tmpAngle;

                }
                else
                {
                    Vector3 tmpVec = CameraMgr.CAMERA_MOVE.pos3Angle;
                    Vector3 tmpAngle = CameraMgr.CAMERA_MOVE.posUpAngle;
                    tmpAngle.y = tmpVec.y;
                    rotateVec = tmpAngle;
                }
                Quaternion toRot =
                    Quaternion.FromToRotation(CameraMgr.CAMERA_MOVE.posUp, CameraMgr.CAMERA_MOVE.posUp + Vector3.zero);

                m_endQua = toRot * Quaternion.Euler(rotateVec);
            }
        }
        else
        {
            //プレイヤーが立っている面がどこにあるか判定
            Vector3[] cubeFacePos = new Vector3[4]
            {
                CameraMgr.CAMERA_MOVE.pos1,
                CameraMgr.CAMERA_MOVE.pos2,
                CameraMgr.CAMERA_MOVE.pos3,
                CameraMgr.CAMERA_MOVE.pos4
            };
            Vector3[] cubeFaceAngle = new Vector3[4]
            {
                CameraMgr.CAMERA_MOVE.pos1Angle,
                CameraMgr.CAMERA_MOVE.pos2Angle,
                CameraMgr.CAMERA_MOVE.pos3Angle,
                CameraMgr.CAMERA_MOVE.pos4Angle
            };

            // idx stays 0 when no face scores above 0, so pos1 is used. For example, a player at
            // the XZ origin has a dot of 0 with every face.
            int idx = 0;                        //回転に使用するベクトルインデックス
            float maxDot = 0.0f;                //プレイヤーと平行な面とプレイヤーが当たるベクトルの中で最も近い値
            bool edgeFlg = false;               //プレイヤーが下面の辺にいる

            //エッジにいるかどうか
            if (playerPos.x < -4.5f || playerPos.x > 4.5f)
            {
                if (playerPos.z < -4.5f || playerPos.z > 4.5f)
                {
                    // Set only when x and z are both outside ±4.5, that is, when the player is
                    // past two side boundaries at once.
                    edgeFlg = true;
                }
            }

            //ボタンで移動できるカメラ座標を探す
            //見つけるまでは半回転せず
            for (int i = 0; i < 4; ++i)
            {
                // Both vectors are flattened to the XZ plane, so the dot product measures how far
                // the player lies toward each face's direction regardless of height.
                Vector3 playerVec = playerPos;          //プレイヤー座標
                playerVec.y = 0.0f;                     //内積に不要なy成分を削除
                Vector3 cubeVec = cubeFacePos[i];       //面のベクトル
                cubeVec.y = 0.0f;                       //面のベクトルのy成分を削除

                float dotPro = Vector3.Dot(playerVec, cubeVec);        //内積計算

                //エッジにいる
                if (edgeFlg)
                {
                    //見つかったらその時点で終了
                    if (dotPro > 0.0f)
                    {
                        // At an edge two faces can score positive; the first one in pos1 to pos4
                        // order is taken.
                        idx = i;
                        break;
                    }
                }
                else
                {
                    //プレイヤーと反対側の面はスルー
                    if (dotPro < 0.0f) { continue; }

                    //最も大きい値かどうか
                    if (dotPro > maxDot)
                    {
                        // For example, a player XZ of (6, 2) against a face at XZ (10, 0) scores
                        // 60, beating a face at (0, 10) that scores 20. Ties keep the earlier face
                        // because the test is strictly greater.
                        maxDot = dotPro;     //保存
                        idx = i;                    //このフレームで使う値のインデックス
                    }
                }
            }

            // カメラ回転用の準備 ========================
            Vector3 rotateVec = new Vector3(0.0f, 10.0f, 0.0f);    //軸ベクトル

            m_startQua = CameraMgr.GetInstance.transform.rotation;
            // toRot turns the face position toward the same point raised by 10 on y. Because it is
            // multiplied on the left, it is applied on top of the face's own Euler orientation.
            Quaternion toRot =
                Quaternion.FromToRotation(cubeFacePos[idx], cubeFacePos[idx] + rotateVec);

            m_endQua = toRot * Quaternion.Euler(cubeFaceAngle[idx]);

            // Set last, once both rotations are ready, so the next Update starts the slerp from
            // m_count 0.
            m_moveFlg = true;
            m_camera.State = CameraMgr.CAMERA_STATE.MOVE;

        }
    }

    /// <summary>
    /// 上にいるかどうか
    /// </summary>
    /// <param name="in_playerY">プレイヤーY座標</param>
    /// <returns></returns>
    private bool CheckUp(float in_playerY)
    {
        // Above means strictly higher than 4.5 on y; 4.5 itself counts as not above.
        if (in_playerY <= 4.5f) { return false; }
        return true;
    }

    /// <summary>
    /// 下にいるかどうか
    /// </summary>
    /// <param name="in_playerY">プレイヤーY座標</param>
    /// <returns></returns>
    private bool CheckDown(float in_playerY)
    {
        // Below means strictly lower than -4.5 on y.
        if (in_playerY >= -4.5f) { return false; }
        return true;
    }

    /// <summary>
    /// 後ろにいるかどうか
    /// </summary>
    /// <param name="in_playerPos">プレイヤーポジション</param>
    /// <returns></returns>
    private bool CheckBack(Vector3 in_playerPos)
    {
        // True only when x and y are both within -4.5..4.5 and z is below -4.5.
        if (in_playerPos.x < -4.5f) { return false; }
        if (in_playerPos.x > 4.5f) { return false; }
        if (in_playerPos.y < -4.5f) { return false; }
        if (in_playerPos.y > 4.5f) { return false; }
        if (in_playerPos.z >= -4.5f) { return false; }
        return true;
    }

    /// <summary>
    /// 左にいるかどうか
    /// </summary>
    /// <param name="in_playerPos">プレイヤーポジション</param>
    /// <returns></returns>
    private bool CheckLeft(Vector3 in_playerPos)
    {

        // Horizontal dot test against pos2: any positive value counts as left, and zero or a
        // negative value does not.
        Vector3 playerPos = in_playerPos;
        playerPos.y = 0.0f;

        Vector3 leftPos = CameraMgr.CAMERA_MOVE.pos2;
        leftPos.y = 0.0f;

        float dotPro = Vector3.Dot(playerPos, leftPos);

        if (dotPro <= 0.0f) { return false; }
        return true;
    }

    /// <summary>
    /// 右にいるかどうか
    /// </summary>
    /// <param name="in_playerPos">プレイヤーポジション</param>
    /// <returns></returns>
    private bool CheckRight(Vector3 in_playerPos)
    {
        // Same test against pos4.
        Vector3 playerPos = in_playerPos;
        playerPos.y = 0.0f;

        Vector3 rightPos = CameraMgr.CAMERA_MOVE.pos4;
        rightPos.y = 0.0f;

        float dotPro = Vector3.Dot(playerPos, rightPos);

        if (dotPro <= 0.0f) { return false; }
        return true;
    }

    /// <summary>
    /// 手前にいるかどうか
    /// </summary>
    /// <param name="in_playerPos">プレイヤーポジション</param>
    /// <returns></returns>
    private bool CheckForward(Vector3 in_playerPos)
    {
        // Same test against pos3.
        Vector3 playerPos = in_playerPos;
        playerPos.y = 0.0f;

        Vector3 forwardPos = CameraMgr.CAMERA_MOVE.pos3;
        forwardPos.y = 0.0f;

        float dotPro = Vector3.Dot(playerPos, forwardPos);

        if (dotPro <= 0.0f) { return false; }
        return true;
    }
}
