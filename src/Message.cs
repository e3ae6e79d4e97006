/*
 * Holds the dialogue asset CSV/Message_Dialog from Resources as one string and looks up records in
 * it. Loading reads the asset line by line and joins the lines with nothing between them. Because
 * the string is static, this happens once per run, from Start or Load. Read returns everything
 * after a given id, and callers cut that at their own end marker.
 */
using System.IO;

using UnityEngine;
using UnityEngine.UI;


public class Message : MonoBehaviour
{
    static private TextAsset m_csvFile = null;  // csvファイル
    static private string m_string = null;      // 読み込んだ文字列

    private void Start()
    {
        // 文章アセットの読み込み
        if( m_string == string.Empty || m_string == null )
        {
            m_csvFile = Resources.Load( "CSV/Message_Dialog" ) as TextAsset;
            StringReader reader = new StringReader( m_csvFile.text );
            m_string = string.Empty;

            // Lines are appended without separators, so record boundaries survive only as markers
            // inside the text.
            while( reader.Peek() > -1 ) 
            { 
                var line = reader.ReadLine();
                m_string += line;
            };
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // フェード中なら弾く
        if( Fade.CompletedFadeIn() == false )
        {
            return;
        }
    }


    /// <summary>
    /// メッセージファイルを読み込む
    /// </summary>
    static public void Load()
    {
        if( m_string == string.Empty || m_string == null )
        {
            m_csvFile = Resources.Load( "CSV/Message_Dialog" ) as TextAsset;
            StringReader reader = new StringReader( m_csvFile.text );
            m_string = string.Empty;

            while( reader.Peek() > -1 )
            {
                var line = reader.ReadLine();
                m_string += line;
            };
        }
    }

    /// <summary>
    /// メッセージファイル読み込み用
    /// </summary>
    /// <param name="in_id"></param>
    /// <returns></returns>
    static public string Read( string in_id )
    {
        var s = m_string;

        var idLength = in_id.Length;
        var startIndex = 0;
        // Uses the first occurrence of the id. Start or Load must have run first, since m_string
        // is null before that.
        startIndex = s.IndexOf( in_id );

        // +1は改行分
        startIndex += idLength + 1;
        // Skips the id plus one character, e.g. id "S1_01-1" found at 40 gives start 48. The
        // result runs to the end of the whole file.
        s = m_string.Substring( startIndex );

        return s;
    }
}
