/*
 * Shows or hides a tutorial goal marker according to the shared TutorialMgr step. The marker is
 * made of the object's mesh, four twist child meshes and a particle effect loaded from Resources.
 * Start gathers these and hides them; Update reveals the marker when the step matches its
 * configured name, while Tutorial is set. It also advances the step from MARKER_END to MOVE_START
 * and from P_BUTTON_END to JUMP_START.
 */
using UnityEngine;

public class TutorialGoal : MonoBehaviour {
	/// <summary>
	/// Matched with Contains, so "tuto1" also matches a name such as "tuto10".
	/// </summary>
	[SerializeField] private string m_name;

	private GameObject m_goalObj;
	private MeshRenderer m_meshRenderer;
    private GameObject[] m_twistObj;
    private MeshRenderer[] m_twistMeshRenderer;
    private GameObject m_particle;

	// Use this for initialization
	void Start () {
        m_goalObj = gameObject;
		m_meshRenderer = m_goalObj.GetComponent<MeshRenderer>();
        m_twistObj = new GameObject[4];
        // Two twists sit directly under the goal, and each has a nested "twist (1)" child.
        m_twistObj[0] = m_goalObj.transform.Find("twist").gameObject;
        m_twistObj[1] = m_goalObj.transform.Find("twist").transform.Find("twist (1)").gameObject;
        m_twistObj[2] = m_goalObj.transform.Find("twist (1)").gameObject;
        m_twistObj[3] = m_goalObj.transform.Find("twist (1)").transform.Find("twist (1)").gameObject;

        m_twistMeshRenderer = new MeshRenderer[4];
        m_twistMeshRenderer[0] = m_twistObj[0].GetComponent<MeshRenderer>();
        m_twistMeshRenderer[1] = m_twistObj[1].GetComponent<MeshRenderer>();
        m_twistMeshRenderer[2] = m_twistObj[2].GetComponent<MeshRenderer>();
        m_twistMeshRenderer[3] = m_twistObj[3].GetComponent<MeshRenderer>();

        // Particleの生成
        Object particle = Resources.Load("Models/Goal/Particle System (goal) 1", typeof(Object));
        m_particle = Instantiate(particle) as GameObject;

        m_particle.transform.position = m_goalObj.transform.position;
        // Parenting keeps the particles on the goal, and the scale is reset to 1 after parenting.
        m_particle.transform.SetParent(m_goalObj.transform);
        m_particle.transform.localScale = new Vector3(1, 1, 1);

		SetMeshRenderer(false);
	}
	
	// Update is called once per frame
	void Update () {
        TutorialMgr tut = TutorialMgr.GetInstance;
        
		if( tut.Tutorial ) {
			switch( tut.TutoState ) {
				//ドラッグ
				case TutorialMgr.STATE.MARKER_START:
					if( m_name.Contains( "tuto1" ) ) {
						SetMeshRenderer( true );
					}
					break;
				// Every goal instance reacts to MARKER_END. The first one updated switches the
				// step to MOVE_START, so the dialog opens only once.
				case TutorialMgr.STATE.MARKER_END:
					tut.TutoState = TutorialMgr.STATE.MOVE_START;
					BaseCanvas.SetActive("MessageCanvas", true);
					MesCanvas.OpenMesDialog();
					break;
				case TutorialMgr.STATE.MOVE_START:
					break;

				//マップ回転
				case TutorialMgr.STATE.MAP_ROTATE_START:
					if( m_name.Contains( "tuto2" ) ) {
						SetMeshRenderer( true );
					}
					break;
                case TutorialMgr.STATE.MAP_LEFT_ROTATE_END:
                    if (m_name.Contains("tuto4")) {
                        SetMeshRenderer(true);
                    }
                    break;

				//ジャンプ
				case TutorialMgr.STATE.P_BUTTON_END:
					// Only the tuto3 goal moves the step on to JUMP_START, so the step waits at
					// P_BUTTON_END until that goal updates.
					if( m_name.Contains( "tuto3" ) ) {
                        Vector3 pos = new Vector3(-2.24f, 5.1f, 3.87f);
						SetMeshRenderer( true );
						TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.JUMP_START;
					}
					break;

				default:
					break;
			}
		}

        m_goalObj.transform.position = m_goalObj.transform.position;
	}

	/// <summary>
	/// Uses the renderers and particle object created in Start, so it cannot run before Start.
	/// </summary>
	public void SetMeshRenderer( bool in_flg ) {
		m_meshRenderer.enabled = in_flg;
        
        for (int i = 0; i < 4; i++) {
            m_twistMeshRenderer[i].enabled = in_flg;
        }

        //パーティクル
        m_particle.SetActive(in_flg);
	}

	public void SetParent( Transform in_transform ) {
		m_goalObj.transform.SetParent( in_transform );
	}
}
