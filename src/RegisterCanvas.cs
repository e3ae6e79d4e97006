/*
 * Gives static access, by name, to the direct children of the canvas this component sits on. Awake
 * stores the Canvas in a static field, so the static methods work only after some instance has
 * woken, and the last instance to wake is the one used. SetActive and CanvasEnable act on the
 * first child with the given name.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterCanvas : MonoBehaviour
{
	//このキャンバスのSetActiveだけが他のものとは異なる
	static Canvas m_canvas = null;

	void Awake()
	{
		m_canvas = GetComponent<Canvas>();
	}
	// Update is called once per frame
	void Update()
	{
		
	}

	public static void SetActive(string in_name, bool in_flg)
	{
		foreach (Transform child in m_canvas.transform)
		{
			//子要素の名前が指定の名前だったら
			if (child.name == in_name)
			{
				child.gameObject.SetActive(in_flg);
				break;
			}
		}
	}
	/// <summary>
	/// Returns false both for an unknown name and for a child that is inactive itself or sits under
	/// an inactive parent.
	/// </summary>
	public static bool ActiveInHierarchy(string in_name)
	{
		foreach (Transform child in m_canvas.transform)
		{
			if (child.name == in_name)
			{
				return child.gameObject.activeInHierarchy;
			}
		}
		return false;
	}

	public static void CanvasEnable(string in_name, bool in_flg)
	{
		foreach (Transform child in m_canvas.transform)
		{
			if (child.name == in_name)
			{
				// Toggles only the child's Canvas component, so the child GameObject stays active
				// while hidden. The child must carry a Canvas.
				child.gameObject.GetComponent<Canvas>().enabled = in_flg;
				break;
			}
		}
	}
}
