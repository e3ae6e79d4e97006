using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for buttons with a serialized Button reference and a flag shared by all buttons.
/// </summary>
public class ButtonBase : MonoBehaviour {
    [SerializeField]
    protected Button m_btn = null;
    /// <summary>
    /// Static, so it is shared by every subclass; any Start sets it true for all.
    /// </summary>
    protected static bool m_enableAll = false;

    // Use this for initialization
    public virtual void Start() {
        m_enableAll = true;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
