using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Deletes every PlayerPrefs key when the scene starts, so everything saved there is reset.
/// </summary>
public class Debugscene : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        //セーブデータ削除
        PlayerPrefs.DeleteAll();
        Debug.Log("delete");
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
