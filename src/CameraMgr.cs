/*
 * Turns a camera rig around the world origin from touch input. One-finger drags orbit it about the
 * main camera's up and right axes, and a two-finger move rolls it about its local Z axis by
 * TouchMgr.AngularDiff. Update reads input only after the fade-in has finished; the STOP state
 * ignores all input, and any state other than WAIT blocks drags and rolls. While the tutorial
 * runs, TutorialMgr's state decides which gestures take effect, and this code moves some tutorial
 * steps forward. On release, a touch that never moved is reported to Marker and MoveCol as a tap.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraMgr : MonoBehaviour {

    //方向指定用定数定義
    public class CAMERA_MOVE {
        /*基本はぐるぐる*/
        public static Vector3 pos1 = new Vector3(0f, 10f, -20.5f);          //1（手前過ぎる）
        /// <summary>
        /// Points 20.5 units from the origin on each side and above and below, with the four side
        /// points raised to height 10.
        /// </summary>
        public static Vector3 pos2 = new Vector3(-20.5f, 10f, 0);
        public static Vector3 pos3 = new Vector3(0f, 10f, 20.5f);
        public static Vector3 pos4 = new Vector3(20.5f, 10f, 0);
        public static Vector3 posUp = new Vector3(0f, 20.5f, 0f);
        public static Vector3 posDown = new Vector3(0f, -20.5f, 0f);

        /// <summary>
        /// Euler angles matching pos1 to posDown in order; each one faces the origin from its
        /// matching position.
        /// </summary>
        public static Vector3 pos1Angle = new Vector3(0, 0, 0);
        public static Vector3 pos2Angle = new Vector3(0, 90f, 0);
        public static Vector3 pos3Angle = new Vector3(0, 180f, 0);
        public static Vector3 pos4Angle = new Vector3(0, -90f, 0);
        public static Vector3 posUpAngle = new Vector3(90f, 180f, 0);
        public static Vector3 posDownAngle = new Vector3(-90f, 180f, 0);
    }

    static CameraMgr m_instance;

    //カメラの状態定数
    public enum CAMERA_STATE {
        /// <summary>
        /// WAIT accepts drags and rolls, MOVE blocks them like any non-WAIT state, and STOP makes
        /// Update return at once.
        /// </summary>
        WAIT,
        MOVE,
        STOP,
    }

    //メンバ変数
    private CAMERA_STATE m_state;

    /// <summary>
    /// True from touch-down until the touch moves; on release it tells Marker and MoveCol whether
    /// the touch was a tap.
    /// </summary>
    private bool m_rayFlg;
    /// <summary>
    /// Set on the first move of a touch and cleared on release; while set, the one-finger block
    /// orbits the rig.
    /// </summary>
    private bool m_moveFlgX;
    private bool m_moveFlgY;
    /// <summary>
    /// Main camera object. Its up and right axes serve as the orbit axes, while the rig that turns
    /// is this component's own transform.
    /// </summary>
    private GameObject m_camera;
    private Vector2 m_oldTouch;
    private Vector2 m_nowTouch;
    /// <summary>
    /// Drag delta of the current frame; each unit becomes 0.1 degree of orbit.
    /// </summary>
    private Vector2 m_moveDir;
    /// <summary>
    /// +1 when the "Camera" option is 1, otherwise -1; it multiplies every orbit angle to flip the
    /// drag direction.
    /// </summary>
    private float m_invert;


    //インスタンス
    public static CameraMgr GetInstance
    {
        get
        {
            // Finds the object named "Camera" on first use, resets input state and aims the main
            // camera at the origin.
            if (m_instance == null)
            {
                
                m_instance = GameObject.Find("Camera").GetComponent<CameraMgr>();
                m_instance.m_moveFlgX = false;
                m_instance.m_moveFlgY = false;
                m_instance.m_camera = Camera.main.gameObject;
                //マップ方向に視線を向ける処理
                m_instance.m_camera.transform.LookAt(new Vector3(0f, 0f, 0f));
                m_instance.m_rayFlg = false;
                m_instance.m_state = CAMERA_STATE.WAIT;
                m_instance.m_oldTouch = new Vector2(0f, 0f);
                m_instance.m_nowTouch = new Vector2(0f, 0f);
                m_instance.m_moveDir = new Vector2(0f, 0f);
                // Only stage 1's prefab turns the rig 180 degrees about Y; Start does not repeat
                // this turn.
                if (StageMgr.GetInstance.NowStagePath.Contains("stage1/stage1Prefab")) {
                    Vector3 rot = m_instance.transform.localEulerAngles;
                    rot.y += 180;
                    m_instance.transform.localEulerAngles = rot;
                }
                if(UserData.GetInstance.GetOptionData("Camera") == 1) {
                    m_instance.m_invert = 1;
                } else {
                    m_instance.m_invert = -1;
                }
                
            }
            return m_instance;
        }
    }

    // Use this for initialization
    void Start() {
        // Repeats the getter's reset except the stage 1 turn. It needs m_instance already set
        // through GetInstance.
        m_instance.m_moveFlgX = false;
        m_instance.m_moveFlgY = false;
        m_instance.m_camera = Camera.main.gameObject;
        //マップ方向に視線を向ける処理
        m_instance.m_camera.transform.LookAt(new Vector3(0f, 0f, 0f));
        m_instance.m_rayFlg = false;
        m_instance.m_state = CAMERA_STATE.WAIT;
        m_instance.m_oldTouch = new Vector2(0f, 0f);
        m_instance.m_nowTouch = new Vector2(0f, 0f);
        m_instance.m_moveDir = new Vector2(0f, 0f);
        if (UserData.GetInstance.GetOptionData("Camera") == 1) {
            m_instance.m_invert = 1;
        } else {
            m_instance.m_invert = -1;
        }
    }

    // Update is called once per frame
    void Update() {

        // Nothing responds to touch until the fade panel has fully opened.
        if(Fade.CompletedFadeIn() == false) {
            return;
        }

        //カメラがいじれない時は何かしらのSTOP状態なのでおしまい
        if (m_instance.m_state == CAMERA_STATE.STOP) { return; }

        // Most checks in this loop read touch 0 on every pass; only the two-finger check uses
        // index i.
        for (int i = 0; i < TouchMgr.TOUCH_MAX; i++)
        {
            // With no touch, a false tap flag is pushed so Marker and MoveCol treat nothing as
            // tapped.
            if(TouchMgr.Get(0) == null) {
                m_instance.m_rayFlg = false;
                //RayFlgをリセットする。
                Marker.GetInstance.SetFlg(m_instance.m_rayFlg);
                MoveCol.RayFlg = m_instance.m_rayFlg;
                continue;
            }

            //タッチが行われた直後
            if (TouchMgr.GetAction(0) == TOUCH_ACTION.DOWN)
            {
                // A new touch counts as a tap until it moves.
                m_instance.m_rayFlg = true;
            }

            //タッチしている間Action取ればいい
            else if (TouchMgr.GetAction(0) == TOUCH_ACTION.STATIONARY)
            {
                //移動量を0にしておく
                m_instance.m_moveDir = Vector3.zero;
            }

            //タッチが移動された場合
            else if (TouchMgr.GetAction(0) == TOUCH_ACTION.MOVE)
            {
                //カメラが移動状態にある時はおしまい
                if (m_instance.m_state != CAMERA_STATE.WAIT)
                {
                    // Return, not continue, skips the rest of Update, including the orbit below,
                    // while the camera is not in WAIT or TouchMgr.Margin is set.
                    return;
                }
                if (TouchMgr.Margin)
                {
                    return;
                }
                // On the first move frame of a touch the X delta is negated; later frames use it
                // as it is. A delta of 5 gives -5 on the first frame, then 5. Y uses the delta
                // unchanged in both branches.
                if (m_instance.m_moveFlgX == false)
                {
                    m_instance.m_nowTouch.x = TouchMgr.GetTouchX();
                    m_instance.m_moveDir.x = -TouchMgr.GetDeltaTouchX();
                }
                else
                {
                    m_instance.m_nowTouch.x = TouchMgr.GetTouchX();
                    m_instance.m_moveDir.x = TouchMgr.GetDeltaTouchX();
                }
                m_instance.m_moveFlgX = true;


                if (m_instance.m_moveFlgY == false)
                {
                    m_instance.m_nowTouch.y = TouchMgr.GetTouchY();
                    m_instance.m_moveDir.y = TouchMgr.GetDeltaTouchY();
                }
                else
                {
                    m_instance.m_nowTouch.y = TouchMgr.GetTouchY();
                    m_instance.m_moveDir.y = TouchMgr.GetDeltaTouchY();
                }
                m_instance.m_moveFlgY = true;

                //MarginにTouch処理を任せる
                if (TouchMgr.Margin)
                {
                    //移動を終了する
                    m_instance.m_rayFlg = true;
                }
                else
                {
                    // A drag cancels the tap unless TouchMgr.Margin is set.
                    m_instance.m_rayFlg = false;
                }
            }

            //タッチが終了した場合
            else if (TouchMgr.GetAction(0) == TOUCH_ACTION.UP)
            {
                // Releasing stops the orbit and drops the leftover delta so the rig does not keep
                // turning.
                m_instance.m_moveFlgX = false;
                m_instance.m_moveFlgY = false;
                m_instance.m_moveDir = new Vector2(0f, 0f);
                // Only a touch that stayed a tap is forwarded. The tutorial steps listed below
                // leave the flags alone, since the tutorial handles those taps itself.
                if (m_instance.m_rayFlg)
                {
                    if (TutorialMgr.GetInstance.Tutorial)
                    {
                        TutorialMgr.STATE state = TutorialMgr.GetInstance.TutoState;
                        bool chkTouch = state == TutorialMgr.STATE.MOVE || state == TutorialMgr.STATE.ROTATE;
                        chkTouch = chkTouch || state == TutorialMgr.STATE.MAP_ROTATE;
                        chkTouch = chkTouch || state == TutorialMgr.STATE.P_ROTATE;
                        chkTouch = chkTouch || state == TutorialMgr.STATE.MAP_LEFT_ROTATE;
                        chkTouch = chkTouch || state == TutorialMgr.STATE.P_BUTTON;
                        if (chkTouch)
                        {
                            //このタイミングでRayFlgをいじってはいけない
                        }
                        else
                        {
                            //RayFlgをリセットする。
                            Marker.GetInstance.SetFlg(m_instance.m_rayFlg);
                            MoveCol.RayFlg = m_instance.m_rayFlg;
                        }
                    }
                    else
                    {
                        //RayFlgをリセットする。
                        Marker.GetInstance.SetFlg(m_instance.m_rayFlg);
                        MoveCol.RayFlg = m_instance.m_rayFlg;
                    }
                }

                // Ending the move step aligns the tutorial background with the camera, shows the
                // third hint image and moves on to the rotate step.
                if (TutorialMgr.GetInstance.Tutorial && TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.MOVE_END)
                {
                    Quaternion angle = Camera.main.transform.rotation;
                    GameObject objBg = GameObject.Find("TutorialBG");
                    objBg.transform.rotation = angle;
                    objBg.transform.Find("TutorialBGSprite").GetComponent<SpriteRenderer>().enabled = true;
                    TutorialCanvas.SetActive("TutorialBGImage3", true);
                    TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.ROTATE;
                }
            }

            //タッチ（指２本）
            if (TouchMgr.Get(0) != null)
            {
                // A roll needs a second touch, touch i moving, exactly two touches and the camera
                // in WAIT.
                if (TouchMgr.Get(1) != null && TouchMgr.GetAction(i) == TOUCH_ACTION.MOVE)
                {
                    //回転ハンドル展開中だったら回さない
                    if (m_instance.m_state != CAMERA_STATE.WAIT)
                    {
                        return;
                    }

                    if (Input.touchCount == 2)
                    {
                        //チュートリアル中
                        if (TutorialMgr.GetInstance.Tutorial)
                        {
                            TutorialMgr.STATE state = TutorialMgr.GetInstance.TutoState;
                            // chkTouch is true for every tutorial state outside the listed rotate,
                            // button and jump states; those states skip the roll with continue.
                            bool chkTouch = state != TutorialMgr.STATE.ROTATE && state != TutorialMgr.STATE.ROTATE_END;
                            chkTouch = chkTouch && state != TutorialMgr.STATE.MAP_ROTATE_START;
                            chkTouch = chkTouch && state != TutorialMgr.STATE.MAP_ROTATE_END && state != TutorialMgr.STATE.P_BUTTON_START;
                            chkTouch = chkTouch && state != TutorialMgr.STATE.P_BUTTON_END && state != TutorialMgr.STATE.JUMP_START;
                            chkTouch = chkTouch && state != TutorialMgr.STATE.JUMP_END;
                            //実装予定のないチュートリアル回転の場合
                            if (chkTouch)
                            {
                                continue;
                            }
                            //実装予定のある回転の場合
                            else
                            {
                                // In the ROTATE step, a single roll completes it: the hint image
                                // and sprite are hidden, and the state passes through ROTATE_END
                                // to MAP_ROTATE_START in the same frame.
                                if (TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.ROTATE)
                                {
                                    //アイコン展開中だったら回さない
                                    if (!MapRotateButton.GetUnfold())
                                    {
                                        // AngularDiff is applied in degrees about the rig's local Z
                                        // axis.
                                        m_instance.transform.Rotate(0, 0, TouchMgr.AngularDiff, Space.Self);
                                        TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.ROTATE_END;
                                        TutorialCanvas.SetActive("TutorialBGImage3", false);
                                        GameObject objBg = GameObject.Find("TutorialBG");
                                        objBg.transform.Find("TutorialBGSprite").GetComponent<SpriteRenderer>().enabled = false;
                                        TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.MAP_ROTATE_START;
                                    }
                                }
                                else
                                {
                                    //アイコン展開中だったら回さない
                                    if (!MapRotateButton.GetUnfold())
                                    {
                                        // Other allowed tutorial states roll freely, unless the
                                        // map rotate button's icons are unfolded.
                                        m_instance.transform.Rotate(0, 0, TouchMgr.AngularDiff, Space.Self);
                                    }
                                }
                            }
                        }
                        //通常回転の場合
                        else
                        {
                            //アイコン展開中だったら回さない
                            if (!MapRotateButton.GetUnfold())
                            {
                                // Outside the tutorial, a roll is applied on every moving frame
                                // unless the icons are unfolded.
                                m_instance.transform.Rotate(0, 0, TouchMgr.AngularDiff, Space.Self);
                            }
                        }
                    }
                }
            }
        }

        //スマートフォンならタッチ（指1本）。上下左右回転のみに対応
        if (Input.touchCount == 1)
        {
            //回転が行われている場合
            if (m_instance.m_moveFlgX)
            {
                //アイコン展開中だったら回さない
                if (!MapRotateButton.GetUnfold())
                {
                    // During the tutorial, chkTouch is true for states outside the marker, map
                    // rotate, player rotate and button states; the MOVE state orbits once and
                    // completes its step.
                    if (TutorialMgr.GetInstance.Tutorial)
                    {
                        TutorialMgr.STATE state = TutorialMgr.GetInstance.TutoState;
                        bool chkTouch = state != TutorialMgr.STATE.INVALID;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MARKER_START && state != TutorialMgr.STATE.MARKER;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MARKER_END && state != TutorialMgr.STATE.MOVE_START;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MAP_ROTATE;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MAP_ROTATE_END && state != TutorialMgr.STATE.P_ROTATE_START;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.P_ROTATE && state != TutorialMgr.STATE.P_ROTATE_END;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MAP_LEFT_ROTATE_START && state != TutorialMgr.STATE.MAP_LEFT_ROTATE;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MAP_LEFT_ROTATE_END;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.P_BUTTON;
                        if (state == TutorialMgr.STATE.MOVE)
                        {
                            // A 20-pixel horizontal delta gives 2 degrees. With m_invert at -1 the
                            // rig turns -2 degrees about the camera's up axis through the origin.
                            float angle = m_instance.m_moveDir.x * 0.1f;
                            Vector3 axis = m_instance.m_camera.transform.up;
                            m_instance.transform.RotateAround(Vector3.zero, axis, angle * m_instance.m_invert); //1フレーム目の移動量
                            m_instance.m_oldTouch.x = m_instance.m_nowTouch.x;

                            TutorialCanvas.SetActive("TutorialBGImage2", false);
                            GameObject objBg = GameObject.Find("TutorialBG");
                            objBg.transform.Find("TutorialBGSprite").GetComponent<SpriteRenderer>().enabled = false;
                            TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.MOVE_END;
                        }
                        else if (chkTouch)
                        {
                            float angle = m_instance.m_moveDir.x * 0.1f;
                            Vector3 axis = m_instance.m_camera.transform.up;
                            m_instance.transform.RotateAround(Vector3.zero, axis, angle * m_instance.m_invert); //1フレーム目の移動量
                            m_instance.m_oldTouch.x = m_instance.m_nowTouch.x;

                            // Keeps the tutorial background turned with the camera while the orbit
                            // changes the view.
                            if (state == TutorialMgr.STATE.ROTATE || state == TutorialMgr.STATE.MAP_ROTATE)
                            {
                                GameObject objBg = GameObject.Find("TutorialBG");
                                objBg.transform.rotation = Camera.main.transform.rotation;
                            }
                        }
                    }
                    else
                    {
                        // Outside the tutorial, every frame of a drag orbits the rig, unless the
                        // icons are unfolded.
                        float angle = m_instance.m_moveDir.x * 0.1f;
                        Vector3 axis = m_instance.m_camera.transform.up;
                        m_instance.transform.RotateAround(Vector3.zero, axis, angle * m_instance.m_invert); //1フレーム目の移動量
                        m_instance.m_oldTouch.x = m_instance.m_nowTouch.x;
                    }
                }
            }

            //回転が行われている場合
            if (m_instance.m_moveFlgY)
            {
                //アイコン展開中だったら回さない
                if (!MapRotateButton.GetUnfold())
                {
                    // The vertical orbit mirrors the horizontal one, using the camera's right axis
                    // and a negated Y delta.
                    if (TutorialMgr.GetInstance.Tutorial)
                    {
                        TutorialMgr.STATE state = TutorialMgr.GetInstance.TutoState;
                        bool chkTouch = state != TutorialMgr.STATE.INVALID;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MARKER_START && state != TutorialMgr.STATE.MARKER;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MARKER_END && state != TutorialMgr.STATE.MOVE_START;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MAP_ROTATE;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MAP_ROTATE_END && state != TutorialMgr.STATE.P_ROTATE_START;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.P_ROTATE && state != TutorialMgr.STATE.P_ROTATE_END;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MAP_LEFT_ROTATE_START && state != TutorialMgr.STATE.MAP_LEFT_ROTATE;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.MAP_LEFT_ROTATE_END;
                        chkTouch = chkTouch && state != TutorialMgr.STATE.P_BUTTON;
                        if (state == TutorialMgr.STATE.MOVE)
                        {
                            // A Y delta of 10 gives -1 degree, then m_invert flips its sign; about
                            // the right axis this tilts the rig up or down over the origin.
                            float angle = -m_instance.m_moveDir.y * 0.1f;
                            Vector3 axis = m_instance.m_camera.transform.right;
                            m_instance.transform.RotateAround(Vector3.zero, axis, angle * m_instance.m_invert); //1フレーム目の移動量
                            m_instance.m_oldTouch.y = m_instance.m_nowTouch.y;

                            TutorialCanvas.SetActive("TutorialBGImage2", false);
                            GameObject objBg = GameObject.Find("TutorialBG");
                            objBg.transform.Find("TutorialBGSprite").GetComponent<SpriteRenderer>().enabled = false;
                            TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.MOVE_END;
                        }
                        else if (chkTouch)
                        {
                            float angle = -m_instance.m_moveDir.y * 0.1f;
                            Vector3 axis = m_instance.m_camera.transform.right;
                            m_instance.transform.RotateAround(Vector3.zero, axis, angle * m_instance.m_invert); //1フレーム目の移動量
                            m_instance.m_oldTouch.y = m_instance.m_nowTouch.y;

                            if (state == TutorialMgr.STATE.ROTATE || state == TutorialMgr.STATE.MAP_ROTATE)
                            {
                                GameObject objBg = GameObject.Find("TutorialBG");
                                objBg.transform.rotation = Camera.main.transform.rotation;
                            }
                        }
                    }
                    else
                    {
                        float angle = -m_instance.m_moveDir.y * 0.1f;
                        Vector3 axis = m_instance.m_camera.transform.right;
                        m_instance.transform.RotateAround(Vector3.zero, axis, angle * m_instance.m_invert); //1フレーム目の移動量
                        m_instance.m_oldTouch.y = m_instance.m_nowTouch.y;
                    }
                }
            }
        }
    }

    //カメラの状態取得用
    public CAMERA_STATE State {
        // Setting any state other than WAIT blocks drags and rolls, and STOP blocks all camera
        // input.
        get {
            return m_instance.m_state;
        }
        set {
            m_instance.m_state = value;
        }
    }

    //カメラのpos取得用
    public Vector3 GetPos() {
        // Reads the main camera object rather than the rig, so it includes any offset of the
        // camera inside the rig.
        return m_instance.m_camera.transform.position;
    }

    //カメラの角度取得用
    public Quaternion GetQuaternion() {
        return m_instance.m_camera.transform.rotation;
    }
}
