using UnityEngine;

public class TutorialCanvas : MonoBehaviour {
    private static Canvas m_canvas;

	// Use this for initialization
	void Start () {
        m_canvas = GetComponent<Canvas>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Toggles only the first direct child of the canvas with this name; deeper children and a
    /// missing name are ignored.
    /// </summary>
    public static void SetActive(string in_name, bool in_flg) {
        foreach (Transform rChild in m_canvas.transform) {
            if (rChild.name == in_name) {
                rChild.gameObject.SetActive(in_flg);
                break;
            }
        }
    }
}
