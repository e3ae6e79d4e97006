/*
 * Back button on the name-check step: a press shows the pushed sprite, and a click plays the back
 * sound, hides this object and shows the name-entry dialog again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CancelBtn : ButtonBase,IPointerEnterHandler
{
	[SerializeField] private Image m_btnImage = null;
	[SerializeField] private Sprite m_btnSprite = null;
	[SerializeField] private Sprite m_btnPushSprite = null;
	// Start is called before the first frame update
	public override void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	void Update()
	{
		
	}
	/// <summary>
	/// Gives the pressed look. PointerUp and PointerClick both restore the normal sprite, so the
	/// button never stays pushed after a click.
	/// </summary>
	public void PointerDown()
	{
		m_btnImage.sprite = m_btnPushSprite;
	}

	public void PointerUp()
	{
		m_btnImage.sprite = m_btnSprite;
	}

	public void PointerClick()
	{
		SoundMgr.GetInstance.PlaySE("Common_SE_Back");

		m_btnImage.sprite = m_btnSprite;
		
		// This object is hidden first, then DialogBGImage on the registration canvas is activated.
		gameObject.SetActive(false);
		RegisterCanvas.SetActive("DialogBGImage", true);
	}

	public void OnPointerEnter(PointerEventData pointerEventData)
	{ }

	public void OnPointerExit(PointerEventData pointerEventData)
	{ }
}
