/*
 * Keeps a loading-message text that survives scene loads and can be shown or hidden from anywhere
 * through the static Enable setter.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 読み込み中の表記
/// </summary>
public class LoadingMes : MonoBehaviour
{
    // テキスト
    private Text m_text = null;

    // 消されないやつ
    private bool m_dontDestroy = false;

    /// <summary>
    /// The first instance to wake finds LoadingMesCanvas and caches the Text at
    /// LoadingMes/LoadingMesText beneath it. Enable depends on this having run.
    /// </summary>
    private void Awake()
    {
        if( m_instance == null )
        {
            // 追加する処理
            m_instance = GameObject.Find( "LoadingMesCanvas" ).GetComponent<LoadingMes>();
            // 子
            m_instance.m_text = m_instance.transform.Find( "LoadingMes" ).transform.Find( "LoadingMesText" ).GetComponent<Text>();
        }

        if( m_dontDestroy == false )
        {
            // 消さない
            m_dontDestroy = true;
            DontDestroyOnLoad( m_instance );
        }
    }

    // Update is called once per frame
    private void Update()
    {

    }

    public static bool Enable
    {   // 処理の切り替え用（テキストのコンポーネントのオンオフ切替）
        set
        {
            m_instance.m_text.enabled = value;
        }
    }

    private static LoadingMes m_instance = null;
}
