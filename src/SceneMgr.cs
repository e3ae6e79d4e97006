/*
 * Keeps the current and previous scene names in a singleton for other scripts. Unity runs Init
 * before the first scene loads, which creates the object, so GetInstance is not null from the
 * start. The names are only what callers assign through the properties; this class does not read
 * them from Unity's SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// シーン管理クラス
public class SceneMgr:MonoBehaviour
{
    // インスタンス
    static SceneMgr m_instance;

    // 現在のシーン
    private string m_nowSceneName;

    // 一個前のシーン
    private string m_oldSceneName;

    #region Singleton process

    /// <summary>
    /// BeforeSceneLoad makes Init run before any scene's Awake or Start, so scripts in the first
    /// scene can already use GetInstance.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Init()
    {
        // Gameobjectを作成
        GameObject obj = new GameObject("SceneMgr");
        // シーンマネージャーをアタッチ
        obj.AddComponent<SceneMgr>();
        // インスタンスを取得する
        m_instance = obj.GetComponent<SceneMgr>();
        // The name starts empty, so string checks such as Contains return false until a scene name
        // is assigned. OldSceneName starts as null instead.
        m_instance.m_nowSceneName = string.Empty;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {


    }

    /// <summary>
    /// インスタンス
    /// </summary>
    public static SceneMgr GetInstance
    {
        get
        {
            return m_instance;
        }
    }

    #endregion Singleton process

    /// <summary>
    /// 現在のシーン名
    /// </summary>
    public string NowSceneName
    {
        get
        {
            return m_nowSceneName;
        }

        set
        {
            m_nowSceneName = value;
        }
    }

    /// <summary>
    /// 一個前のシーン
    /// </summary>
    public string OldSceneName
    {
        get
        {
            return m_oldSceneName;
        }

        set
        {
            m_oldSceneName = value;
        }
    }
}
