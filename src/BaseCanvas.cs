/*
 * Toggles, queries or enables direct children of one Canvas by name, through static methods. The
 * Canvas is stored in a static field in Awake, so these methods need that object to have woken and
 * use the last Canvas that did.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseCanvas : MonoBehaviour {

    //メンバ変数
    private static Canvas m_canvas;

    //初期化、更新
    void Awake()
    {
        m_canvas = GetComponent<Canvas>();
    }
    void Update() { }

    //アクティブ管理
    public static void SetActive(string in_name, bool in_flg)
    {
        //1つ1つのキャンパスにアクセスする
        foreach (Transform child in m_canvas.transform)
        {
            //名前が一致したキャンパスのアクティブを入れ替える
            if (child.name == in_name)
            {
                // Only the first child with a matching name is changed.
                child.gameObject.SetActive(in_flg);
                break;
            }
        }
    }

    //アクティブ確認
    public static bool ActiveInHierarchy(string in_name)
    {
        //1つ1つのキャンパスにアクセスする
        foreach (Transform child in m_canvas.transform)
        {
            //名前が一致したらそのキャンパスのActiveInHierarchyを返す
            if (child.name == in_name)
            {
                // Reports the hierarchy state, so it is false if a parent is inactive, and also
                // when no child matches.
                return child.gameObject.activeInHierarchy;
            }
        }
        //見つからなければfalseを返す
        return false;
    }

    //有効化、無効化
    public static void CanvasEnable(string in_name, bool in_flg)
    {
        //1つ1つのキャンパスにアクセスする
        foreach (Transform child in m_canvas.transform)
        {
            //名前が一致したキャンパスのアクティブを入れ替える
            if (child.name == in_name)
            {
                // Only the child's Canvas component is switched and the object stays active; the
                // child must carry a Canvas component.
                child.gameObject.GetComponent<Canvas>().enabled = in_flg;
                break;
            }
        }
    }
}
