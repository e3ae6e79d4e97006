/*
 * OK button of the name-entry dialog. A click reads the input field's Text by its full scene path
 * and stops if the text is empty. Otherwise it stores that Text in InputTextMgr, shows the check
 * dialog with the name copied into it, and hides the entry dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RegisterOKBtn : ButtonBase, IPointerEnterHandler
{
	[SerializeField] private Image m_btnImage =	null;
	[SerializeField] private Sprite m_btnSprite	= null;
	[SerializeField] private Sprite m_btnPushSprite	= null;
	public override void Start()
	{
		base.Start();
	}
	void Update()
	{
		
	}
	public void PointerDown(){m_btnImage.sprite = m_btnPushSprite;}
	public void PointerUp(){m_btnImage.sprite = m_btnSprite;}
	public void PointerClick()
	{
		SoundMgr.GetInstance.PlaySE("Common_SE_Button");

		m_btnImage.sprite = m_btnSprite;

		//string名前取得
		Text inputText = GameObject.Find("TitleCanvas/RegisterCanvas/DialogBGImage/DialogImage/InputField/Text").GetComponent<Text>();

		//名前入力してない時
		if (inputText.text == null || inputText.text.Length == 0)
		{
			// On an empty name nothing changes and the entry dialog stays open.
			return;
		}

		//inputタグからもらってきたやつをstaticに入力
		InputTextMgr.InputText = GameObject.Find("TitleCanvas/RegisterCanvas/DialogBGImage/DialogImage/InputField/Text").GetComponent<Text>();

		//確認dialog出す
		RegisterCanvas.SetActive("CheckDialogBGImage", true);

		// GameObject.Find returns only active objects. The check dialog must therefore be
		// activated before this lookup, and the entry dialog hidden only after its Text has been
		// found.
		Text textForName = GameObject.Find("TitleCanvas/RegisterCanvas/CheckDialogBGImage/CheckDialogImage/Text").GetComponent<Text>();
		// What InputTextMgr holds is the Text component itself, so the check and retry buttons
		// read whatever text it has when they use it.
		textForName.text = InputTextMgr.InputText.text;

		RegisterCanvas.SetActive("DialogBGImage", false);
	}

	public void OnPointerEnter(PointerEventData pointerEventData)
	{ }

	public void OnPointerExit(PointerEventData pointerEventData)
	{ }
}
