/*
 * Lazily creates the goal from a Resources prefab at Stage1's "Goal_Locator", caches four nested
 * "twist" renderers, and spawns a particle effect parented to the goal. In tutorial mode the root
 * mesh, the twists and the effect start hidden, and Update turns them all back on once the
 * tutorial reaches its JUMP state. SetMeshRenderer switches the same set of renderers and the
 * effect together.
 */
using UnityEngine;

public class Goal : MonoBehaviour {

    /// <summary>
    /// The instance and the effect are static, so they are shared by every Goal component; the
    /// renderer array belongs to the instance.
    /// </summary>
    private static Goal m_instance;
    // エフェクト用
    private static GameObject m_particle;

    // レンダラー
    private MeshRenderer[] m_renderer;

    // シングルトン
    static public Goal GetInstance {
        get {
            // インスタンスが無い時は作る
            if (m_instance == null) {
                // スポーン位置の取得
                Vector3 pos = Stage1.GetInstance.transform.Find("Goal_Locator").transform.position;

                // ゴール用のプレハブを読みこむ。
                Object obj = Resources.Load("Models/Goal/GoalPrefab", typeof(Object));
                GameObject goal = Instantiate(obj) as GameObject;
                // The prefab must carry a Goal component on its root, and that component becomes
                // the singleton.
                m_instance = goal.GetComponent<Goal>();

                m_instance.transform.position = pos;

                // 4つ分のレンダラーの取得
                m_instance.m_renderer = new MeshRenderer[4];
                // Slots 0 and 2 are direct children, while slots 1 and 3 are the "twist (1)" child
                // nested under each of them.
                m_instance.m_renderer[0] = m_instance.transform.Find("twist").GetComponent<MeshRenderer>();
                m_instance.m_renderer[1] = m_instance.transform.Find("twist").transform.Find("twist (1)").GetComponent<MeshRenderer>();
                m_instance.m_renderer[2] = m_instance.transform.Find("twist (1)").GetComponent<MeshRenderer>();
                m_instance.m_renderer[3] = m_instance.transform.Find("twist (1)").transform.Find("twist (1)").GetComponent<MeshRenderer>();

                /////////////////////
                // 以下エフェクト用 //
                /////////////////////

                // エフェクト用のプレハブを読みこむ。
                Object particle = Resources.Load("Models/Goal/Particle System (goal) 1", typeof(Object));
                // The effect is placed at the goal position and then parented; single-argument
                // SetParent keeps that world position.
                m_particle = Instantiate(particle) as GameObject;

                // エフェクトの位置を定める
                m_particle.transform.position = pos;

                // エフェクトの親をゴールにする
                m_particle.transform.SetParent(m_instance.transform);

                // エフェクトのスケールは定める。
                m_particle.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                if (TutorialMgr.GetInstance.Tutorial) {
                    m_instance.GetComponent<MeshRenderer>().enabled = false;
                    for (int i = 0; i < 4; ++i) {
                        m_instance.m_renderer[i].enabled = false;
                    }

                    m_particle.SetActive(false);
                }
            }
            return m_instance;
        }
    }
    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        // テュートリアルモードでなければ処理終了
        if(!TutorialMgr.GetInstance.Tutorial) { return; }

        // ステートがJUMPでないならば処理終了
        if(TutorialMgr.STATE.JUMP != TutorialMgr.GetInstance.TutoState) { return; }

        // This runs on every frame of the JUMP state, so any SetMeshRenderer(false) call during
        // JUMP is undone on the next frame.
        m_instance.GetComponent<MeshRenderer>().enabled = true;
        for (int i = 0; i < 4; ++i) {
            m_instance.m_renderer[i].enabled = true;
        }

        m_particle.SetActive(true);
    }

    // エフェクトのポインタ返す。
    public GameObject GetParticle() { return m_particle; }
    // レンダラーとエフェクトの表示を切り替える。
    public void SetMeshRenderer(bool in_flg) {
        // The root renderer is read through m_instance, but the twists come from this component's
        // own array. Both are the same object when reached through GetInstance.
        m_instance.GetComponent<MeshRenderer>().enabled = in_flg;
        for (int i = 0; i < 4; ++i) {
            m_renderer[i].enabled = in_flg;
        }
        m_particle.SetActive(in_flg);
    }
}
