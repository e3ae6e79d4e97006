/*
 * Shows one ranking row's player name and highlights the local player's own entry. Rows come from
 * UserData as "nameId,name,..." strings. Start calls RankedName when the ranking canvas is active,
 * and it can be called again to refill the row for another stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingText : MonoBehaviour
{
    // ランキングのID
    [SerializeField] private int m_id = 0;
    // テキスト
    private Text m_text = null;

    private void Start()
    {
        m_text = GetComponent<Text>();

        // Start fills the row only when the ranking canvas is active, using the stage StageMgr has
        // provisionally selected.
        if( BaseCanvas.ActiveInHierarchy( "RankingCanvas" ) == false )
        {
        }
        else if( BaseCanvas.ActiveInHierarchy( "RankingCanvas" ) == true )
        {
            var stageMgr = StageMgr.GetInstance;
            RankedName( stageMgr.GetFileName( stageMgr.ProvisionalStageId ), m_id );
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void RankedName( string in_fileName, int in_id )
    {
        // ランキングを獲得する
        var data = UserData.GetInstance.GetRankingData( in_fileName, in_id );
        // An empty or missing row leaves the previous name and colour showing.
        if( data == null || data.Length == 0 )
	    {
            return;
	    }
        var commaIndex = -1;   // 「,」があればその位置が入る
        // 文字列が見つからなければ-1を返すので指定した文字が見つかった位置を探す
        commaIndex = data.IndexOf( "," );
        var nameId = -1;    // 名前ID
        // For example, "12,abc,83.25" gives nameId 12 and text "abc". The row needs at least two
        // commas and a numeric id before the first one.
        nameId = int.Parse( data.Substring( 0, commaIndex ) );
        data = data.Substring( commaIndex + 1 );

        // ランキング文字数判定（数値のみ）
        commaIndex = data.IndexOf( "," );

        var text = string.Empty;    // 名前
        text = data.Substring( 0, commaIndex );

        // 色決め（IDで判定）
        if( nameId == UserData.GetInstance.UserId )
        {
            var r = 255f;
            var g =  65f;
            var b =   0f;
            // The local player's name is drawn in orange, red 1, green about 0.25, blue 0; every
            // other name is white.
            var c = new Color( r / 255f, g / 255f, b / 255f );
            m_text.color = c;
        }
        else
        {
            m_text.color = Color.white;
        }

        m_text.text = text;
    }
}
