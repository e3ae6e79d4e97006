/*
 * Retry button on the connection error panel. A click hides the ErrorImage child, posts the name
 * held in InputTextMgr again through Connect.RegisterName, and sets a flag that Update uses to
 * poll Connect each frame. A failed retry plays the error sound and shows ErrorImage again, with
 * this object left visible. A successful retry hides this object and opens CompleteDialogBGImage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

public class ReConnectBtn : ButtonBase, IPointerEnterHandler
{
	[SerializeField] private Image m_btnImage = null;
	[SerializeField] private Sprite m_btnSprite = null;
	[SerializeField] private Sprite m_btnPushSprite = null;
	/// <summary>
	/// True from a click until Update handles the finished request.
	/// </summary>
	bool m_clickFlg;
	// Start is called before the first frame update
	public override void Start()
	{
		base.Start();
		m_clickFlg = false;
	}

	// Update is called once per frame
	void Update()
	{
		if (m_clickFlg)
		{
			if (Connect.GetInstance.IsConnecting)
			{
				Debug.Log("再接続中");
			}
			else if (Connect.GetInstance.IsConnected)
			{
				if (Connect.GetInstance.IsError)
				{
					Debug.Log("接続エラー2");
					m_clickFlg = false;
					SoundMgr.GetInstance.PlaySE("Common_SE_Error");
					// Transform.Find with a plain name searches only this object's direct
					// children, so ErrorImage must be one of them.
					gameObject.transform.Find("ErrorImage").gameObject.SetActive(true);
				}
				else
				{
					Debug.Log("再接続完了");
					m_clickFlg = false;
					gameObject.SetActive(false);
					// ErrorImage's own active flag is turned back on before this object goes
					// inactive.
					gameObject.transform.Find("ErrorImage").gameObject.SetActive(true);
					RegisterCanvas.SetActive("CompleteDialogBGImage", true);
				}
			}
		}

	}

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

		m_clickFlg = true;

		//ユーザー名の取得
		//Textコンポーネントがついてるオブジェクトだったらなんでもとってこれる

		Text username = InputTextMgr.InputText;
		// Unlike the check button, no whitespace or word check runs before the name is sent again.
		List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
		formData.Add(new MultipartFormDataSection("username", username.text));
		StartCoroutine(Connect.GetInstance.RegisterName(formData));
		gameObject.transform.Find("ErrorImage").gameObject.SetActive(false);
	}

	public void OnPointerEnter(PointerEventData pointerEventData)
	{ }

	public void OnPointerExit(PointerEventData pointerEventData)
	{ }
}
