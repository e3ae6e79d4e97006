/*
 * On/off toggle for sound effects. Start reads the saved "SE" option, where 1 means on and any
 * other value, such as 0, means off. It then sets the matching sprite and mutes or unmutes SE in
 * SoundMgr. Each click flips the state, updates the sprite and the mixer, and saves 1 or 0 back to
 * UserData. Press and release pick the pushed or normal sprite of the current state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SEBtn : ButtonBase, IPointerEnterHandler
{
	[SerializeField] private Image m_image = null;
	[SerializeField] private Sprite m_btnBeforeSprite = null;
	[SerializeField] private Sprite m_btnBeforePushSprite = null;
	[SerializeField] private Sprite m_btnAfterSprite = null;
	[SerializeField] private Sprite m_btnAfterPushSprite = null;
	/// <summary>
	/// True while sound effects are muted, which selects the "After" sprites; false selects the
	/// "Before" sprites.
	/// </summary>
	bool m_changeFlg;
	public override void Start()
	{
		base.Start();
		if (UserData.GetInstance.GetOptionData("SE") == 1)
		{
			m_changeFlg = false;
			m_image.sprite = m_btnBeforeSprite;
			SoundMgr.GetInstance.UnMute("SE");
		}
		else
		{
			m_changeFlg = true;
			m_image.sprite = m_btnAfterSprite;
			SoundMgr.GetInstance.Mute("SE");
		}
	}
	// Update is called once per frame
	void Update()
	{
		
	}
	public void PointerDown()
	{
		if (!m_changeFlg)
		{
			m_image.sprite = m_btnBeforePushSprite;
		}
		else if (m_changeFlg)
		{
			m_image.sprite = m_btnAfterPushSprite;
		}
	}
	public void PointerUp()
	{
		if (!m_changeFlg)
		{
			m_image.sprite = m_btnBeforeSprite;
		}
		else if (m_changeFlg)
		{
			m_image.sprite = m_btnAfterSprite;
		}
	}
	public void PointerClick()
	{
		// The click sound is requested while the old setting is still in force, before the flag
		// flips.
		SoundMgr.GetInstance.PlaySE("Common_SE_Button");
		m_changeFlg = !m_changeFlg;
		if (!m_changeFlg)
		{
			m_image.sprite = m_btnBeforeSprite;
			SoundMgr.GetInstance.UnMute("SE");
			UserData.GetInstance.SetOptionData("SE", 1);
		}
		else if (m_changeFlg)
		{
			m_image.sprite = m_btnAfterSprite;
			SoundMgr.GetInstance.Mute("SE");
			UserData.GetInstance.SetOptionData("SE", 0);
		}
	}
	public void OnPointerEnter(PointerEventData pointerEventData)
	{ }

	public void OnPointerExit(PointerEventData pointerEventData)
	{ }
}
