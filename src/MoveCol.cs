/*
 * Casts a ray straight down from this object to test a spot against "Stage". From the result it
 * shows or hides a fall-spot marker, a sphere plus a plane, below a cliff edge. Awake spawns both
 * markers hidden. Move checks the player's state and casts the ray, and on a cliff it passes the
 * hit to CheckPrecipice, which places the markers when a second RaySphere cast agrees within 0.1
 * per axis. While RayFlg is set, touching the placed spot starts the player's jump there.
 * DirectionFlg(true) destroys both markers. The cliff and ray flags, radius and fall point are
 * static, shared by all instances.
 */
using UnityEngine;

/// <summary>
/// 壁衝突判定スクリプト
/// </summary>
public class MoveCol : MonoBehaviour
{
    // private
    private static Vector3 m_radius;
    /// <summary>
    /// Set through Judgement; when false, Move skips the downward probe and only tints this object
    /// white.
    /// </summary>
    private bool m_judgement;
    /// <summary>
    /// Set by DirectionFlg. While true, a floor hit below the player, or a miss, makes Move put the
    /// player into its wait action and switch the Marker off.
    /// </summary>
    private bool m_directionFlg;
    /// <summary>
    /// Its renderer is turned off in Awake and never turned back on here; only its collider is
    /// enabled, which lets the "FallObj" touch ray in Move find it.
    /// </summary>
    private GameObject m_fallObj;
    /// <summary>
    /// The visible part of the marker, drawn just above the sphere; destroyed and nulled together
    /// with m_fallObj by DirectionFlg.
    /// </summary>
    private GameObject m_fallPlane;
    /// <summary>
    /// Static, so one instance setting it changes the cliff checks of every MoveCol; Awake resets
    /// it, the direction-mode floor hit sets it, a direction-mode miss clears it.
    /// </summary>
    private static bool m_precipiceFlg;
    /// <summary>
    /// Static and write-only from outside through RayFlg; gates the touch pick at the end of Move.
    /// </summary>
    private static bool m_rayFlg;
    // この値の先を参照して落下スポットを位置を確定する
    private static Vector3 m_fallPoint;

    void Awake()
    {
        // m_radius is static, so GetRadiusX/Z report whichever instance ran Awake last; bounds
        // size (2, 1, 4) gives (1, 0.5, 2).
        m_radius = GetComponent<MeshRenderer>().bounds.size;
        m_radius *= 0.5f;
        m_directionFlg = false;
        m_rayFlg = false;

        Object loadSphere = Resources.Load("Models/Marker/Sphere", typeof(Object));
        Object loadPlane = Resources.Load("Models/Marker/FallPlanePrefab", typeof(Object));
        // 落下場所を指示するオブジェクトを生成
        if(m_fallObj == null)
        {
            // m_fallObj is an instance field still unset here, so each MoveCol creates its own
            // pair of markers, both parked at the origin and hidden.
            m_fallObj = Instantiate(loadSphere) as GameObject;
            m_fallObj.GetComponent<MeshRenderer>().material.color = Color.cyan;
            m_fallObj.transform.position = Vector3.zero;
            m_fallObj.GetComponent<MeshRenderer>().enabled = false;
            // Collider off so the touch ray cannot pick the sphere until CheckPrecipice places it.
            m_fallObj.GetComponent<SphereCollider>().enabled = false;

            m_fallPlane = Instantiate(loadPlane) as GameObject;
            m_fallPlane.transform.position = Vector3.zero;
            m_fallPlane.GetComponent<MeshRenderer>().enabled = false;

            m_precipiceFlg = false;
        }

        // The probe itself is never drawn; the colour changes in Move only alter its material.
        transform.GetComponent<MeshRenderer>().enabled = false;
    }
    
    /// <summary>
    /// Empty; the probe logic runs only when other code calls Move.
    /// </summary>
    void Update()
    {

    }

    /// <summary>
    /// 台座に移動する判定
    /// </summary>
    public void Move()
    {
        // プレイヤーが待機中・移動中以外の場合は処理を行わない
        if (Player.NowActionState() != Player.ACTION_STATE.WAIT
            && Player.NowActionState() != Player.ACTION_STATE.MOVE)
        {
            // Outside wait and move the markers are reset: parked at the origin, renderers and
            // sphere collider off. The same reset recurs throughout the class.
            if (m_fallObj != null)
            {
                m_fallObj.transform.position = Vector3.zero;
                m_fallObj.GetComponent<MeshRenderer>().enabled = false;
                m_fallObj.GetComponent<SphereCollider>().enabled = false;
                m_fallPlane.transform.position = Vector3.zero;
                m_fallPlane.GetComponent<MeshRenderer>().enabled = false;
            }
            return;
        }

        if (m_judgement)
        {
            Vector3 rayOrigin = transform.position;
            Vector3 rayDirection = Vector3.down;

            Ray ray = new Ray(rayOrigin, rayDirection);
            Vector3 hitPos = Vector3.zero;
            Vector3 hitNormal = Vector3.zero;

            // First probe; its hit point is later compared with the RaySphere hit inside
            // CheckPrecipice.
            if (RayColl.Ray(ray, "Stage", out hitPos, out hitNormal))
            {
                // レイヒット地点が床だった時
                GetComponent<MeshRenderer>().material.color = Color.green;
                Vector3 playerPos = Player.GetInstance.GetPos();
                // Lowered by 0.1 so a floor level with the player does not count as below it; with
                // the player at y 3.0, only hits under 2.9 qualify.
                playerPos.y -= 0.1f;

                if (m_directionFlg && hitPos.y < playerPos.y)
                {
                    // 特殊な状況の時の座標修正
                    Player.WaitAction();
                    if (Marker.GetInstance.Enable)
                    {
                        Marker.GetInstance.Enable = false;
                        Rigidbody rb = Player.GetInstance.GetComponent<Rigidbody>();
                        rb.velocity = Vector3.zero;
                        // Stopping the player and setting the shared cliff flag here is what lets
                        // a later non-direction pass reach CheckPrecipice.
                        m_precipiceFlg = true;
                    }
                }

                // Needs a hit more than 0.4 below the player, so at player y 3.0 the floor must be
                // under 2.6. The bool CheckPrecipice returns is ignored.
                if (m_precipiceFlg && !(m_directionFlg))
                {
                    // プレイヤーが崖にいて初回の移動判定ではないなら
                    if (hitPos.y < Player.GetInstance.GetPos().y - 0.4f)
                    {
                        // プレイヤーが崖にいて下にレイが当たるならオブジェクトを移動する
                        CheckPrecipice(hitPos);
                    }
                    else
                    {
                        // 崖じゃないならオブジェクト消す
                        if (m_fallObj != null)
                        {
                            m_fallObj.transform.position = Vector3.zero;
                            m_fallObj.GetComponent<MeshRenderer>().enabled = false;
                            m_fallObj.GetComponent<SphereCollider>().enabled = false;
                            m_fallPlane.transform.position = Vector3.zero;
                            m_fallPlane.GetComponent<MeshRenderer>().enabled = false;
                        }
                    }
                }
            }
            else
            {
                // レイヒット地点が床じゃない時
                GetComponent<MeshRenderer>().material.color = Color.red;

                // A miss in direction mode stops the player and, if the Marker was on, clears the
                // cliff flag, ending marker placement.
                if (m_directionFlg)
                {
                    Player.WaitAction();
                    if (Marker.GetInstance.Enable)
                    {
                        Marker.GetInstance.Enable = false;
                        m_precipiceFlg = false;
                    }
                }

                // 崖にいなくて レイが当たらないなら 落下位置を示すスポット消す
                if (!(m_precipiceFlg))
                {
                    // Both branches run the same reset, so any miss hides the markers whatever the
                    // cliff flag holds.
                    if (m_fallObj != null)
                    {
                        m_fallObj.transform.position = Vector3.zero;
                        m_fallObj.GetComponent<MeshRenderer>().enabled = false;
                        m_fallObj.GetComponent<SphereCollider>().enabled = false;
                        m_fallPlane.transform.position = Vector3.zero;
                        m_fallPlane.GetComponent<MeshRenderer>().enabled = false;
                    }
                }
                else if(m_precipiceFlg)
                {
                    // 崖に立ってる時に床じゃないところをレイが当たるなら落下スポット消す
                    if (m_fallObj != null)
                    {
                        m_fallObj.transform.position = Vector3.zero;
                        m_fallObj.GetComponent<MeshRenderer>().enabled = false;
                        m_fallObj.GetComponent<SphereCollider>().enabled = false;
                        m_fallPlane.transform.position = Vector3.zero;
                        m_fallPlane.GetComponent<MeshRenderer>().enabled = false;
                    }
                }
            }
        }
        else
        {
            GetComponent<MeshRenderer>().material.color = Color.white;
        }

        // Skipped once DirectionFlg(true) has destroyed the markers, since m_fallObj is then null.
        if (m_rayFlg && m_fallObj != null)
        {
            // Touch coordinates from TouchMgr become a ray from the main camera.
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(TouchMgr.GetTouchX(), TouchMgr.GetTouchY(), 0.0f));

            RaycastHit hit;

            if (RayColl.Ray(ray, "FallObj", out hit))
            {
                hit.collider.GetComponent<MeshRenderer>().material.color = Color.yellow;            // 落下位置に指が当たってる時
                // The sphere's position, 0.1 above the floor hit, becomes both the jump target and
                // the value GetFallPoint returns.
                m_fallPoint = hit.collider.GetComponent<Transform>().position;
                Player.JumpStartAction(m_fallPoint);
            }
        }
    }

    /// <summary>
    /// Static; returns the last picked spot, or Vector3.zero before any pick.
    /// </summary>
    public static Vector3 GetFallPoint()
    {
        return m_fallPoint;
    }

    /// <summary>
    /// Move casts from this position, so set it before calling Move.
    /// </summary>
    public void SetPos(Vector3 in_pos)
    {
        transform.position = in_pos;
    }

    /// <セッター・ゲッター>

    public static float GetRadiusX()
    {
        // Half the renderer bounds on x, shared across instances.
        return m_radius.x;
    }
    public static float GetRadiusZ()
    {
        return m_radius.z;
    }

    public bool Judgement
    {
        set
        {
            m_judgement = value;
        }
        get
        {
            return m_judgement;
        }
    }
    /// <summary>
    /// 方向指定中か崖にいてタッチを離した瞬間か
    /// </summary>
    /// <param name="in_flg"></param>
    public void DirectionFlg(bool in_flg)
    {
        // True destroys the markers on this instance; false only clears the flag and recreates
        // nothing, since only Awake creates them.
        m_directionFlg = in_flg;
        if(m_directionFlg)
        {
            // 向き決定したらオブジェクト消す
            if(m_fallObj != null)
            {
                // Each material the renderer returns is destroyed immediately, then the object
                // itself through Destroy.
                Renderer ren = m_fallObj.GetComponent<Renderer>();
                if (ren.materials != null)
                {
                    foreach (Material mat in ren.materials)
                    {
                        DestroyImmediate(mat);
                    }
                }
                Destroy(m_fallObj);
                // Nulling the field is what the null checks in Move and CheckPrecipice rely on.
                m_fallObj = null;
            }
            if (m_fallPlane != null)
            {
                Renderer ren = m_fallPlane.GetComponent<Renderer>();
                if (ren.material != null)
                {
                    foreach (Material mat in ren.materials)
                    {
                        DestroyImmediate(mat);
                    }
                }
                Destroy(m_fallPlane);
                m_fallPlane = null;
            }
        }
    }

    public Vector3 GetFallObjPos()
    {
        // Requires the markers to exist; after DirectionFlg(true) m_fallObj is null.
        return m_fallObj.transform.position;
    }

    /// <summary>
    /// Write-only; both branches store the value as given.
    /// </summary>
    public static bool RayFlg
    {
        set
        {
            if(value)
            {
                m_rayFlg = value;
            }
            else
            {
                m_rayFlg = value;
            }
        }
    }

    /// <プライベートメソッド>

    /// <summary>
    /// 崖のx,zの値でレイが当たるなら落下地点を移動する
    /// </summary>
    /// <param name="in_rayHitPos"></param>
    /// <returns></returns>
    private bool CheckPrecipice(Vector3 in_rayHitPos)
    {
        // Returns false once the markers have been destroyed.
        if (m_fallObj == null)
        {
            return false;
        }
        // Placement needs the player waiting and the stage not rotating; waiting while rotating
        // leaves the markers as they are and returns true.
        if (Player.NowActionState() == Player.ACTION_STATE.WAIT
            && Stage1.GetInstance.State != Stage1.STAGE_STATE.ROTATE)
        {
            Vector3 rayOrigin = transform.position;
            Vector3 rayDirection = Vector3.down;

            Ray ray = new Ray(rayOrigin, rayDirection);
            Vector3 hitPos = Vector3.zero;
            Vector3 hitNormal = Vector3.zero;

            // Second cast from the same origin, using RaySphere instead of Ray; the two hits must
            // agree for placement.
            if (RayColl.RaySphere(ray, "Stage", out hitPos, out hitNormal))
            {
                // ヒット座標がプレイヤーよりも下の時
                if (hitPos.y < Player.GetInstance.GetPos().y - 0.4f)
                {
                    // レイの判定と崖の判定の公差が少ない時
                    if(checkRange(in_rayHitPos.x, hitPos.x, 0.1f)
                        && checkRange(in_rayHitPos.y, hitPos.y, 0.1f)
                        && checkRange(in_rayHitPos.z, hitPos.z, 0.1f))
                    {
                        // Example: a hit at y 2.0, with every axis within 0.1 of the first probe's
                        // hit, puts the sphere at 2.1 and the plane at 2.15.
                        Vector3 hitPosCp = hitPos;
                        hitPosCp.y = hitPos.y + 0.1f;
                        m_fallObj.transform.position = hitPosCp;
                        // Enabling the collider makes the sphere pickable by the touch ray in
                        // Move.
                        m_fallObj.GetComponent<SphereCollider>().enabled = true;
                        hitPosCp.y = hitPosCp.y + (0.1f / 2.0f);
                        m_fallPlane.transform.position = hitPosCp;
                        m_fallPlane.GetComponent<MeshRenderer>().enabled = true;
                        return true;
                    }
                    else
                    {
                        // Hits disagree: markers reset, but control falls through to the final
                        // return true.
                        m_fallObj.transform.position = Vector3.zero;
                        m_fallObj.GetComponent<MeshRenderer>().enabled = false;
                        m_fallObj.GetComponent<SphereCollider>().enabled = false;
                        m_fallPlane.transform.position = Vector3.zero;
                        m_fallPlane.GetComponent<MeshRenderer>().enabled = false;
                    }
                }
                else
                {
                    // ヒット座標がプレイヤーより十分下でないならオブジェクト消す
                    m_fallObj.transform.position = Vector3.zero;
                    // Floor not more than 0.4 below the player: same reset, also ending in true.
                    m_fallObj.GetComponent<MeshRenderer>().enabled = false;
                    m_fallObj.GetComponent<SphereCollider>().enabled = false;
                    m_fallPlane.transform.position = Vector3.zero;
                    m_fallPlane.GetComponent<MeshRenderer>().enabled = false;
                }
            }
            else
            {
                // ヒットしなかった場合 オブジェクト消す
                m_fallObj.transform.position = Vector3.zero;
                m_fallObj.GetComponent<MeshRenderer>().enabled = false;
                m_fallObj.GetComponent<SphereCollider>().enabled = false;
                m_fallPlane.transform.position = Vector3.zero;
                m_fallPlane.GetComponent<MeshRenderer>().enabled = false;
                // No hit at all: reset and report false.
                return false;
            }
        }
        else if (Player.NowActionState() != Player.ACTION_STATE.WAIT)
        {
            // プレイヤーが待機中でないなら消す
            m_fallObj.transform.position = Vector3.zero;
            m_fallObj.GetComponent<MeshRenderer>().enabled = false;
            m_fallObj.GetComponent<SphereCollider>().enabled = false;
            m_fallPlane.transform.position = Vector3.zero;
            m_fallPlane.GetComponent<MeshRenderer>().enabled = false;
            // Player not waiting: reset and report false.
            return false;
        }

        // Reached after a height or agreement reset, and in the waiting-while-rotating case.
        return true;
    }

    /// <summary>
    /// 値の公差の判定
    /// </summary>
    /// <param name="in_basePos"></param>
    /// <param name="in_targetPos"></param>
    /// <param name="in_tolerance"></param>
    /// <returns></returns>
    private bool checkRange(float in_basePos, float in_targetPos, float in_tolerance)
    {
        // targetがbaseよりあまりに大きい時
        if(in_targetPos > in_basePos + in_tolerance)
        {
            // Bounds are inclusive: base 1.0 with tolerance 0.1 accepts 0.9 through 1.1; 1.15 is
            // rejected here.
            return false;
        }
        // 逆
        if(in_targetPos < in_basePos - in_tolerance)
        {
            // 0.85 is rejected here.
            return false;
        }
        return true;
    }
}
