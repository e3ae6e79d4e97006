using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using static CameraMgr;

/// <summary>
/// Holds the dialog image set in the inspector; it has no behaviour of its own.
/// </summary>
public class PauseDialog : MonoBehaviour
{
    [SerializeField]
    Image m_dialogImage;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
