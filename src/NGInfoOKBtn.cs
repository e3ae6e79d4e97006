/*
 * Acknowledges the rejected-name notice: a click plays the button sound, shows the name-entry
 * dialog again and hides this object, so the user can type a different name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NGInfoOKBtn : ButtonBase, IPointerEnterHandler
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
	/// Shows the pressed sprite; PointerUp and PointerClick restore the normal one.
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
		SoundMgr.GetInstance.PlaySE("Common_SE_Button");

		m_btnImage.sprite = m_btnSprite;

		RegisterCanvas.SetActive("DialogBGImage", true);

		gameObject.SetActive(false);
	}

	public void OnPointerEnter(PointerEventData pointerEventData)
	{ }

	public void OnPointerExit(PointerEventData pointerEventData)
	{ }
}
