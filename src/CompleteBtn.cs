/*
 * Ends the registration flow after success: a click plays the button sound, hides this object and
 * switches off the RegisterCanvas child through BaseCanvas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

public class CompleteBtn : ButtonBase, IPointerEnterHandler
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

		// Only this object and the canvas are switched off. The panels under RegisterCanvas keep
		// whatever active state they had.
		gameObject.SetActive(false);
		BaseCanvas.SetActive("RegisterCanvas", false);
	}

	public void OnPointerEnter(PointerEventData pointerEventData)
	{ }

	public void OnPointerExit(PointerEventData pointerEventData)
	{ }
}
