using UnityEngine;
using UnityEngine.UI;
using static CameraMgr;

public class PauseCanvas : MonoBehaviour
{
   static private Canvas m_canvas;

    // Start is called before the first frame update
    void Start()
    {
        // Stored in a static field, so SetActive only works after this Start has run and always
        // acts on the last PauseCanvas started.
        m_canvas = GetComponent<Canvas>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public static void SetActive(string in_name,bool in_flg)
    {
        foreach (Transform child in m_canvas.transform)
        {
            // Only direct children are searched and only the first one with a matching name is
            // switched.
            if(child.name == in_name)
            {
                child.gameObject.SetActive(in_flg);
                break;
            }
        }
    }
}
