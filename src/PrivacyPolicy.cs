/*
 * Privacy policy button. It swaps sprites on press and release; a click restores the normal sprite
 * and opens a fixed web address through Application.OpenURL, with no sound effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PrivacyPolicy : ButtonBase, IPointerEnterHandler
{
	[SerializeField] private Image m_image = null;
	[SerializeField] private Sprite m_btnSprite = null;
	[SerializeField] private Sprite m_btnPushSprite = null;

	public override void Start()
	{
		base.Start();
	}
	// Update is called once per frame
	void Update()
	{
		
	}
	public void PointerDown()
	{
		//押された時
		//  push画像に切り替え
		
		m_image.sprite = m_btnPushSprite;

	}
	public void PointerUp()
	{
		//押されてない時
		//  通常画像
		m_image.sprite = m_btnSprite;
	}
	public void PointerClick()
	{
		m_image.sprite = m_btnSprite;
		OpenPrivacyPolicy();
	}
	public void OnPointerEnter(PointerEventData pointerEventData)
	{ }

	public void OnPointerExit(PointerEventData pointerEventData)
	{ }

	/// <summary>
	/// Application.OpenURL passes the address to the platform's handler for web links.
	/// </summary>
	void OpenPrivacyPolicy() {
		Application.OpenURL("http://www.company.example/privacy.html");
	}
}
