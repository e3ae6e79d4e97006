using UnityEngine;

public class FPS : MonoBehaviour {

    [RuntimeInitializeOnLoadMethod]
	// Use this for initialization
	void Awake () {
        // Requests 60 frames per second for the whole app; the object is kept across scenes.
        Application.targetFrameRate = 60;
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
