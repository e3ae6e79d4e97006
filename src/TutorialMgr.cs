/*
 * Holds the shared tutorial progress: an on or off flag, the current STATE step and a counter that
 * starts at 1. Tutorial scripts read TutoState each frame and write the next step when their
 * condition is met. The instance is found by the GameObject name "TutorialMgr".
 */
using UnityEngine;

public class TutorialMgr : MonoBehaviour {
    public enum STATE {
        INVALID = -1,

		MARKER_START,
		MARKER,
		MARKER_END,

		MOVE_START,
		MOVE,
		MOVE_END,

		ROTATE_START,
		ROTATE,
		ROTATE_END,

		MAP_ROTATE_START,
		MAP_ROTATE,
		MAP_ROTATE_END,
		
		P_ROTATE_START,
		P_ROTATE,
		P_ROTATE_END,
		
		MAP_LEFT_ROTATE_START,
		MAP_LEFT_ROTATE,
		MAP_LEFT_ROTATE_END,

		P_BUTTON_START,
		P_BUTTON,
		P_BUTTON_END,

		JUMP_START,
		JUMP,
        JUMP_END,
    }

    private bool m_tutorial;
    private STATE m_tutorialState;
    private int m_tutoCnt;

	//	シングルトン
	static TutorialMgr m_instance = null;

	/// <summary>
	/// If an instance is already set, a later TutorialMgr returns here and is not kept across scene
	/// loads.
	/// </summary>
	void Awake() {
		if( m_instance != null ) {
			return;
		}

		//GameObjectが入れ替わった際などに再取得
		m_instance = GameObject.Find("TutorialMgr").GetComponent<TutorialMgr>();
        m_instance.m_tutoCnt = 1;
		DontDestroyOnLoad(this);
	}

	void Update() {
	}

	public static TutorialMgr GetInstance {
		get {
			if( m_instance == null ) {
				m_instance = GameObject.Find("TutorialMgr").GetComponent<TutorialMgr>();
                m_instance.m_tutoCnt = 1;
            }
			
			return m_instance;
		}
	}

    public int TutoCnt {
        get { return m_tutoCnt; }
        set { m_tutoCnt = value; }
    }

    public void NextTutoCnt() {
        m_tutoCnt++;
    }

    public bool Tutorial
    {
        get { return m_tutorial; }
        set { m_tutorial = value; }
    }

	public STATE TutoState
	{
		get { return m_tutorialState; }
		set { m_tutorialState = value; }
	}
}
