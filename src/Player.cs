/*
 * Runs a single player object as a state machine that advances in FixedUpdate. Static methods
 * called from other classes switch m_actionState, and on each physics tick the current state is
 * handed to the Control instance, which carries out the action. The one instance lives in the
 * static m_instance and is created either lazily by GetInstance or in Start. Most members read and
 * write through it rather than through this, so static calls need one of those to have run first.
 * Five MoveCol probes around the player are placed again every tick, and Ray tells each one
 * whether a Stage hit lies nearer than it does. Trigger callbacks handle tutorial cubes, emblems,
 * the goal and sliding onto a marker, and GameOver freezes the goal's animation and effects.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// プレイヤーのクラス
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// 行動状態
    /// </summary>
    public enum ACTION_STATE
    {
        /// <summary>
        /// 待機
        /// </summary>
        WAIT,

        /// <summary>
        /// 移動
        /// </summary>
        MOVE,

        /// <summary>
        /// ジャンプ開始
        /// </summary>
        JUMP_START,

        /// <summary>
        /// ジャンプアニメーション
        /// </summary>
        JUMP_ANIMATION,

        /// <summary>
        /// ジャンプ
        /// </summary>
        JUMP,

        /// <summary>
        /// 下降
        /// </summary>
        DESCENT,

        /// <summary>
        /// 着地
        /// </summary>
        LANDING,

        /// <summary>
        /// 回転の初期化
        /// </summary>
        ROTATE_INIT,

        /// <summary>
        /// 回転アニメーション
        /// </summary>
        ROTATE_ANIMATION,

        /// <summary>
        /// 回転の終了
        /// </summary>
        ROTATE_END,

        /// <summary>
        /// 回転
        /// </summary>
        ROTATE,

        /// <summary>
        /// クリア
        /// </summary>
        CLEAR,

        /// <summary>
        /// ゲームオーバー
        /// </summary>
        GAMEOVER
    }

    /// <summary>
    /// 壁判定用当たり判定の番号
    /// </summary>
    private enum COL_NO
    {
        /// <summary>
        /// The first four values index both m_moveCol and the rays built in Ray(), in the order
        /// left, forward, right, back, so ray i is always checked against probe i.
        /// </summary>
        LEFT,
        FORWARD,
        RIGHT,
        BACK,
        /// <summary>
        /// DIRECTION is index 4: it has a probe but no ray, and Ray() sets its Judgement to true on
        /// every tick.
        /// </summary>
        DIRECTION,

        /// <summary>
        /// NUM is 5, the probe count, and NUM - 1 is 4, the ray count.
        /// </summary>
        NUM
    }

    /// <summary>
    /// インスタンス
    /// </summary>
    private static Player m_instance = null;

    /// <summary>
    /// コントロールシステムのインスタンス
    /// </summary>
    private Control m_control;

    /// <summary>
    /// 壁判定用のオブジェクト
    /// </summary>
    private MoveCol[] m_moveCol;

    /// <summary>
    /// 剛体
    /// </summary>
    private Rigidbody m_rigidbody;

    /// <summary>
    /// 大きさ
    /// </summary>
    private Vector3 m_radius;

    /// <summary>
    /// 行動状態
    /// </summary>
    private ACTION_STATE m_actionState;

    /// <summary>
    /// 落下フラグ
    /// </summary>
    private static bool m_fallFlg;

    /// <summary>
    /// 目的地
    /// </summary>
    private static Vector3 m_targetPos;

    /// <summary>
    /// Animator
    /// </summary>
    private Animator m_animator;

    /// <summary>
    /// アニメ名
    /// </summary>
    private string m_animeName;
    /// <summary>
    /// 配置のためのY軸加算値
    /// </summary>
    private const float m_offsetPos = 0.517f;

    /// <summary>
    /// ふれあいの球体の判定
    /// </summary>
    private SphereCollider m_sphereCol;

    /// <summary>
    /// カプセルの判定
    /// </summary>
    private CapsuleCollider m_capsuleCol;

    /// <summary>
    /// The private constructor keeps other code from writing new Player(). Unity still creates the
    /// component when the prefab is instantiated.
    /// </summary>
    private Player() { }

    /// <summary>
    /// インスタンスのプロパティ
    /// </summary>
    public static Player GetInstance
    {
        // On first access this builds the instance from the player_Prefab3 resource, placed at the
        // stage's Player_Locator. Later calls return the cached one. The new object's own Start
        // runs afterwards, finds m_instance already set and does nothing, so setup happens once.
        get
        {
            // インスタンスがない場合エラーを防止するためにここでやっとく
            if (m_instance == null)
            {
                // プレファブのパス
                Object o = Resources.Load("Models/Player/player_Prefab3",typeof(Object));

                // Instantiate returns a copy, and the Player component is taken from that copy,
                // not from the loaded asset.
                GameObject obj = Instantiate(o) as GameObject;

                // コンポーネントを取得
                m_instance = obj.GetComponent<Player>();

                // Animatorの取得
                m_instance.m_animator = m_instance.GetComponentInChildren<Animator>();

                // 位置の設定
                Vector3 pos = Stage1.GetInstance.transform.Find("Player_Locator").position;

                // 配置のために加算
                pos.y += m_offsetPos;

                // 座標の設定
                m_instance.transform.position = pos;

                // Controlクラスのインスタンスを取得
                m_instance.m_control = Control.GetInstance;

                // 剛体の取得
                m_instance.m_rigidbody = m_instance.GetComponent<Rigidbody>();

                // ふれあいの球体の判定を取得
                m_instance.m_sphereCol = m_instance.GetComponent<SphereCollider>();

                // カプセルの判定を取得
                m_instance.m_capsuleCol = m_instance.transform.GetComponentInChildren<CapsuleCollider>();

                // 落下フラグを初期化
                m_fallFlg = false;

                // 目的地を初期化
                m_targetPos = Vector3.zero;

                // パーツの親を取得
                Transform parent = m_instance.transform.Find("pCube1");

                if (parent != null)
                {
                    // サイズの取得
                    m_instance.m_radius.x = parent.GetComponent<BoxCollider>().bounds.size.x * 0.5f;
                    m_instance.m_radius.y = parent.GetComponent<BoxCollider>().bounds.size.y * 0.5f;
                    m_instance.m_radius.z = parent.GetComponent<BoxCollider>().bounds.size.z * 0.5f;

                    m_instance.m_radius.x = 0.5f;
                    m_instance.m_radius.y = 0.5f;
                    m_instance.m_radius.z = 0.5f;
                }

                // m_radius is 0.4 on every axis when setup finishes, whichever path ran above. The
                // probe offsets here and in FixedUpdate are built on that value.
                m_instance.m_radius = new Vector3(0.4f, 0.4f, 0.4f);

                // 行動状態を初期化
                m_instance.m_actionState = ACTION_STATE.WAIT;

                // 壁判定用のオブジェクトを生成
                m_instance.m_moveCol = new MoveCol[(int)COL_NO.NUM];
               
                // Five separate copies of the moveCol prefab are made, one per COL_NO value below
                // NUM, so each side and the facing direction has its own probe.
                for (int i = 0; i < (int)COL_NO.NUM; i++)
                {
                    // プレハブを読み込む
                    MoveCol moveCol = Resources.Load("Models/Player/moveCol", typeof(MoveCol)) as MoveCol;
                    // プレハブから壁判定用のオブジェクトを生成
                    MoveCol col = Instantiate<MoveCol>(moveCol);
                    // リストに格納
                    m_instance.m_moveCol[i] = col;
                }

                // 座標を変数に格納
                pos = m_instance.GetPos();
                // GetPos took the 0.517 placement lift off the height, and this puts the raw
                // transform height back so the probes sit at the body's level.
                pos.y = m_instance.transform.position.y;

                // Here plus and plus2 are both 0.5, while FixedUpdate uses 0.5 and 0.4.
                float plus = 0.5f;
                float plus2 = 0.5f;       // 前方
                // 左の壁判定用のオブジェクトの位置を設定
                Vector3 moveColPos = pos;
                // These starting positions last only until the first FixedUpdate, which places all
                // five probes again from the current position.
                moveColPos.x = -m_instance.m_radius.x - plus;
                m_instance.m_moveCol[(int)COL_NO.LEFT].SetPos(moveColPos);
                // 前方の壁判定用のオブジェクトの位置を設定
                moveColPos = pos;
                moveColPos.z = m_instance.m_radius.z + plus2;
                m_instance.m_moveCol[(int)COL_NO.FORWARD].SetPos(moveColPos);
                // 右の壁判定用のオブジェクトの位置を設定
                moveColPos = pos;
                moveColPos.x = m_instance.m_radius.x - plus;
                m_instance.m_moveCol[(int)COL_NO.RIGHT].SetPos(moveColPos);
                // 後方の壁判定用のオブジェクトの位置を設定
                moveColPos = pos;
                moveColPos.z = -m_instance.m_radius.z - plus2;
                m_instance.m_moveCol[(int)COL_NO.BACK].SetPos(moveColPos);

                // 向いている方向
                Vector3 direction = m_instance.transform.forward;
                // Worked numbers: forward is scaled by 0.4 + 0.5 = 0.9 and then by 0.7 below,
                // which gives an offset of 0.63 units along forward, with the height taken from
                // pos.
                direction *= m_instance.m_radius.z + plus2;
                // 向いている方向の壁判定用のオブジェクトの位置を設定
                moveColPos = direction * 0.7f;
                moveColPos.y = pos.y;
                m_instance.m_moveCol[(int)COL_NO.DIRECTION].SetPos(moveColPos);
                // Only the DIRECTION probe gets DirectionFlg(true) and a 0.7 scale. FixedUpdate
                // never touches scale, so the smaller size stays.
                m_instance.m_moveCol[(int)COL_NO.DIRECTION].DirectionFlg(true);
                Vector3 scale = m_instance.m_moveCol[(int)COL_NO.DIRECTION].transform.localScale;
                scale *= 0.7f;
                m_instance.m_moveCol[(int)COL_NO.DIRECTION].transform.localScale = scale;
            }

            return m_instance;
        }
    }

    ~Player() { }

    /// <summary>
    /// プレイヤーの初期化
    /// </summary>
    void Start()
    {
        // インスタンスを生成していなければ生成
        if (m_instance == null)
        {
            // プレファブのパス
            Object o = Resources.Load("Models/Player/player_Prefab", typeof(Object));
            
            // Start runs on each Player object before its first frame, and it builds an instance
            // only if none exists yet. It differs from GetInstance in the prefab (player_Prefab),
            // the locator (player1) and where the Animator comes from (the root, not a child). The
            // copy's own Start then sees m_instance set and returns.
            GameObject obj = Instantiate(o) as GameObject;

            // コンポーネントを取得
            m_instance = obj.GetComponent<Player>();

            // Animatorの取得
            m_instance.m_animator = m_instance.GetComponent<Animator>();

            // 位置の設定
            Vector3 pos = Stage1.GetInstance.transform.Find("player1").position;

            // This is the same 0.517 lift that GetPos subtracts, so GetPos on the new instance
            // gives back the locator height.
            pos.y += m_offsetPos;

            // 座標の設定
            m_instance.transform.position = pos;

            // Controlクラスのインスタンスを取得
            m_instance.m_control = Control.GetInstance;

            // 剛体の取得
            m_instance.m_rigidbody = m_instance.GetComponent<Rigidbody>();

            // ふれあいの球体の判定を取得
            m_instance.m_sphereCol = m_instance.GetComponent<SphereCollider>();

            // カプセルの判定を取得
            m_instance.m_capsuleCol = m_instance.transform.GetComponentInChildren<CapsuleCollider>();

            // 落下フラグを初期化
            m_fallFlg = false;

            // 目的地を初期化
            m_targetPos = Vector3.zero;

            // パーツの親を取得
            Transform parent = m_instance.transform.Find("pCube1");

            if (parent != null)
            {
                // サイズの取得
                m_instance.m_radius.x = parent.GetComponent<BoxCollider>().bounds.size.x * 0.5f;
                m_instance.m_radius.y = parent.GetComponent<BoxCollider>().bounds.size.y * 0.5f;
                m_instance.m_radius.z = parent.GetComponent<BoxCollider>().bounds.size.z * 0.5f;

                m_instance.m_radius.x = 0.5f;
                m_instance.m_radius.y = 0.5f;
                m_instance.m_radius.z = 0.5f;
            }

            // As in GetInstance, the radius ends at 0.4 per axis, and the probe layout below
            // relies on it.
            m_instance.m_radius = new Vector3(0.4f, 0.4f, 0.4f);
            
            // 行動状態を初期化
            m_instance.m_actionState = ACTION_STATE.WAIT;

            // 壁判定用のオブジェクトを生成
            m_instance.m_moveCol = new MoveCol[(int)COL_NO.NUM];

            // Probe construction and layout match GetInstance, and the positions set here are
            // replaced on the first FixedUpdate.
            for (int i = 0; i < (int)COL_NO.NUM; i++)
            {
                // プレハブを読み込む
                MoveCol moveCol = Resources.Load("Models/Player/moveCol", typeof(MoveCol)) as MoveCol;
                // プレハブから壁判定用のオブジェクトを生成
                MoveCol col = Instantiate<MoveCol>(moveCol);
                // リストに格納
                m_instance.m_moveCol[i] = col;
            }

            // 座標を変数に格納
            pos = m_instance.GetPos();
            pos.y = m_instance.transform.position.y;

            float plus = 0.5f;
            float plus2 = 0.5f;       // 前方
            // 左の壁判定用のオブジェクトの位置を設定
            Vector3 moveColPos = pos;
            moveColPos.x = -m_instance.m_radius.x - plus;
            m_instance.m_moveCol[(int)COL_NO.LEFT].SetPos(moveColPos);
            // 前方の壁判定用のオブジェクトの位置を設定
            moveColPos = pos;
            moveColPos.z = m_instance.m_radius.z + plus2;
            m_instance.m_moveCol[(int)COL_NO.FORWARD].SetPos(moveColPos);
            // 右の壁判定用のオブジェクトの位置を設定
            moveColPos = pos;
            moveColPos.x = m_instance.m_radius.x - plus;
            m_instance.m_moveCol[(int)COL_NO.RIGHT].SetPos(moveColPos);
            // 後方の壁判定用のオブジェクトの位置を設定
            moveColPos = pos;
            moveColPos.z = -m_instance.m_radius.z - plus2;
            m_instance.m_moveCol[(int)COL_NO.BACK].SetPos(moveColPos);

            // 向いている方向
            Vector3 direction = m_instance.transform.forward;
            direction *= m_instance.m_radius.z + plus2;
            // 向いている方向の壁判定用のオブジェクトの位置を設定
            moveColPos = direction * 0.7f;
            moveColPos.y = pos.y;
            m_instance.m_moveCol[(int)COL_NO.DIRECTION].SetPos(moveColPos);
            m_instance.m_moveCol[(int)COL_NO.DIRECTION].DirectionFlg(true);
            Vector3 scale = m_instance.m_moveCol[(int)COL_NO.DIRECTION].transform.localScale;
            scale *= 0.7f;
            m_instance.m_moveCol[(int)COL_NO.DIRECTION].transform.localScale = scale;
        }
    }

    /// <summary>
    /// 行動の更新
    /// </summary>
    void FixedUpdate()
    {
        // フェード中かフェード終了後ならば
        if (Fade.DuringFadeOut() || Fade.CompletedFadeOut())
        {
            // While a fade is running or has finished, the player freezes: animation speed goes to
            // 0, velocity to zero and gravity off. No state dispatch, fall check or probe update
            // happens on these ticks.
            StopAnime();

            m_instance.m_rigidbody.velocity = Vector3.zero;
            m_instance.m_rigidbody.useGravity = false;

            // 抜ける
            return;
        }

        // 位置が-25以下ならば
        if (Player.GetInstance.GetPos().y <= -25f)
        {
            // ゲームオーバー
            GameOver();
        }

        // 行動状態がゲームオーバーならば
        if (m_instance.m_actionState == ACTION_STATE.GAMEOVER)
        {
            // 抜ける
            return;
        }

        // Reaching y ≤ -25 in GetPos terms (transform height minus 0.517) calls GameOver above,
        // and the GAMEOVER check then ends the tick. Each other state hands the work to Control.
        // JUMP_START, JUMP_ANIMATION and JUMP pass the stored m_targetPos. ROTATE_END has no case,
        // so in that state only the probes below are updated.
        switch (m_instance.m_actionState)
        {
            // 待機状態ならば
            case ACTION_STATE.WAIT:
                // 待機の動作を行う
                m_instance.m_control.WaitAction();
                break;

            // 移動状態ならば
            case ACTION_STATE.MOVE:
                // 移動の動作を行う
                m_instance.m_control.MoveAction();
                break;

            // ジャンプ開始状態ならば
            case ACTION_STATE.JUMP_START:
                // ジャンプ開始の動作を行う
                m_instance.m_control.JumpStartAction(m_targetPos);
                break;

            // ジャンプアニメーション状態ならば
            case ACTION_STATE.JUMP_ANIMATION:
                // ジャンプアニメーションの動作を行う
                m_instance.m_control.JumpAnimation(m_targetPos);
                break;

            // ジャンプ状態ならば
            case ACTION_STATE.JUMP:
                // ジャンプの動作を行う
                m_instance.m_control.JumpAction(m_targetPos);
                break;

            // 下降状態ならば
            case ACTION_STATE.DESCENT:
                // 下降の動作を行う
                m_instance.m_control.DescendingAction();
                break;

            // 着地状態ならば
            case ACTION_STATE.LANDING:
                // 着地の動作を行う
                m_instance.m_control.LandingAction();
                break;

            // 回転初期化状態ならば
            case ACTION_STATE.ROTATE_INIT:
                // 回転初期化の動作を行う
                m_instance.m_control.RotateInit();
                break;

            // 回転のアニメーション
            case ACTION_STATE.ROTATE_ANIMATION:
                // 回転のアニメーションを行う
                m_instance.m_control.RotateAnimation();
                break;

            // 回転状態ならば
            case ACTION_STATE.ROTATE:
                // 回転の動作を行う
                m_instance.m_control.RotateAction();
                break;

            // クリア状態ならば
            case ACTION_STATE.CLEAR:
                // クリアの動作を行う
                m_instance.m_control.ClearAction();
                break;
                
        }

        // 座標を取得
        Vector3 pos = m_instance.transform.position;
        // Unlike GetPos, pos keeps the raw transform height.
        pos.y = m_instance.transform.position.y;

        float plus = 0.5f;
        float plus2 = 0.4f;       // 前方
        // Worked numbers: with m_radius at 0.4, plus1X = plus1Z = 0.4 + 0.5 + 0.4 = 1.3. A player
        // at (2, 1, 5) gets probes at x 0.7 and 3.3 (left, right) and z 6.3 and 3.7 (forward,
        // back), all at height 1. These offsets run along world axes and ignore the player's
        // rotation.
        float plus1X = m_instance.m_radius.x + plus + plus2;
        float plus1Z = m_instance.m_radius.z + plus + plus2;
        // 左の壁判定用のオブジェクトの位置を設定
        Vector3 moveColPos = pos;
        moveColPos.x += -plus1X;
        m_instance.m_moveCol[(int)COL_NO.LEFT].SetPos(moveColPos);
        // 前方の壁判定用のオブジェクトの位置を設定
        moveColPos = pos;
        moveColPos.z += plus1Z;
        m_instance.m_moveCol[(int)COL_NO.FORWARD].SetPos(moveColPos);
        // 右の壁判定用のオブジェクトの位置を設定
        moveColPos = pos;
        moveColPos.x += plus1X;
        m_instance.m_moveCol[(int)COL_NO.RIGHT].SetPos(moveColPos);
        // 後方の壁判定用のオブジェクトの位置を設定
        moveColPos = pos;
        moveColPos.z += -plus1Z;
        m_instance.m_moveCol[(int)COL_NO.BACK].SetPos(moveColPos);

        // 向いている方向
        Vector3 direction = m_instance.transform.forward;
        // The facing probe follows rotation instead: it sits 0.5 units along transform.forward,
        // with its height reset to the player's.
        direction *= plus;
        // 向いている方向の壁判定用のオブジェクトの位置を設定
        moveColPos = pos + direction;
        moveColPos.y = pos.y;
        m_instance.m_moveCol[(int)COL_NO.DIRECTION].SetPos(moveColPos);

        // レイを判定
        m_instance.Ray();

        // The order matters. Ray measures distances to the probe positions just set, and only
        // after that is each probe told to Move with its new Judgement.
        for (int i = 0; i < (int)COL_NO.NUM; i++)
        {
            // 移動
            m_instance.m_moveCol[i].Move();
        }
    }

    /// <summary>
    /// 待機状態フラゥ
    /// </summary>
    public static void WaitAction()
    {
        // While m_fallFlg is set, a request to wait is ignored, so a jump or descent can't be cut
        // short. Setting the flag false through FallFlg, or a fresh setup, lets the state change
        // again.
        if (m_fallFlg)
        {
            return;
        }
        // 待機状態に変更
        m_instance.m_actionState = ACTION_STATE.WAIT;
    }

    /// <summary>
    /// 移動状態フラグ
    /// </summary>
    public static void MoveAction()
    {
        // This uses the same fall guard as WaitAction, so movement can't start in mid-air.
        if (m_fallFlg)
        {
            return;
        }
        // 移動状態に変更
        m_instance.m_actionState = ACTION_STATE.MOVE;
    }

    /// <summary>
    /// ジャンプ開始状態フラグ
    /// </summary>
    /// <param name="in_targetPos">目的地</param>
    public static void JumpStartAction(Vector3 in_targetPos)
    {
        // The target keeps its x and z but takes the player's current height, so the jump aims
        // level with the start. Setting m_fallFlg here locks out WaitAction and MoveAction until
        // the flag is cleared, and the Run bool is turned off before JUMP_START begins.
        m_targetPos = in_targetPos;
        // 現在の位置に高さを設定
        m_targetPos.y = m_instance.transform.position.y;

        // 落下フラグを立てる
        m_fallFlg = true;

        SetAnime("Run", false);

        // ジャンプ開始状態に変更
        m_instance.m_actionState = ACTION_STATE.JUMP_START;
    }

    /// <summary>
    /// ジャンプアニメーション状態フラグ
    /// </summary>
    public static void JumpAnimationAction()
    {
        // ジャンプアニメーション状態に変更
        m_instance.m_actionState = ACTION_STATE.JUMP_ANIMATION;
    }

    /// <summary>
    /// ジャンプ状態フラグ
    /// </summary>
    /// <param name="in_targetPos">目的地</param>
    public static void JumpAction(Vector3 in_targetPos)
    {
        // ジャンプ状態に変更
        m_instance.m_actionState = ACTION_STATE.JUMP;
    }

    /// <summary>
    /// 下降状態フラグ
    /// </summary>
    public static void DescendingAction()
    {
        // 落下フラグを立てる
        m_fallFlg = true;
        // 下降状態に変更
        
        m_instance.m_actionState = ACTION_STATE.DESCENT;
    }

    /// <summary>
    /// 着地状態フラグ
    /// </summary>
    public static void LandingAction()
    {
        // 着地状態に変更
        m_instance.m_actionState = ACTION_STATE.LANDING;
    }

    /// <summary>
    /// 回転初期化状態フラグ
    /// </summary>
    public static void RotateInit()
    {
        // 回転初期化状態に変更
        m_instance.m_actionState = ACTION_STATE.ROTATE_INIT;
    }

    /// <summary>
    /// 回転のアニメーション
    /// </summary>
    public static void RotateAnimation()
    {
        // Unlike RotateAction, this only changes the state and leaves the collider sizes alone.
        m_instance.m_actionState = ACTION_STATE.ROTATE_ANIMATION;
    }

    /// <summary>
    /// 回転状態フラグ
    /// </summary>
    public static void RotateAction()
    {
        // Entering ROTATE shrinks the sphere trigger to radius 0 and sets the child capsule radius
        // to 3. ExpandingSphereCollider regrows the sphere only while the Rolling animation plays.
        m_instance.m_sphereCol.radius = 0f;
        m_instance.CapsuleColRadius(3f);

        // 回転状態に変更
        m_instance.m_actionState = ACTION_STATE.ROTATE;
    }

    /// <summary>
    /// 現在の行動状態の取得
    /// </summary>
    /// <returns>行動状態</returns>
    public static ACTION_STATE NowActionState()
    {
        // This reads the singleton's state, so it throws if neither GetInstance nor Start has
        // created the instance.
        return m_instance.m_actionState;
    }

    /// <summary>
    /// ゲームオーバー
    /// </summary>
    public static void GameOver()
    {
        // Plays the game-over BGM with true as the second argument, where the goal path passes
        // false. It then switches the state and stops the camera.
        SoundMgr.GetInstance.PlayBGM("Main_BGM_Gameover",true);
        // ゲームオーバー状態に変更
        m_instance.m_actionState = ACTION_STATE.GAMEOVER;

        // カメラを動かないように設定
        CameraMgr.GetInstance.State = CameraMgr.CAMERA_STATE.STOP;

                // Sets speed 0 on the goal's twist and twist (1) animators and on the twist (1)
                // child found under each of them. This halts their motion without disabling the
                // objects.
                Goal.GetInstance.transform.Find("twist").GetComponent<Animator>().speed = 0;
              Goal.GetInstance.transform.Find("twist (1)").GetComponent<Animator>().speed = 0;
                
        // アニメーションを停止
        Animator anim = Goal.GetInstance.transform.Find("twist").GetComponent<Animator>();
        anim.speed = 0f;
        
        anim = Goal.GetInstance.transform.Find("twist").transform.Find("twist (1)").GetComponent<Animator>();
        anim.speed = 0f;

        anim = Goal.GetInstance.transform.Find("twist (1)").GetComponent<Animator>();
        anim.speed = 0f;

        anim = Goal.GetInstance.transform.Find("twist (1)").transform.Find("twist (1)").GetComponent<Animator>();
        anim.speed = 0f;

        // The goal's particle system is paused rather than stopped, so its particles stay frozen
        // where they are.
        GameObject particle = Goal.GetInstance.GetParticle();
        ParticleSystem particleS = particle.GetComponent<ParticleSystem>();
        particleS.Pause();

        // ゲーム状態を変更
        GameState.State = GameState.STATE.GAMEOVER;
    }

    /// <summary>
    /// 落下フラグのプロパティ
    /// </summary>
    public static bool FallFlg
    {
        // Clearing the flag through this setter lets WaitAction and MoveAction change the state
        // again.
        set
        {
            // 落下フラグをセットする
            m_fallFlg = value;
        }

        get
        {
            // 落下フラグを返す
            return m_fallFlg;
        }
    }

    /// <summary>
    /// レイを飛ばして判定
    /// </summary>
    private void Ray()
    {
        // 自分の座標を取得
        Vector3 pos = m_instance.transform.position;

        // 左、後、右、前のレイ
        Vector3 hitPos, hitNormal;
        // Four rays, one per side, are indexed like m_moveCol. They use world directions to match
        // the axis-aligned side probes.
        Ray[] rays = new Ray[(int)COL_NO.NUM - 1];
        rays[(int)COL_NO.LEFT] = new Ray(pos, Vector3.left);
        rays[(int)COL_NO.FORWARD] = new Ray(pos, Vector3.forward);
        rays[(int)COL_NO.RIGHT] = new Ray(pos, Vector3.right);
        rays[(int)COL_NO.BACK] = new Ray(pos, Vector3.back);

        // ステージのタグ
        string stageLayerName = "Stage";

        for (int i = 0; i < (int)COL_NO.NUM - 1; i++)
        {

            // When the ray reports a hit for Stage, the probe is held (Judgement false) if the
            // wall is closer than the probe. For example, a probe 1.3 away and a wall 1.0 away
            // give false, while a wall 1.5 away gives true. With no hit, the probe may move.
            if (RayColl.Ray(rays[i], stageLayerName, out hitPos, out hitNormal))
            {
                // マーカーまでの距離
                Vector3 dis = m_instance.m_moveCol[i].transform.position - m_instance.transform.position;
                // 壁までの距離
                Vector3 wallDis = hitPos - m_instance.transform.position;

                // 見やすくするため絶対値計算を行う
                // マーカーまでの距離の絶対値
                float disMag = Mathf.Abs(dis.magnitude);
                // 壁までの距離の絶対値
                float wallDisMag = Mathf.Abs(wallDis.magnitude);

                // 壁までの距離がマーカーまでの距離より短ければ
                if (wallDisMag < disMag)
                {
                    // 動かないように設定
                    m_instance.m_moveCol[i].Judgement = false;
                }
                else
                {
                    // 動くように設定
                    m_instance.m_moveCol[i].Judgement = true;
                }
            }
            else
            {
                // 動くように設定
                m_instance.m_moveCol[i].Judgement = true;
            }
        }

        m_instance.m_moveCol[(int)COL_NO.DIRECTION].Judgement = true;
    }

    /// <summary>
    /// 座標取得処理
    /// </summary>
    /// <returns>プレイヤーの座標</returns>
    public Vector3 GetPos()
    {
        // 座標配置処理でY軸に+0.517fしているので調整するため
        Vector3 pos = transform.position;
        // Subtracts the 0.517 lift added at placement. For example, a transform height of 1.517
        // returns 1.0.
        pos.y -= m_offsetPos;
        return pos;
    }

    /// <summary>
    /// トリガーにふれた時の動作
    /// </summary>
    /// <param name="other">当たった相手のコライダー</param>
    private void OnTriggerEnter(Collider other)
    {
        // Tutorial cubes count only while the tutorial is on and the collider is tagged Tutorial,
        // and each cube acts only in its matching TutorialMgr state by hiding its goal object,
        // found by name. TutoCube1 advances the state to MARKER_END itself, while the other cubes
        // open the message dialog instead.
        if (TutorialMgr.GetInstance.Tutorial && other.gameObject.tag == "Tutorial")
        {
            if (other.gameObject.name == "TutoCube1")
            {
                if (TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.MARKER)
                {
                    TutorialGoal tg = GameObject.Find("TutoGoalPrefab1").GetComponent<TutorialGoal>();

                    tg.gameObject.SetActive(false);

                    TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.MARKER_END;
                }
            }
            else if (other.gameObject.name == "TutoCube2")
            {
                if (TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.MAP_ROTATE_START)
                {
                    TutorialGoal tg = GameObject.Find("TutoGoalPrefab2").GetComponent<TutorialGoal>();

                    tg.gameObject.SetActive(false);
                    BaseCanvas.SetActive("MessageCanvas", true);
                    MesCanvas.OpenMesDialog();
                }
            }
            else if(other.gameObject.name == "TutoCube3")
            {
                if (TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.P_BUTTON_START)
                {
                    // TutoCube3 also disables its own BoxCollider, so that collider raises no
                    // further trigger enters.
                    other.GetComponent<BoxCollider>().enabled = false;
                    TutorialGoal tg = GameObject.Find("TutoGoalPrefab4").GetComponent<TutorialGoal>();

                    tg.gameObject.SetActive(false);
                    BaseCanvas.SetActive("MessageCanvas", true);
                    MesCanvas.OpenMesDialog();
                }
            }
            else if (other.gameObject.name == "TutoCube4" || other.gameObject.name == "TutoCube4 (1)")
            {
                if (TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.JUMP_START)
                {
                    TutorialGoal tg = GameObject.Find("TutoGoalPrefab3").GetComponent<TutorialGoal>();

                    tg.gameObject.SetActive(false);
                    BaseCanvas.SetActive("MessageCanvas", true);
                    MesCanvas.OpenMesDialog();
                }
            }

        }

        // エンブレムならば
        if (other.gameObject.tag == "Emblem")
        {
            // The Emblem and Goal checks run whether or not the tutorial branch above matched. The
            // Emblem component sits on the collider's parent, and the count goes through GameMgr
            // by reading it, adding one and writing it back.
            SoundMgr.GetInstance.PlaySE("Main_SE_Emblem");
            other.transform.parent.GetComponent<Emblem>().Direct();

            // 獲得したエンブレムの数を増やす
            int num = GameMgr.GetInstance.EmblemNum;
            num++;
            GameMgr.GetInstance.EmblemNum = num;

            // ふれあい判定を無効にする
            SphereCollider sphereCol = other.GetComponent<SphereCollider>();
            // Disabling the emblem's sphere stops it from entering again, so each emblem is
            // counted once.
            sphereCol.enabled = false;

        }

        // ゴールならば
        else if (other.gameObject.tag == "Goal")
        {
            // Reaching the goal switches to CLEAR, which FixedUpdate then passes to
            // Control.ClearAction. It also stops the camera and both twist animators, sets the
            // time-scale flag and stores Timer.GetTime in GameMgr.
            SoundMgr.GetInstance.PlayBGM("Main_BGM_Clear", false);
            // クリア状態に変更
            m_instance.m_actionState = ACTION_STATE.CLEAR;

            // カメラを動かないように設定
            CameraMgr.GetInstance.State = CameraMgr.CAMERA_STATE.STOP;

            // アニメーションを停止
            Goal.GetInstance.transform.Find("twist").GetComponent<Animator>().speed = 0f;

            Goal.GetInstance.transform.Find("twist (1)").GetComponent<Animator>().speed = 0f;

            // ゲーム状態を変更
            GameState.State = GameState.STATE.CLEAR;

            // ゲームオーバー、クリア時のタイムスケールのフラグを立てる
            GameScene.timeScaleFlg = true;

            // ゲームマネージャーに時間情報を格納
            GameMgr.GetInstance.Time = Timer.GetTime;
        }
    }

    /// <summary>
    /// トリガーにふれた時の動作
    /// </summary>
    /// <param name="other">当たった相手のコライダー</param>
    void OnTriggerStay(Collider other)
    {
        // マーカーならば
        if (other.gameObject.tag == "Marker")
        {
            // This runs on every physics step while the player overlaps a Marker. In CLEAR it only
            // stops the watcher, and in any state other than WAIT or MOVE it also hides the
            // marker.
            if (m_instance.m_actionState == ACTION_STATE.CLEAR)
            {
                StopCoroutine("OneFrameWait");

                return;
            }
            if (m_instance.m_actionState != ACTION_STATE.WAIT && m_instance.m_actionState != ACTION_STATE.MOVE)
            {
                // マーカーを非表示にする
                Marker.GetInstance.Enable = false;

                StopCoroutine("OneFrameWait");

                return;
            }
            

            // 自分の座標を取得
            Vector3 pos = m_instance.transform.position;
            // マーカーの座標を取得
            Vector3 posMarker = Marker.GetInstance.transform.position;

            // 自分の座標をマーカーの座標にちょっとずつ変更する
            Vector3 vec = Vector3.MoveTowards(pos, posMarker, 0.01f);

            // 座標の格納
            m_instance.transform.position = vec;

            // 剛体の速度を止める
            m_instance.m_rigidbody.velocity = Vector3.zero;

            // Each overlapping step moves the player at most 0.01 units toward the marker and
            // cancels its velocity, which is 0.5 units per second at a 0.02 s fixed step.
            // Restarting OneFrameWait by name keeps one watcher running. The string form of
            // StopCoroutine stops only coroutines started by string, and that is how this one is
            // started.
            StopCoroutine("OneFrameWait");
            StartCoroutine("OneFrameWait");
        }
    }

    /// <summary>
    /// 1フレーム後の処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator OneFrameWait()
    {
        // Loops once per frame until the player leaves MOVE or reaches the marker, hiding the
        // marker in both cases. If the state is WAIT, it ends on its first pass.
        while (true)
        {

            // 行動状態が移動ではないならば
            if (m_instance.m_actionState != ACTION_STATE.MOVE)
            {
                // マーカーを非表示にする
                Marker.GetInstance.Enable = false;

                // ループから抜ける
                break;
            }

            // The check tests whether two 0.2-wide squares overlap, that is, whether x and z are
            // each within 0.2 of the marker, ignoring height. For example, player x 1.0 and marker
            // x 1.15 give left 0.9 < 1.25 and right 1.1 > 1.05, so x passes. On arrival it calls
            // WaitAction, which does nothing while m_fallFlg is set.
            Vector3 pTmp = m_instance.transform.position;
            Vector3 mTmp = Marker.GetInstance.transform.position;
            float left = pTmp.x - 0.1f;
            float front = pTmp.z + 0.1f;
            float right = pTmp.x + 0.1f;
            float back = pTmp.z - 0.1f;
            if (left < mTmp.x + 0.1f
                && right > mTmp.x - 0.1f
                && back < mTmp.z + 0.1f
                && front > mTmp.z - 0.1f)
            {
                // 剛体の速度を止める
                m_instance.m_rigidbody.velocity = Vector3.zero;

                // マーカーを非表示にする
                Marker.GetInstance.Enable = false;
                // 待機状態に変更
                WaitAction();
                
                // ループから抜ける
                break;
            }
            // 1フレーム待つ


            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// アニメ再生フラグプロパティ
    /// </summary>
    /// <param name="in_name">アニメ名</param>
    /// <param name="in_flg">フラグ</param>
    public static void SetAnime(string in_name,bool in_flg)
    {
        // Sets a bool parameter on the Animator; JumpStartAction uses this to turn Run off.
        m_instance.m_animator.SetBool(in_name, in_flg);
    }

    /// <summary>
    /// 次のアニメ名プロパティ
    /// </summary>
    /// <param name="in_name">アニメ名</param>
    public static void SetAnime(string in_name)
    {
        // 現在と同じアニメならば
        if (in_name == m_instance.m_animeName)

            // 抜ける
            return;

        // A call with the same name as the last one is ignored, so a trigger fires again only
        // after a different name has been set. m_animeName starts null, so the first non-null name
        // always fires.
        m_instance.m_animeName = in_name;

        m_instance.m_animator.SetTrigger(in_name);
    }

    /// <summary>
    /// Animatorから現在のアニメ情報を返す
    /// </summary>
    /// <returns>現在のアニメ情報</returns>
    public static AnimatorStateInfo CurrentAnimatorStateInfo()
    {
        // 現在のアニメ情報を返す
        return m_instance.m_animator.GetCurrentAnimatorStateInfo(0);
    }

    /// <summary>
    /// アニメーションを停止する
    /// </summary>
    public static void StopAnime()
    {
        // Speed 0 freezes the Animator in place. FixedUpdate calls this on every faded tick, and
        // the early return makes repeat calls do nothing.
        if (m_instance.m_animator.speed == 0f)
        {
            return;
        }
        // アニメーションを停止
        m_instance.m_animator.speed = 0f;
    }

    /// <summary>
    /// ふれあいの球体を膨らませる
    /// </summary>
    public static void ExpandingSphereCollider()
    {
        // ローリングアニメーションでなければ
        if (!CurrentAnimatorStateInfo().IsName("Rolling"))
        {
            return;
        }

        // ローリングアニメーションの進捗状況(0.0f～1.0f)
        float progress = m_instance.m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

        SphereCollider sc = m_instance.m_sphereCol;

        // 膨らんだ状態の半径のサイズ
        const float EXPANDING_SIZE = 0.5f;

        // Outside the Rolling state the sphere keeps its current radius. Inside it, the radius
        // grows with normalizedTime: 0.6 of the way through the clip gives 0.3, and from 1.0 on it
        // is capped at 0.5.
        sc.radius = progress * EXPANDING_SIZE;

        // 半径が既定サイズを超えたら
        if (sc.radius >= EXPANDING_SIZE)
        {
            // 既定サイズにする
            sc.radius = EXPANDING_SIZE;
        }
    }

    /// <summary>
    /// カプセルの当たり判定の半径を変更する
    /// </summary>
    /// <param name="in_radius">半径</param>
    public void CapsuleColRadius(float in_radius)
    {
        // This writes through m_instance, so it changes the singleton's capsule even when called
        // on another Player.
        m_instance.m_capsuleCol.radius = in_radius;
    }

    /// <summary>
    /// Only during the Landing animation is the capsule radius set, to 28 times normalizedTime, so
    /// 14 halfway through the clip. There is no cap, so it keeps growing if the state's time passes
    /// 1.
    /// </summary>
    public void ExpandingCapsuleCollider()
    {
            // 着地のアニメーションならば
        if (m_instance.m_animator.GetCurrentAnimatorStateInfo(0).IsName("Landing"))
        {
            // アニメーションに合わせて徐々にサイズを大きくしていく
            m_instance.m_capsuleCol.radius = 28f * m_instance.m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
    }

    public float CapsuleRadius
    {
        get
        {
            // Reports the singleton's child capsule radius, for example 3 after RotateAction.
            return m_instance.m_capsuleCol.radius;
        }
    }
}
