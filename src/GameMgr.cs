/*
 * Holds the emblem count and clear time across scene loads in a lazily created singleton.
 * GetInstance builds the GameObject on first use, and Awake marks it to survive scene changes.
 * GameScene resets both values through init, and ResultScene reads them to compute the scores.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMgr : MonoBehaviour
{
    private static GameMgr m_instance;

    private int m_emblemNum;

    private float m_time;

    public static GameMgr GetInstance
    {
        get
        {
            // インスタンスがnullだったら
            if (m_instance == null) {
                GameObject obj = new GameObject("GameMgr");
                m_instance = obj.AddComponent<GameMgr>();
                m_instance.m_emblemNum = 0;
                m_instance.m_time = 0;
            }
            return m_instance;
        }
    }

    private void Awake()
    {
        // Without this, the emblem count and time gathered in GameScene would be lost when
        // ResultScene loads.
        DontDestroyOnLoad(this);
    }

    void Update()
    {

    }

    public void init()
    {
        // This writes through m_instance, so it resets the singleton's values whichever component
        // it is called on.
        m_instance.m_emblemNum = 0;
        m_instance.m_time = 0;
    }

    public int EmblemNum
    {
        get
        {
            return m_emblemNum;
        }

        set
        {
            m_emblemNum = value;
        }
    }

    public float Time
    {
        get
        {
            return m_time;
        }

        set
        {
            m_time = value;
        }
    }
}
