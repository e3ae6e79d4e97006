/*
 * Keeps the player's id, name, option flags and per-stage best scores in PlayerPrefs behind a
 * lazily created singleton. On first run the getter writes defaults: the name, every option set to
 * 1, and 5999.99 for each stage's best score, which counts as not cleared; stage 0 is unlocked and
 * the rest are locked. Otherwise it loads the stored values and rebuilds the stage lock states
 * from the best scores. Scores are stored as strings keyed by stage name, and a lower score is
 * better. Ranking rows are held only in memory as newline-separated text.
 */
using UnityEngine;

public class UserData : MonoBehaviour
{
	/// <summary>
	/// EnableFile and SaveUserId treat the presence of this key as the sign that a save exists.
	/// </summary>
	public const string FILE_ID = "uesrId";
	private const string FILE_NAME = "userData";
	private const string FILE_OPTION = "optionData";

	[SerializeField]
	private string[] m_fileName;

	private struct RankingScore
	{
		public string stageId;
		public int	id;
		public string name;
		public float score;
	}

	private int id;
	private string userName;
	/// <summary>
	/// Five slots, one per stage, each holding newline-separated ranking rows.
	/// </summary>
	private string[] m_rankingData;
	/// <summary>
	/// Holds whichever stored score was read or saved most recently.
	/// </summary>
	private float m_bestScore;
	private string m_optionData;

	static private UserData m_instance = null;
	static public UserData GetInstance{
		get	{
			if (m_instance == null) {
				GameObject	instance = new GameObject ("UserData");
				m_instance = instance.AddComponent<UserData> ();
				m_instance.id = 0;
				m_instance.userName = string.Empty;
				m_instance.m_rankingData = new string[5];
				for (int i = 0; i < 5; i++) {
					m_instance.m_rankingData [i] = string.Empty;
				}
				m_instance.m_bestScore = 0;

				if (!PlayerPrefs.HasKey (UserData.FILE_ID)) {
					m_instance.userName = "あなた" + '\n';
					PlayerPrefs.SetString (FILE_NAME, m_instance.userName);

					m_instance.m_optionData = string.Empty;
					m_instance.m_optionData += "SE=1" + '\n';
					m_instance.m_optionData += "BGM=1" + '\n';
					m_instance.m_optionData += "Camera=1" + '\n';

					PlayerPrefs.SetString (FILE_OPTION, m_instance.m_optionData);

					m_instance.m_bestScore = 5999.99f;
					for (int i = 0; i < 5; i++) {
						string f = System.Convert.ToString (m_instance.m_bestScore);
						PlayerPrefs.SetString (StageMgr.GetInstance.GetFileName (i), f);
					}
					PlayerPrefs.Save ();
					StageMgr.GetInstance.SetState (0, StageMgr.STATE.UNLOCK);
					TutorialMgr.GetInstance.Tutorial = true;
					TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.INVALID;

					for (int i = 1; i < 5; i++) {
						StageMgr.GetInstance.SetState (i, StageMgr.STATE.LOCK);
					}
				} else {
					m_instance.id = int.Parse (PlayerPrefs.GetString (FILE_ID));
					m_instance.userName = PlayerPrefs.GetString (FILE_NAME);
					m_instance.m_optionData = PlayerPrefs.GetString (FILE_OPTION);

					for (int i = 0; i < 5; i++) {
						string s = "stage" + (i + 1).ToString ();

						// m_instance is already assigned at this point, so GetInstance returns the
						// same object instead of recursing. Example: if stage1 is 120.5 and the
						// rest are 5999.99, the states become CLEAR, UNLOCK, LOCK, LOCK, LOCK; a
						// stage unlocks only when the one before it is CLEAR.
						if (GetInstance.BestScore (s) >= 5999.99f) {
							if ((i - 1) >= 0) {
								if (StageMgr.GetInstance.GetState (i - 1) == StageMgr.STATE.UNLOCK) {
									StageMgr.GetInstance.SetState (i, StageMgr.STATE.LOCK);
								} else if (StageMgr.GetInstance.GetState (i - 1) == StageMgr.STATE.LOCK) {
									StageMgr.GetInstance.SetState (i, StageMgr.STATE.LOCK);
								} else if (StageMgr.GetInstance.GetState (i - 1) == StageMgr.STATE.CLEAR) {
									StageMgr.GetInstance.SetState (i, StageMgr.STATE.UNLOCK);
								}
							} else {
								StageMgr.GetInstance.SetState (i, StageMgr.STATE.UNLOCK);
								TutorialMgr.GetInstance.Tutorial = true;
								TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.INVALID;
							}
						} else {
							StageMgr.GetInstance.SetState (i, StageMgr.STATE.CLEAR);
							TutorialMgr.GetInstance.Tutorial = false;
							TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.INVALID;
						}
					}
				}
			}
			return m_instance;
		}
	}

	void Start ()
	{
		// The object created by the getter finds m_instance already set, so this only runs for a
		// UserData placed in a scene before any getter call.
		if (m_instance == null) {
			GameObject	instance = new GameObject ("UserData");
			m_instance = instance.AddComponent<UserData> ();
			m_instance.userName = string.Empty;
			m_instance.m_rankingData = new string[5];
			for (int i = 0; i < 5; i++) {
				m_instance.m_rankingData [i] = string.Empty;
			}

			// Like the getter, this checks the id key, which the else branch parses.
			if (!PlayerPrefs.HasKey (FILE_ID)) {
				m_instance.userName = "あなた" + '\n';
				PlayerPrefs.SetString (FILE_NAME, m_instance.userName);

				m_instance.m_optionData = string.Empty;
				m_instance.m_optionData += "SE=1" + '\n';
				m_instance.m_optionData += "BGM=1" + '\n';
				m_instance.m_optionData += "Camera=1" + '\n';

				PlayerPrefs.SetString (FILE_OPTION, m_instance.m_optionData);

				m_instance.m_bestScore = 5999.99f;
				for (int i = 0; i < 5; i++) {
					string f = System.Convert.ToString (m_instance.m_bestScore);
					PlayerPrefs.SetString (StageMgr.GetInstance.GetFileName (i), f);
				}
				PlayerPrefs.Save ();
				StageMgr.GetInstance.SetState (0, StageMgr.STATE.UNLOCK);
				TutorialMgr.GetInstance.Tutorial = true;
				TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.INVALID;

				for (int i = 1; i < 5; i++) {
					StageMgr.GetInstance.SetState (i, StageMgr.STATE.LOCK);
				}
			} else {
				m_instance.id = int.Parse (PlayerPrefs.GetString (FILE_ID));
				m_instance.userName = PlayerPrefs.GetString (FILE_NAME);
				m_instance.m_optionData = PlayerPrefs.GetString (FILE_OPTION);

				for (int i = 0; i < 5; i++) {
					string s = "stage" + (i + 1).ToString ();

					if (GetInstance.BestScore (s) >= 5999.99f) {
						if ((i - 1) >= 0) {
							if (StageMgr.GetInstance.GetState (i - 1) == StageMgr.STATE.UNLOCK) {
								StageMgr.GetInstance.SetState (i, StageMgr.STATE.LOCK);
							} else if (StageMgr.GetInstance.GetState (i - 1) == StageMgr.STATE.LOCK) {
								StageMgr.GetInstance.SetState (i, StageMgr.STATE.LOCK);
							} else if (StageMgr.GetInstance.GetState (i - 1) == StageMgr.STATE.CLEAR) {
								StageMgr.GetInstance.SetState (i, StageMgr.STATE.UNLOCK);
							}
						} else {
							StageMgr.GetInstance.SetState (i, StageMgr.STATE.UNLOCK);
							TutorialMgr.GetInstance.Tutorial = true;
							TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.INVALID;
						}
					} else {
						StageMgr.GetInstance.SetState (i, StageMgr.STATE.CLEAR);
						TutorialMgr.GetInstance.Tutorial = false;
						TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.INVALID;
					}
				}
			}
		}
	}
	
	void Update ()
	{	
	}

	//　ベストスコアを取得
	public float BestScore(string in_stageName)
	{
		return ReadBestScore (in_stageName);
	}

	//　指定のステージのベストスコア読み出し
	private float ReadBestScore(string in_stageName)
	{
		string read_data = PlayerPrefs.GetString (in_stageName);				// 全部のステージの中から読み出し
		float data = float.Parse (read_data);
		m_instance.m_bestScore = data;
		return data;
	}

	public void SaveBestScore(string in_stageName, float in_score)
	{
		m_instance.m_bestScore = ReadBestScore (in_stageName);
		// Only a strictly lower score is written; an equal or higher score returns without saving.
		// Example: a stored 80.2 followed by 75 writes 75.
		if (in_score < m_instance.m_bestScore) {
			m_instance.m_bestScore = in_score;
		} else {
			return;
		}
		string saveData = System.Convert.ToString (m_instance.m_bestScore);
		PlayerPrefs.SetString (in_stageName, saveData);
		PlayerPrefs.Save ();
	}

	// セーブファイルがあるかどうか
	public bool EnableFile()
	{
		if (!PlayerPrefs.HasKey (FILE_ID)) {
			return false;
		}
		return true;
	}

	public void SaveUserId(int in_id)
	{
		// Once an id exists, later calls are ignored, and from then on TitleScene skips
		// registration.
		if (!PlayerPrefs.HasKey (FILE_ID)) {
			m_instance.id = in_id;
			PlayerPrefs.SetString (FILE_ID, m_instance.id.ToString ());
			PlayerPrefs.Save ();
		}
	}

	public int UserId{
		get{
			return m_instance.id;
		}
	}

	// ランキングスコアをセット
	public void SetRankingData(string in_data, int in_no)
	{
		m_instance.m_rankingData [in_no] = in_data;
	}

	//　スコアデータを取得
	public string GetRankingData(string in_stageName, int in_no)
	{
		// Stage names map by substring to slots 0 to 4, and in_no then picks one row through Trim.
		if (in_stageName.Contains ("stage1")) {
			return Trim (m_instance.m_rankingData [0], in_no);
		} else if (in_stageName.Contains ("stage2")) {
			return Trim (m_instance.m_rankingData [1], in_no);
		} else if (in_stageName.Contains ("stage3")) {
			return Trim (m_instance.m_rankingData [2], in_no);
		} else if (in_stageName.Contains ("stage4")) {
			return Trim (m_instance.m_rankingData [3], in_no);
		} else if (in_stageName.Contains ("stage5")) {
			return Trim (m_instance.m_rankingData [4], in_no);
		}

		// A name matching no stage returns the whole slot at in_no rather than a row.
		return m_instance.m_rankingData [in_no];
	}

	private string Trim(string in_data, int in_no)
	{
		string data = in_data;
		string[] token = new string[5];
		for (int i = 0; i < 5; i++) {
			int index = -1;
			index = data.IndexOf ("\n");
			// Once no newline remains, index is -1, so Substring(0) keeps the remainder and every
			// later token repeats it. Example: "a\nb" yields a, b, b, b, b.
			if (index == -1) {
				token [i] = data;
			} else
				token [i] = data.Substring (0, index);
			data = data.Substring (index + 1);
		}

		return token [in_no];
	}

	public void SetOptionData(string in_keyword, int in_data)
	{
		string beforeData = GetOptionData (in_keyword).ToString ();

		string fromData = in_keyword + "=" + beforeData;
		string toData = in_keyword + "=" + in_data.ToString();
		// Replaces every "key=old" occurrence with "key=new", then persists the whole option
		// string.
		m_optionData = m_optionData.Replace(fromData, toData);
		PlayerPrefs.SetString (FILE_OPTION, m_optionData);
		PlayerPrefs.Save ();
	}

	public int GetOptionData(string in_keyword)
	{
		string data = m_optionData;
		int index = -1;
		index = data.IndexOf (in_keyword);

		// Skips the keyword and the '=' and reads a single character, so values are single digits.
		// Example: in "SE=1\nBGM=0\n", BGM is found at 5, 5 + 4 = 9, and position 9 holds '0'.
		index += in_keyword.Length + 1;
		string str = data.Substring (index, 1);
		return int.Parse (str);
	}

	public void UpdateBestScore(string in_stageName, float in_data)
	{
		float beforeData = ReadBestScore (in_stageName);
		// Uses the same lower-is-better rule as SaveBestScore, but leaves m_bestScore at the
		// previously stored value.
		if (in_data < beforeData) {
			PlayerPrefs.SetString (in_stageName, System.Convert.ToString (in_data));
			PlayerPrefs.Save ();
		}
	}
}
