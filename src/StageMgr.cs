/*
 * Persistent stage selector. Three parallel inspector arrays hold each stage's file name, stage
 * path and collision path, all indexed by the current stage id. The GetInstance getter finds the
 * object named "StageMgr" on first use, sets the id to 0, copies it into the provisional id and
 * creates a five-entry state array. Next and Prev move the current id with wrap-around and pull
 * the provisional id along with it; the Prov variants move only the provisional id.
 */
using UnityEngine;

public class StageMgr : MonoBehaviour
{
	public enum STATE
	{
		/// <summary>
		/// The values are -1, 1 and 2, so a fresh state entry, which is 0, matches none of them
		/// until SetState assigns one.
		/// </summary>
		LOCK=-1,
		UNLOCK = 1,
		CLEAR = 2
	}

	/// <summary>
	/// Wrap-around uses m_fileName.Length, so m_stagePath and m_stageColPath need at least as many
	/// entries for the Now... properties to stay in range.
	/// </summary>
	[SerializeField] private string[] m_fileName;
	[SerializeField] private string[] m_stagePath;
	[SerializeField] private string[] m_stageColPath;

	//privateメンバ
	private int m_nowStageId;
	private int m_provisionalStageId;//Dialogでボタンを押すと元に戻すので仮保存

	static StageMgr m_instance = null;

	STATE[] m_state;
	public static StageMgr GetInstance//インスタンス
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = GameObject.Find("StageMgr").GetComponent<StageMgr>();
				m_instance.m_nowStageId = 0;//ゲームスタートした時はステージは0に初期化
				m_instance.m_provisionalStageId = m_instance.m_nowStageId;

				m_instance.m_state = new STATE[5];
			}
			return m_instance;
		}
	}


	//-------------------------------------------------------------------
	                  void Awake()
	//-------------------------------------------------------------------
	{
		// Only the getter sets m_instance. This check therefore keeps across scene loads any
		// StageMgr that wakes before the first GetInstance call.
		if (m_instance != null)
		{
			return;
		}

		DontDestroyOnLoad(this);
	}
	// Update is called once per frame
	void Update()
	{
		
	}
	public string NowStagePath { get { return m_stagePath[m_nowStageId]; } }
	public string NowStageColPath { get { return m_stageColPath[m_nowStageId]; } }
	public string NowFileName { get { return m_fileName[m_nowStageId]; } }
	public string GetFileName(int in_id){ return m_fileName[in_id]; }
	public int GetFileNum { get { return m_fileName.Length; } }
	public void NextStage()
	{
		m_nowStageId++;
		// Wraps forward: with three files, id 2 becomes 0.
		if (m_nowStageId >= m_fileName.Length) m_nowStageId = 0;
		m_provisionalStageId = m_nowStageId;
	}
	public void PrevStage()
	{
		m_nowStageId--;
		// Wraps backward: with three files, id 0 becomes 2.
		if (m_nowStageId < 0) m_nowStageId = m_fileName.Length - 1; ;
		m_provisionalStageId = m_nowStageId;
	}
	public int NowIndex { get { return m_nowStageId; } }
	/// <summary>
	/// Moves only the provisional id and leaves NowIndex and the Now... properties unchanged.
	/// Setting ProvisionalStageId back to NowIndex undoes any browsing.
	/// </summary>
	public void NextStageProv()
	{
		m_provisionalStageId++;
		if (m_provisionalStageId >= m_fileName.Length) m_provisionalStageId = 0;
	}
	public void PrevStageProv()
	{
		m_provisionalStageId--;
		if (m_provisionalStageId < 0) m_provisionalStageId = m_fileName.Length - 1;
	}
	public int ProvisionalStageId
	{
		get { return m_provisionalStageId; }
		set { m_provisionalStageId = value; }
	}
	/// <summary>
	/// Both accessors go through m_instance rather than this object, and the index must be 0 to 4
	/// to fit the five-entry array.
	/// </summary>
	public void SetState(int in_no, STATE in_state) { m_instance.m_state[in_no] = in_state; }
	public STATE GetState(int in_no) { return m_instance.m_state[in_no]; }
}
