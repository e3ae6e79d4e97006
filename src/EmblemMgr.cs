/*
 * Builds the stage's four emblems from Resources prefabs, names them "Emblem1" to "Emblem4" so
 * each can flag its goal UI image, and places each at a child transform of Stage1's instance.
 * Either the lazy GetInstance getter or Start on a component placed in the scene does the
 * building. Both create a new "EmblemMgr" GameObject and store its fresh component in m_instance,
 * instead of using the component that runs the code. They read different child names for the spawn
 * points. SetParent and LocalRotation act on the stored instance's array, so one of these paths
 * must run first.
 */
using UnityEngine;

public class EmblemMgr : MonoBehaviour {

    /// <summary>
    /// Static reference shared by all EmblemMgr components. Unity's overloaded null check reports a
    /// destroyed manager as null, so the getter builds a new set after the old object is gone.
    /// </summary>
    private static EmblemMgr m_instance;

    // エンブレム配列
    Emblem[] m_emblem;

    // シングルトン
    static public EmblemMgr GetInstance {
        get {
            // インスタンスが無い時は作る
            if (m_instance == null) {

                // 下記で生成されるエンブレムの場所を定める
                // スポーン位置の取得
                GameObject obj = new GameObject("EmblemMgr");
                // The added component's own Start runs later, finds m_instance already set, and so
                // builds no second set of emblems.
                m_instance = obj.AddComponent<EmblemMgr>();

                // Index i of this array is the spawn point for emblem i, so the order of these
                // lookups must match the order of the prefabs below.
                Vector3[] pos = new Vector3[4];
                pos[0] = Stage1.GetInstance.transform.Find("emblem").transform.position;
                pos[1] = Stage1.GetInstance.transform.Find("emblem8").transform.position;
                pos[2] = Stage1.GetInstance.transform.Find("emblem9").transform.position;
                pos[3] = Stage1.GetInstance.transform.Find("emblem10").transform.position;

                // エンブレムの配列を初期化
                m_instance.m_emblem = new Emblem[4];

                // エンブレム4つ分のプレハブを読みこむ。
                Object em1 = Resources.Load("Models/Emblem/Stage_Emblem1_Prefab", typeof(Emblem));
                Object em2 = Resources.Load("Models/Emblem/Stage_Emblem2_Prefab", typeof(Emblem));
                Object em3 = Resources.Load("Models/Emblem/Stage_Emblem3_Prefab", typeof(Emblem));
                Object em4 = Resources.Load("Models/Emblem/Stage_Emblem4_Prefab", typeof(Emblem));

                // エンブレムのクローンを作ってからエンブレムにアタッチ
                m_instance.m_emblem[0] = Instantiate(em1) as Emblem;
                // The name is assigned before the clone's first FixedUpdate, which reads it to
                // choose its UI image.
                m_instance.m_emblem[0].Name = "Emblem1";
                m_instance.m_emblem[1] = Instantiate(em2) as Emblem;
                m_instance.m_emblem[1].Name = "Emblem2";
                m_instance.m_emblem[2] = Instantiate(em3) as Emblem;
                m_instance.m_emblem[2].Name = "Emblem3";
                m_instance.m_emblem[3] = Instantiate(em4) as Emblem;
                m_instance.m_emblem[3].Name = "Emblem4";

                // エンブレムの移動
                for(int i = 0; i < 4; ++i)
                {
                    m_instance.m_emblem[i].transform.position = pos[i];
                }

            }
            return m_instance;
        }
    }

    // Use this for initialization
    void Start () {
        // インスタンスが無い時は作る
        if (m_instance == null) {
            // 下記で生成されるエンブレムの場所を定める
            // スポーン位置の取得
            GameObject obj = new GameObject("EmblemMgr");
            // Same construction as the getter, except that the spawn points come from the
            // "Emblem_Locator_" children.
            m_instance = obj.AddComponent<EmblemMgr>();

            Vector3[] pos = new Vector3[4];
            pos[0] = Stage1.GetInstance.transform.Find("Emblem_Locator_1").transform.position;
            pos[1] = Stage1.GetInstance.transform.Find("Emblem_Locator_2").transform.position;
            pos[2] = Stage1.GetInstance.transform.Find("Emblem_Locator_3").transform.position;
            pos[3] = Stage1.GetInstance.transform.Find("Emblem_Locator_4").transform.position;

            // エンブレムの配列を初期化
            m_instance.m_emblem = new Emblem[4];

            // エンブレム4つ分のプレハブを読みこむ。
            Object em1 = Resources.Load("Models/Emblem/Stage_Emblem1_Prefab", typeof(Emblem));
            Object em2 = Resources.Load("Models/Emblem/Stage_Emblem2_Prefab", typeof(Emblem));
            Object em3 = Resources.Load("Models/Emblem/Stage_Emblem3_Prefab", typeof(Emblem));
            Object em4 = Resources.Load("Models/Emblem/Stage_Emblem4_Prefab", typeof(Emblem));

            // エンブレムのクローンを作ってからエンブレムにアタッチ
            m_instance.m_emblem[0] = Instantiate(em1) as Emblem;
            m_instance.m_emblem[0].Name = "Emblem1";
            m_instance.m_emblem[1] = Instantiate(em2) as Emblem;
            m_instance.m_emblem[1].Name = "Emblem2";
            m_instance.m_emblem[2] = Instantiate(em3) as Emblem;
            m_instance.m_emblem[2].Name = "Emblem3";
            m_instance.m_emblem[3] = Instantiate(em4) as Emblem;
            m_instance.m_emblem[3].Name = "Emblem4";

            // エンブレムの移動
            for (int i = 0; i < 4; ++i) {
                m_instance.m_emblem[i].transform.position = pos[i];
            }
        }
    }
	
	// Update is called once per frame
	void Update () {

    }

    /// <summary>
    /// Works on m_instance's emblems whichever EmblemMgr it is called on. Transform.SetParent with
    /// one argument keeps each emblem's world position.
    /// </summary>
    public void SetParent(Transform in_parent) {
        for(int i = 0; i < 4; ++i) {
            m_instance.m_emblem[i].transform.SetParent(in_parent);
        }
    }

    /// <summary>
    /// Sets rotation relative to each emblem's parent, so calling it after SetParent rotates the
    /// emblems in the new parent's frame.
    /// </summary>
    public void LocalRotation(Quaternion in_quaternion) {
        for (int i = 0; i < 4; ++i) {
            m_instance.m_emblem[i].transform.localRotation = in_quaternion;
        }
    }
}
