/*
 * Confirms a registration name. Start loads the NGWord text resource into a list, one entry per
 * line. A click rejects a name that starts with a half-width space, a full-width space or a tab,
 * or that exactly equals a listed line; a rejected name plays the error sound, hides this object
 * and shows NGInfoBGImage. An accepted name is posted as the "username" form field through
 * Connect.RegisterName. Update then polls Connect each frame until it reports a result, and opens
 * either ErrorBGImage or CompleteDialogBGImage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.IO;
using UnityEngine.Networking;

public class CheckOKBtn : ButtonBase, IPointerEnterHandler
{
	[SerializeField] private Image m_btnImage =	null;
	[SerializeField] private Sprite m_btnSprite	= null;
	[SerializeField] private Sprite m_btnPushSprite	= null;
	/// <summary>
	/// True from a click until Update handles a finished request or the name is rejected. While it
	/// is false, Update does nothing.
	/// </summary>
	bool m_clickFlg;

	static TextAsset m_csvFile;
	/// <summary>
	/// Static, yet every Start rebuilds it from scratch, so it holds the lines loaded by the last
	/// instance to start.
	/// </summary>
	static List<string> m_NGWord;

	// Start is called before the first frame update
	public override void Start()
	{
		base.Start();

		m_NGWord = new List<string>();//テキストファイルから読み込んだ不正ワードを格納

		m_csvFile = Resources.Load("CSV/NGWord") as TextAsset;//csvファイル

		StringReader reader = new StringReader(m_csvFile.text);//テキストの情報を引っ張り出す

		while (reader.Peek() > -1)//ファイルの最後に着いたら-1になる
		{
			string line = reader.ReadLine();//一行ずつ読み込む
			m_NGWord.Add(line);//文字列の追加
		}
		m_clickFlg = false;
	}

	// Update is called once per frame
	void Update()
	{
		// Update waits while IsConnecting is true and acts once IsConnected is true. Both result
		// branches clear the flag, so a result is handled only once.
		if (m_clickFlg)
		{
			if (Connect.GetInstance.IsConnecting)
			{
				Debug.Log("接続中");
			}
			else if (Connect.GetInstance.IsConnected)
			{
				if (Connect.GetInstance.IsError)
				{
					Debug.Log("接続エラー");
					m_clickFlg = false;
					gameObject.SetActive(false);
					SoundMgr.GetInstance.PlaySE("Common_SE_Error");
					RegisterCanvas.SetActive("ErrorBGImage", true);
				}
				else
				{
					Debug.Log("接続完了");
					m_clickFlg = false;
					gameObject.SetActive(false);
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

		// Set before validation so Update can begin polling. The rejection branch clears it again
		// because no request is sent in that case.
		m_clickFlg = true;

		//ユーザー名の取得
		//Textコンポーネントがついてるオブジェクトだったらなんでもとってこれる
		Text username = InputTextMgr.InputText;

		//"禁止ワード"を取得してそこにnameが入っていたら不正と判定

		bool hitFlg = false;
		//下記のチェック

		//半角空白チェック
		//全角空白チェック
		//タブ文字チェック

		if (username.text[0].Equals(' '))
		{
			hitFlg = true;
		}
		else if (username.text[0].Equals('　'))
		{
			hitFlg = true;
		}
		else if (username.text[0].Equals('\t'))
		{
			hitFlg = true;
		}
		else
		{
			// Each line must match the whole name exactly and case-sensitively: a line "admin"
			// blocks "admin" but not "Admin" or "admin1".
			for (int i = 0; i < m_NGWord.Count; i++)
			{
				if (m_NGWord[i].Equals(username.text))
				{
					hitFlg = true;
					break;
				}
			}
		}

		if(hitFlg)
		{
			Debug.Log("hit");
			m_clickFlg = false;
			gameObject.SetActive(false);
			SoundMgr.GetInstance.PlaySE("Common_SE_Error");
			RegisterCanvas.SetActive("NGInfoBGImage", true);
		}
		else
		{
			Debug.Log("noHit");
			List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
			formData.Add(new MultipartFormDataSection("username", username.text));
			// The coroutine runs on this component, and Unity stops the coroutines of an inactive
			// object. For that reason this object is hidden only in Update, after Connect reports
			// completion.
			StartCoroutine(Connect.GetInstance.RegisterName(formData));
		}
	}

	public void OnPointerEnter(PointerEventData pointerEventData)
	{ }

	public void OnPointerExit(PointerEventData pointerEventData)
	{ }
}
