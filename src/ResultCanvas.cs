/*
 * Lets other scripts show or hide a direct child of this Canvas by name through a static method.
 * It works only after Awake has stored the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultCanvas : MonoBehaviour
{
    static Canvas m_canvas;

    void Awake() {
        m_canvas = GetComponent<Canvas>();
    }

    void Update() {
    }

    public static void SetActive(string in_name, bool in_flg) {
        // Only direct children are searched, and the first name match wins. An unmatched name does
        // nothing.
        foreach(Transform child in m_canvas.transform) {
            if (child.name == in_name) {
                child.gameObject.SetActive(in_flg);
                break;
            }
        }
    }
}
