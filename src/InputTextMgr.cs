/*
 * Holds one shared Text reference in a static field, which stays null until something sets it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 入力された名前のテキストを保持する
/// RegisterOKBtnが入れて、CheckOKBtnとReConnectBtnが送信に使う
/// </summary>
public static class InputTextMgr
{
	//名前入力欄のテキスト
	private static Text m_inputText = null;

	public static Text InputText
	{
		get { return m_inputText; }
		set { m_inputText = value; }
	}
}
