using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Has no behaviour; it only serves as a component in a scene.
/// </summary>
public class TapToStart : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
    }
}
