/*
 * Drives the player's physical movement as a lazily created singleton: waiting, running toward a
 * marker, jumping onto a target point, descending, landing and rolling, each step handing control
 * back to Player. A jump launches one ballistic impulse computed from a fixed apex height above
 * the start, then waits until the body is within 0.1 of the target in X and Z before descending.
 * During a plain fall, a separate "FallCapsule" body is placed where a downward ray hits and grows
 * to a 0.5 sphere while the player is held over it. The flags m_fall, m_descentFlg, m_jump,
 * m_passingFlg and m_resetFallColRadius carry this sequence across calls, and LandingAction clears
 * the jump flags once the animator reaches "Wait".
 */
using UnityEngine;

/// <summary>
/// プレイヤーの共通処理とシングルトン
/// </summary>
public class Control : MonoBehaviour
{
    //
    // 変数
    //

    /// <summary>自身のインスタンス</summary>
	private static Control m_instance = null;

    /// <summary>フラグ　ジャンプ・落下アニメーションを終了した時に一度だけtrue</summary>
    private bool m_descentFlg = false;
    /// <summary>フラグ　ジャンプ時に使用</summary>
    private bool m_jump = false;
    /// <summary>フラグ　落下時に使用</summary>
    private bool m_fall = false;

    /// <summary>プレイヤーのRigidbody</summary>
    private Rigidbody m_playerRigidbody = default;

    /// <summary>初期クォータニオン</summary>
    private Quaternion m_startQua = default;
    /// <summary>後のクォータニオン</summary>
    private Quaternion m_endQua = default;
    /// <summary>カウント</summary>
    private float m_count = default;

    //フォールカプセルコライダー

    /// <summary>落下時に使用するカプセル用ゲームオブジェクト</summary>
    private GameObject m_fallCapsuleColObj = null;
    /// <summary>落下時に使用するカプセル用Rigidbody</summary>
    private Rigidbody m_fallCapsuleColRB = null;
    /// <summary>落下時に使用するカプセルコライダー</summary>
    private CapsuleCollider m_fallCapsuleCol = null;
    /// <summary>カプセル用半径</summary>
    private float m_fallColRadius = default;
    /// <summary>フォールカプセルの半径を戻すフラグ</summary>
    private bool m_resetFallColRadius = default;
    /// <summary>落下地点のレイを貫通してくるので使用するフラグ　一度だけ設定したらtrue</summary>
    private bool m_passingFlg = default;

    //
    // 関数
    //

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private Control()
    {
    }

    /// <summary>
    /// 自身のインスタンス取得関数
    /// </summary>
    public static Control GetInstance
    {
        get
        {
            // The first access creates both the Control object and the fall capsule; later
            // accesses return the cached instance.
            if (m_instance == null)
            {
                var obj = new GameObject("Control");
                m_instance = obj.AddComponent<Control>();

                // Player.GetInstance must already resolve to a body with a Rigidbody here, since
                // every movement method writes through this cached reference.
                m_instance.m_playerRigidbody = Player.GetInstance.GetComponent<Rigidbody>();

                //フォールカプセルがない場合

                if (m_instance.m_fallCapsuleColObj == null)
                {
                    // These fields are set right after AddComponent, before Start runs, and Start
                    // resets only the jump flags, so this setup survives it.
                    m_instance.m_fallCapsuleColObj = new GameObject("FallCapsule");
                    //タグ設定
                    m_instance.m_fallCapsuleColObj.tag = "FallCapsule";
                    //レイヤー設定
                    m_instance.m_fallCapsuleColObj.layer = LayerMask.NameToLayer("FallCapsule");
                    //座標初期化
                    m_instance.m_fallCapsuleColObj.transform.position = Vector3.zero;
                    //Rigidbody追加
                    var rb = m_instance.m_fallCapsuleColObj.AddComponent<Rigidbody>();
                    // With gravity off, the capsule stays wherever DescendingAction places it, and
                    // each action also zeroes its velocity every call.
                    rb.useGravity = false;
                    rb.constraints = RigidbodyConstraints.FreezeRotation;
                    m_instance.m_fallCapsuleColRB = rb;

                    //カプセルコライダー追加
                    var collider = m_instance.m_fallCapsuleColObj.AddComponent<CapsuleCollider>();
                    collider.isTrigger = false;
                    // The collider starts with zero size and only grows inside DescendingAction
                    // during a fall.
                    collider.radius = 0.0f;
                    collider.height = 0.0f;
                    m_instance.m_fallCapsuleCol = collider;
                    m_instance.m_fallColRadius = 0.0f;
                    m_instance.m_resetFallColRadius = false;

                    m_instance.m_passingFlg = false;

                }
            }
            return m_instance;
        }
    }

    /// <summary>
    /// デストラクタ
    /// </summary>
    ~Control()
    {
    }

    /// <summary>
    /// 開始時のみ使用する関数
    /// </summary>
    private void Start()
    {
        // Clears the jump and fall sequence flags so the first jump starts from the
        // Fall-not-yet-applied state.
        m_descentFlg = false;
        m_jump = false;
        m_fall = false;
    }

    /// <summary>
    /// 毎フレーム使用する関数
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// 待機中のアクション
    /// </summary>
    public void WaitAction()
    {
        Player.SetAnime("Run", false);
        // This sets a constant velocity equal to the gravity vector, which removes horizontal
        // motion and presses the idle player down instead of letting it accelerate.
        m_instance.m_playerRigidbody.velocity = Physics.gravity;

        m_instance.m_fallCapsuleColRB.velocity = Vector3.zero;
    }

    /// <summary>
    /// 移動中のアクション
    /// </summary>
    public void MoveAction()
    {
        // With no active marker, the Run animation is switched off and the body's current velocity
        // is left untouched.
        if (Marker.GetInstance.Enable)
        {
            Player.SetAnime("Run", true);
            Vector3 dir = new Vector3(0.0f, 0.0f, 0.0f);

            // LookAt may tilt the player toward a marker above or below it, so the X and Z Euler
            // angles are negated and applied back to keep only the yaw.
            Player.GetInstance.transform.LookAt(Marker.GetInstance.transform.position);

            Vector3 euler = Player.GetInstance.transform.localEulerAngles;

            euler *= -1.0f;
            euler.y = 0.0f;
            Player.GetInstance.transform.Rotate(euler);

            // Called from Player.FixedUpdate, where Time.deltaTime is the fixed step (0.02 s), so
            // the speed is 4.0 whatever the frame rate.
            float speed = 12.0f / (150.0f * Time.deltaTime);

            Vector3 positiontmp = Player.GetInstance.GetPos();

            Vector3 markertmp = Marker.GetInstance.transform.position;

            // Flattening both points removes the height difference, so the speed is spent entirely
            // in XZ.
            positiontmp.y = 0.0f;
            markertmp.y = 0.0f;
            dir = markertmp - positiontmp;
            dir = Vector3.Normalize(dir);

            // Assigning velocity replaces the vertical component with zero while running; if the
            // player sits exactly on the marker, the normalized direction is zero and the body
            // stops.
            m_instance.m_playerRigidbody.velocity = dir * speed;
        }
        else
        {
            Player.SetAnime("Run", false);
        }

        m_instance.m_fallCapsuleColRB.velocity = Vector3.zero;
    }

    /// <summary>
    /// ジャンプ開始時のアクション
    /// </summary>
    /// <param name="in_targetPos">ジャンプ先座標</param>
    public void JumpStartAction(Vector3 in_targetPos)
    {
        // The jump impulse in ShootFixedTime is added to the current velocity, so the body is
        // brought to rest first.
        m_instance.m_playerRigidbody.velocity = Vector3.zero;

        Player.GetInstance.transform.LookAt(in_targetPos);

        Vector3 euler = Player.GetInstance.transform.localEulerAngles;
        euler *= -1.0f;
        euler.y = 0.0f;
        Player.GetInstance.transform.Rotate(euler);

        Player.SetAnime("IsJump");

        // The handoff happens only once the animator is in "Jump" and normalizedTime has reached
        // 1, meaning the jump clip has played through.
        if (Player.CurrentAnimatorStateInfo().IsName("Jump"))
        {
            if (Player.CurrentAnimatorStateInfo().normalizedTime >= 1.0f)
            {
                SoundMgr.GetInstance.PlaySE("Main_SE_Down_Init");
                // m_jump marks this descent as a jump, which makes DescendingAction skip the fall
                // capsule handling.
                m_jump = true;
                Player.JumpAnimationAction();
            }
        }
    }

    /// <summary>
    /// ジャンプアニメーションを開始させるアクション
    /// </summary>
    /// <param name="in_targetPos"></param>
    public void JumpAnimation(Vector3 in_targetPos)
    {
        // Forwards directly to Player.JumpAction, which leads back into JumpAction below.
        Player.JumpAction(in_targetPos);
    }

    /// <summary>
    /// ジャンプ中のアクション
    /// </summary>
    /// <param name="in_targetPos">ジャンプ先座標</param>
    public void JumpAction(Vector3 in_targetPos)
    {
        // The impulse is applied only on the first call of a jump; m_fall is cleared again in
        // LandingAction.
        if (!m_fall)
        {
            Fall(in_targetPos);
            m_fall = true;
        }

        Vector3 position = Player.GetInstance.GetComponent<Rigidbody>().position;

        // Arrival is judged in XZ only, within 0.1. m_descentFlg, set once descending starts, stops
        // this from firing again.
        if (!m_descentFlg && position.x >= in_targetPos.x - 0.1f && position.x <= in_targetPos.x + 0.1f
                && position.z >= in_targetPos.z - 0.1f && position.z <= in_targetPos.z + 0.1f)
        {
            Player.SetAnime("IsDescent");

            Player.DescendingAction();
        }
    }

    /// <summary>
    /// 直下降中のアクション
    /// </summary>
    public void DescendingAction()
    {
        // m_jump is false for a fall that did not come from JumpStartAction, and only that case
        // uses the falling animation and the fall capsule.
        if (!m_jump)
        {
            Player.SetAnime("IsFall");

            // The capsule size is reset once per fall; the flag is cleared again on landing.
            if (!m_instance.m_resetFallColRadius)
            {
                m_instance.m_fallColRadius = 0.0f;
                m_instance.m_fallCapsuleCol.radius = 0.0f;
                m_instance.m_fallCapsuleCol.height = 0.0f;
                m_instance.m_resetFallColRadius = true;
            }

        }

        // Horizontal drift is removed so the descent is straight down, while the current vertical
        // speed is kept.
        m_instance.m_playerRigidbody.velocity = new Vector3(0.0f, m_instance.m_playerRigidbody.velocity.y, 0.0f);

        m_descentFlg = true;

        Vector3 position = Player.GetInstance.GetPos();

        Vector3 hitPos;
        Vector3 hitNormal;

        Ray ray = new Ray(position, Vector3.down);

        // RayColl.Ray is assumed to report the first surface below the player's position through
        // hitPos.
        if (RayColl.Ray(ray, out hitPos, out hitNormal))
        {
            // The capsule is placed only at the first hit of a fall, because later rays can hit a
            // different point.
            if (!m_instance.m_passingFlg)
            {
                if (!m_instance.m_jump)
                {
                    //フォールカプセルの座標をレイと当たった位置にする
                    m_instance.m_fallCapsuleColObj.transform.position = hitPos;

                    m_instance.m_passingFlg = true;
                }
            }

            if (!m_instance.m_jump)
            {
                // The radius grows 0.5 per second and stops at 0.5; with a step of 0.02 it grows
                // 0.01 per call and is capped after 50 calls.
                m_instance.m_fallColRadius += Time.deltaTime * 0.5f;

                if (m_instance.m_fallColRadius >= 0.5f)
                {
                    m_instance.m_fallColRadius = 0.5f;
                }

                m_instance.m_fallCapsuleCol.radius = m_instance.m_fallColRadius;
                // A height of twice the radius makes the capsule a sphere.
                m_instance.m_fallCapsuleCol.height = m_instance.m_fallColRadius * 2.0f;

                Vector3 pos = m_instance.m_fallCapsuleColObj.transform.position;

                pos.y = Player.GetInstance.transform.position.y;

                // The player takes the capsule's X and Z and keeps its own height, so it stays
                // centred over the growing capsule as it falls.
                Player.GetInstance.transform.position = pos;
            }

            m_instance.m_fallCapsuleColRB.velocity = Vector3.zero;

            // Landing is accepted when the ground hit is within 0.1 above or below the player
            // position; for example, a hit at y 2.0 accepts positions from 1.9 to 2.1.
            if (hitPos.y + 0.1f >= position.y
                && hitPos.y - 0.1f <= position.y)
            {
                // These resets let the next fall place and grow the capsule again.
                m_jump = false;
                m_instance.m_passingFlg = false;
                m_instance.m_resetFallColRadius = false;

                Player.SetAnime("IsLanding");

                //着地処理へ
                Player.LandingAction();
            }
        }
        else if (Player.GetInstance.GetPos().y <= -25.0f)
        {
            // With no ground below, the player falls freely until its height reaches -25, which
            // ends the game.
            Player.GameOver();
        }
    }

    /// <summary>
    /// 着地中のアクション
    /// </summary>
    public void LandingAction()
    {
        // Runs every landing call until the animator reaches "Wait", where the jump sequence flags
        // are cleared and the stage returns to NORMAL.
        Player.GetInstance.ExpandingCapsuleCollider();

        if (Player.CurrentAnimatorStateInfo().IsName("Wait"))
        {
            m_descentFlg = false;
            m_fall = false;
            Player.FallFlg = false;
            Player.WaitAction();
            Stage1.GetInstance.State = Stage1.STAGE_STATE.NORMAL;
        }
    }

    /// <summary>
    /// 指定座標から落下する関数
    /// </summary>
    /// <param name="in_targetPos">落下先の座標</param>
    private void Fall(Vector3 in_targetPos)
    {
        //最大到達する高さ
        float height = 0.1f;

        //使用する関数
        ShootFixedHeight(in_targetPos, height);
    }

    /// <summary>
    /// 最大到達高さを固定にして目標の座標に飛ぶ
    /// </summary>
    /// <param name="in_targetPos">目標座標</param>
    /// <param name="in_height">最大到達高さ</param>
    private void ShootFixedHeight(Vector3 in_targetPos, float in_height)
    {
        // The flight time is split into the rise to the apex and the drop from the apex to the
        // target height.
        float startToMaxHeight = CalculateTimeFromStartToMaxHeight(in_height);
        float maxHeightToEnd = CalculateTimeFromMaxHeightToEnd(in_targetPos, in_height);

        // Both are zero when neither phase is reachable, and no impulse is applied.
        if (startToMaxHeight <= 0.0f && maxHeightToEnd <= 0.0f)
        {
            return;
        }

        float timetmp = startToMaxHeight + maxHeightToEnd;

        //タイムを固定で飛ばす関数へ
        ShootFixedTime(in_targetPos, timetmp);
    }

    /// <summary>
    /// 開始から最大到達高さまでの時間を算出する
    /// </summary>
    /// <param name="in_height">最大到達高さ</param>
    /// <returns>開始から最大到達高さに来る時間</returns>
    private float CalculateTimeFromStartToMaxHeight(float in_height)
    {
        //重力
        float g = Physics.gravity.y;
        //開始座標
        float positionStart = m_instance.m_playerRigidbody.position.y;

        // This reduces to -2h/g; with h 0.1 and gravity -9.81 it gives about 0.0204, and the
        // square root gives about 0.143 s.
        float tmp = 2.0f * (positionStart - (positionStart + in_height)) / g;

        if (tmp <= 0.0f)
        {
            return 0.0f;
        }

        float time = Mathf.Sqrt(tmp);

        return time;
    }

    /// <summary>
    /// 最大到達高さから目標座標までの時間を算出
    /// </summary>
    /// <param name="in_targetPos">目標座標</param>
    /// <param name="in_height">最大到達高さ</param>
    /// <returns>最大到達高さから落下完了までにかかる時間</returns>
    private float CalculateTimeFromMaxHeightToEnd(Vector3 in_targetPos, float in_height)
    {
        //重力
        float g = Physics.gravity.y;
        //目標座標
        float positionEnd = in_targetPos.y;

        // The apex is the start height plus in_height; for example, starting at 0 with a target at
        // -1 gives 2 × -1.1 / -9.81 ≈ 0.224, about 0.474 s, while a target above the apex gives a
        // negative value and returns 0.
        float tmp = 2.0f * (positionEnd - (m_instance.m_playerRigidbody.position.y + in_height)) / g;

        if (tmp <= 0.0f)
        {
            return 0.0f;
        }

        float time = Mathf.Sqrt(tmp);

        return time;
    }

    /// <summary>
    /// ターゲットの座標に移動時間を指定して飛ばす
    /// </summary>
    /// <param name="in_targetPos">目標座標</param>
    /// <param name="in_time">飛ぶ時間</param>
    private void ShootFixedTime(Vector3 in_targetPos, float in_time)
    {
        //XZ軸方向の速さと鉛直方向の初速度
        float v0 = ComputeVectorFromTime(in_targetPos, in_time);

        float angle = ComputeAngleFromTime(in_targetPos, in_time);

        if (v0 <= 0)
        {
            return;
        }

        Vector3 shootVector = ConvertVectorToVector3(v0, angle, in_targetPos);

        AddShootForce(shootVector);
    }

    /// <summary>
    /// 時間を元にプレイヤーのベクトルとターゲットの座標を基に必要なベクトルを求める
    /// </summary>
    /// <param name="in_targetPos">目標座標</param>
    /// <param name="in_time">飛ぶ時間</param>
    /// <returns></returns>
    private float ComputeVectorFromTime(Vector3 in_targetPos, float in_time)
    {
        Vector2 vectorTmp = ComputeVectorXYFromTime(in_targetPos, in_time);

        float x = vectorTmp.x;
        float y = vectorTmp.y;

        float sqrSpeed = x * x + y * y;

        if (sqrSpeed <= 0.0f)
        {
            return 0.0f;
        }

        float speed = Mathf.Sqrt(sqrSpeed);

        return speed;
    }

    /// <summary>
    /// XZ、V軸方向の必要な力を求める
    /// </summary>
    /// <param name="in_targetPos">目標座標</param>
    /// <param name="in_time">飛ぶ時間</param>
    /// <returns>ベクトル</returns>
    private Vector2 ComputeVectorXYFromTime(Vector3 in_targetPos, float in_time)
    {
        // A zero or negative time returns a zero vector, which makes ShootFixedTime skip the shot.
        if (in_time <= 0.0f)
        {
            return Vector2.zero;
        }

        Vector2 position = new Vector2(m_instance.m_playerRigidbody.position.x, m_instance.m_playerRigidbody.position.z);
        Vector2 targetPos = new Vector2(in_targetPos.x, in_targetPos.z);
        float distance = Vector2.Distance(targetPos, position);

        float g = -Physics.gravity.y;

        float positionY = m_instance.m_playerRigidbody.position.y;
        float targetPositionY = in_targetPos.y;
        float time = in_time;

        float x = distance / time;
        // This comes from targetY = startY + vy·t − g·t²/2; for a distance of 2, a drop of 1 and t
        // 0.617, x ≈ 3.24 and y ≈ −1.62 + 3.03 = 1.41.
        float y = (targetPositionY - positionY) / time + g * time / 2.0f;

        return new Vector2(x, y);
    }

    /// <summary>
    /// ベクトルから角度を求める
    /// </summary>
    /// <param name="in_targetPos">目標座標</param>
    /// <param name="in_time">飛ぶ時間</param>
    /// <returns>角度</returns>
    private float ComputeAngleFromTime(Vector3 in_targetPos, float in_time)
    {
        Vector2 vectorTmp = ComputeVectorXYFromTime(in_targetPos, in_time);

        float x = vectorTmp.x;
        float y = vectorTmp.y;

        // This is the elevation of the launch velocity above the horizontal plane, in degrees; a
        // negative vertical part gives a downward angle.
        float angleRad = Mathf.Atan2(y, x);
        float angle = angleRad * Mathf.Rad2Deg;

        return angle;
    }

    /// <summary>
    /// v0をXYZベクトルに変換する
    /// </summary>
    /// <param name="in_v0">XZ軸方向速さ+鉛直方向の速さ</param>
    /// <param name="in_angle">角度</param>
    /// <param name="in_targetPos">目標座標</param>
    /// <returns>XYZベクトル</returns>
    private Vector3 ConvertVectorToVector3(float in_v0, float in_angle, Vector3 in_targetPos)
    {
        Vector3 position = m_instance.m_playerRigidbody.position;
        Vector3 targetPosition = in_targetPos;
        position.y = 0;
        targetPosition.y = 0;
        Vector3 direction = (targetPosition - position).normalized;

        // The speed is first laid along +X, tilted about Z by the elevation angle, then turned so
        // +X points at the target in the XZ plane.
        Quaternion rotation = Quaternion.FromToRotation(Vector3.right, direction);

        Vector3 vector = in_v0 * Vector3.right;

        vector = rotation * Quaternion.AngleAxis(in_angle, Vector3.forward) * vector;

        return vector;
    }

    /// <summary>
    /// ベクトルの力をプレイヤーにかける
    /// </summary>
    /// <param name="in_shootVector">XYZベクトル</param>
    private void AddShootForce(Vector3 in_shootVector)
    {
        // Scaling by mass cancels the division by mass in an Impulse, so the velocity changes by
        // exactly in_shootVector.
        Vector3 vector = in_shootVector * m_instance.m_playerRigidbody.mass;

        m_instance.m_playerRigidbody.AddForce(vector, ForceMode.Impulse);
    }

    /// <summary>
    /// 回転初期化アクション
    /// </summary>
    public void RotateInit()
    {
        // Starts the rolling animation and collider, then hands off to Player.RotateAnimation,
        // which reaches RotateAnimation below.
        Player.SetAnime("IsRolling");
        Player.ExpandingSphereCollider();
        Player.RotateAnimation();
    }

    /// <summary>
    /// 回転アニメーションのアクション
    /// </summary>
    public void RotateAnimation()
    {
        Player.ExpandingSphereCollider();

        // Expansion repeats every call, and the hand-off to Player.RotateAction happens only after
        // the "Rolling" clip has fully played.
        if (Player.CurrentAnimatorStateInfo().IsName("Rolling") && Player.CurrentAnimatorStateInfo().normalizedTime >= 1.0f)
        {
            Player.RotateAction();
        }
    }

    /// <summary>
    /// 回転中のアクション
    /// </summary>
    public void RotateAction()
    {
    }

    /// <summary>
    /// クリア処理のアクション
    /// </summary>
    public void ClearAction()
    {
        // Stops the player in place when the clear action runs.
        m_instance.m_playerRigidbody.velocity = Vector3.zero;

        if (GameState.State == GameState.STATE.NORMAL)
        {
            return;
        }

    }
}
