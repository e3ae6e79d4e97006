/*
 * Leaves the registration flow: a click plays the back sound, turns off each panel under
 * RegisterCanvas by name, then hides RegisterCanvas itself through BaseCanvas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TitleNoBtn : ButtonBase, IPointerEnterHandler
{
	[SerializeField] private Image m_btnImage = null;
	[SerializeField] private Sprite m_btnSprite = null;
	[SerializeField] private Sprite m_btnPushSprite = null;

	public override void Start()
	{
		base.Start();
	}

	void Update()
	{
		
	}

	/// <summary>
	/// Shows the pressed sprite on down and the normal sprite on up; PointerClick also restores the
	/// normal sprite.
	/// </summary>
	public void PointerDown(){m_btnImage.sprite = m_btnPushSprite;}
	public void PointerUp(){m_btnImage.sprite = m_btnSprite;}
	public void PointerClick()
	{
		SoundMgr.GetInstance.PlaySE("Common_SE_Back");

		m_btnImage.sprite = m_btnSprite;

		// Each of the five panels is deactivated explicitly, so none is still active when
		// RegisterCanvas is shown again.
		RegisterCanvas.SetActive("DialogBGImage", false);
		RegisterCanvas.SetActive("CheckDialogBGImage", false);
		RegisterCanvas.SetActive("CompleteDialogBGImage", false);
		RegisterCanvas.SetActive("NGInfoBGImage", false);
		RegisterCanvas.SetActive("ErrorBGImage", false);
		BaseCanvas.SetActive("RegisterCanvas", false);
	}

	public void OnPointerEnter(PointerEventData pointerEventData)
	{ }

	public void OnPointerExit(PointerEventData pointerEventData)
	{ }
}
