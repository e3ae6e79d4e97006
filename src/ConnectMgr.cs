using UnityEngine;

/// <summary>
/// 接続のカウントを管理する
/// </summary>
public class ConnectMgr : MonoBehaviour
{

    /// <summary>
    /// A shared counter; Start sets it to 0 each time a ConnectMgr starts, and every other change
    /// goes through Count.
    /// </summary>
    private static int m_count;	    // カウント


    // Use this for initialization
    private void Start()
    {
        m_count = 0;
    }


    // Update is called once per frame
    private void Update()
    {

    }

    /// <summary>
    /// The count has no bounds; callers decide what the value means.
    /// </summary>
    public static int Count
    {
        get
        {
            return m_count;
        }

        set
        {
            m_count = value;
        }
    }

}
