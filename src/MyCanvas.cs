/*
 * Static helpers for the main game Canvas. Awake stores the Canvas on this object in a static
 * field, and every other method works through it, so Awake must have run before any of them are
 * called. SetActive toggles direct children by name, and UIOff and UIOn hide or restore the play
 * buttons and the timer and emblem canvases. PauseOn and PauseOff switch the play buttons'
 * interactability.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲーム内の独自キャンバス管理クラス
/// </summary>
public class MyCanvas : MonoBehaviour {

    /// <summary>
    /// This field is shared by all instances; if several MyCanvas components wake, the last Awake
    /// wins.
    /// </summary>
    private static Canvas m_canvas;         //キャンバス

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        m_canvas = GetComponent<Canvas>();
    }

    /// <summary>
    /// フレーム毎更新
    /// </summary>
    void Update()
    {

    }

    /// <summary>
    /// 表示切替
    /// </summary>
    /// <param name="in_name">オブジェクトの名前</param>
    /// <param name="in_flg">表示状態</param>
    public static void SetActive(string in_name,bool in_flg)
    {
        // Iterating a Transform visits only its direct children, inactive ones included, so this
        // can re-show a hidden button. The first name match wins, and an unknown name does
        // nothing.
        foreach (Transform trans in m_canvas.transform)
        {
            if (trans.name == in_name)
            {
                trans.gameObject.SetActive(in_flg);
                return;
            }
        }
    }

    /// <summary>
    /// UIオフ
    /// </summary>
    public static void UIOff()
    {
        SetActive("PauseButton", false);
        SetActive("PButton", false);
        SetActive("MapRotateButton", false);
        SetActive("RotateLeftButton", false);
        SetActive("RotateFrontButton", false);
        SetActive("RotateRightButton", false);
        SetActive("RotateBackButton", false);

        // Only the Canvas components are disabled, so these children stop drawing but their
        // GameObjects stay active and keep running their scripts.
        m_canvas.transform.Find("TimerCanvas").GetComponent<Canvas>().enabled = false;
        m_canvas.transform.Find("EmblemCanvas").GetComponent<Canvas>().enabled = false;
    }

    /// <summary>
    /// UIオン
    /// </summary>
    public static void UIOn()
    {
        SetActive("PauseButton", true);
        SetActive("PButton", true);
        SetActive("MapRotateButton", true);

        // GameObject.Find skips inactive objects, so rotate buttons turned off by UIOff are not
        // found here and stay hidden; only active ones get interactable restored.
        GameObject obj = GameObject.Find("Canvas/RotateLeftButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = true;
        }
        obj = GameObject.Find("Canvas/RotateFrontButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = true;
        }
        obj = GameObject.Find("Canvas/RotateRightButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = true;
        }
        obj = GameObject.Find("Canvas/RotateBackButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = true;
        }

        m_canvas.transform.Find("TimerCanvas").GetComponent<Canvas>().enabled = true;
        m_canvas.transform.Find("EmblemCanvas").GetComponent<Canvas>().enabled = true;
    }

    /// <summary>
    /// ポーズオン
    /// </summary>
    public static void PauseOn()
    {
        // These three are looked up without a check, so they must be active when this is called;
        // the rotate buttons may be absent and are then skipped.
        GameObject.Find("Canvas/PauseButton").GetComponent<Button>().interactable = false;
        GameObject.Find("Canvas/PButton").GetComponent<Button>().interactable = false;
        GameObject.Find("Canvas/MapRotateButton").GetComponent<Button>().interactable = false;
        GameObject obj = GameObject.Find("Canvas/RotateLeftButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = false;
        }
        obj = GameObject.Find("Canvas/RotateFrontButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = false;
        }
        obj = GameObject.Find("Canvas/RotateRightButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = false;
        }
        obj = GameObject.Find("Canvas/RotateBackButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// ポーズオフ
    /// </summary>
    public static void PauseOff()
    {
        // Mirrors PauseOn, with the same requirement that the first three buttons are active.
        GameObject.Find("Canvas/PauseButton").GetComponent<Button>().interactable = true;
        GameObject.Find("Canvas/PButton").GetComponent<Button>().interactable = true;
        GameObject.Find("Canvas/MapRotateButton").GetComponent<Button>().interactable = true;
        GameObject  obj = GameObject.Find("Canvas/RotateLeftButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = true;
        }
        obj = GameObject.Find("Canvas/RotateFrontButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = true;
        }
        obj = GameObject.Find("Canvas/RotateRightButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = true;
        }
        obj = GameObject.Find("Canvas/RotateBackButton");
        if (obj)
        {
            obj.GetComponent<Button>().interactable = true;
        }
    }
}
