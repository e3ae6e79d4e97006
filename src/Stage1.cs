/*
 * Lazily builds the stage being played: the first read of GetInstance, or Start on a Stage1 while
 * none exists, loads the stage and collision prefabs named by StageMgr, places both at the origin,
 * parents the collision under the stage and sets the state to NORMAL. The Stage1 on the spawned
 * stage prefab becomes the shared instance, and the transform helpers move it together with its
 * collision.
 */
using UnityEngine;
using static CameraMgr;

public class Stage1 : MonoBehaviour
{
    private static Stage1 m_instance;

    static GameObject m_stageCol;

    public enum STAGE_STATE
    {
        NORMAL,
        ROTATE
    }

    STAGE_STATE m_state;


    public static Stage1 GetInstance
    {
        get
        {
            //インスタンスが無ければ設定
            if (m_instance == null)
            {
                Object t_obj = Resources.Load("Models/Stage/" + StageMgr.GetInstance.NowStagePath, typeof(Object));
                GameObject t_gameobj = Instantiate(t_obj) as GameObject;
                // The stage prefab must carry a Stage1; its own Start runs later, finds m_instance
                // already set and loads nothing more.
                m_instance = t_gameobj.GetComponent<Stage1>();

                t_obj = null;
                t_obj = Resources.Load("Models/Stage/" + StageMgr.GetInstance.NowStageColPath, typeof(Object));
                m_stageCol = Instantiate(t_obj) as GameObject;


                m_instance.transform.position = Vector3.zero;

                m_stageCol.transform.position = Vector3.zero;
                // Both sit at the origin, so the collision keeps a zero local offset and follows
                // every later move or rotation of the stage.
                m_stageCol.transform.SetParent(m_instance.transform);

                m_instance.m_state = STAGE_STATE.NORMAL;

            }
            return m_instance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        //インスタンスが無ければ設定
        if (m_instance == null)
        {
            Object t_obj = Resources.Load("Models/Stage/" + StageMgr.GetInstance.NowStagePath, typeof(Object));
            GameObject t_gameobj = Instantiate(t_obj) as GameObject;
            m_instance = t_gameobj.GetComponent<Stage1>();

            t_obj = null;
            t_obj = Resources.Load("Models/Stage/" + StageMgr.GetInstance.NowStageColPath, typeof(Object));
            m_stageCol = Instantiate(t_obj) as GameObject;


            m_instance.transform.position = Vector3.zero;

            m_stageCol.transform.position = Vector3.zero;
            m_stageCol.transform.SetParent(m_instance.transform);

            m_instance.m_state = STAGE_STATE.NORMAL;
        }
    }

    // Update is called once per frame
    void Update()
    {


    }

    public void OnDestroy()
    {
    }

    //親子化
    public void SetParent(Transform in_transform)
    {
        this.transform.parent = in_transform;
    }

    //位置情報を入力(input)
    public void SetPos(Vector3 in_pos)
    {
        transform.position = in_pos;
    }

    //位置情報を取得(get)
    public Vector3 GetPos()
    {
        return transform.position;
    }

    //移動
    public void SetTranslate(Vector3 in_translation)
    {
        // Translate defaults to local space, so the offset follows the stage's current rotation.
        transform.Translate(in_translation);
    }

    //回転（ローカル値）
    public void SetRotate(Vector3 in_eulerAngles)
    {
        transform.Rotate(in_eulerAngles);
    }


    /// <summary>
    /// 状態
    /// </summary>
    public STAGE_STATE State
    {
        // Reads and writes go to the shared instance, not to this object, so every Stage1 reports
        // the same state.
        set { m_instance.m_state = value; }
        get { return m_instance.m_state; }
    }
}
