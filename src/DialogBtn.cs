using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DialogBtn : MonoBehaviour, IPointerEnterHandler {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Sets the shared ResultScene flag, shows the dialog canvas by enabling its Canvas component,
	/// then hides DialogButton.
	/// </summary>
	public void PointerClick() {
        
        SoundMgr.GetInstance.PlaySE("Common_SE_System");

        ResultScene.timeScaleFlg = true;
        
        GameObject dialogCanvas = GameObject.Find("BaseCanvas/DialogCanvas");
		// The object must exist at this exact path; GameObject.Find returns null otherwise and
		// this line throws.
		dialogCanvas.GetComponent<Canvas>().enabled = true;

		ResultCanvas.SetActive("DialogButton", false);
    }

	public void OnPointerEnter (PointerEventData pointerEventData) {
	}

	public void OnPointerExit (PointerEventData pointerEventData) {
	}
}
