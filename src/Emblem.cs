/*
 * Spins a collectible emblem each fixed step until Direct is called. It then spends 60 fixed steps
 * spinning faster, rising and flagging the goal UI image that matches its name, and after that it
 * hides its mesh and disables its child collider. Nothing runs during or after a fade-out, or once
 * the player has cleared or reached game over.
 */
using UnityEngine;


public class Emblem : MonoBehaviour {
    ///////////////////////
    // 2020.9.5 Add //
    ///////////////////////
    // メッシュレンダラー（Emblemを子オブジェクトにしたから必要に）
    private MeshRenderer m_meshRenderer;

    // エンブレムが取られた時に上に浮かせるフラグ
    bool m_directFlg;
    // 浮かせるかを判断するのカウント変数
    int m_directCnt;
    // エンブレムの名前を格納
    string m_name;

    /// <summary>
    /// Write-only; EmblemMgr sets "Emblem1" to "Emblem4" right after cloning, and any other value
    /// skips the UI flag step.
    /// </summary>
    public string Name {
        set { m_name = value; }
    }

    // Use this for initialization
    void Start () {
        ///////////////////////
        // 2020.9.5 Add //
        ///////////////////////
        // メッシュレンダラーを取得
        m_meshRenderer = GetComponentInChildren<MeshRenderer>();

        // エンブレムが取られた時の浮かせるフラグを初期化
        m_directFlg = false;

        // エンブレムが取られた時の浮かせる変数を初期化
        m_directCnt = 0;
    }
    void FixedUpdate() {
        // フェードアウト中かフェードアウト後は処理終了
        if (Fade.DuringFadeOut() || Fade.CompletedFadeOut()) { return; }

        if (Player.NowActionState() == Player.ACTION_STATE.CLEAR ||
            Player.NowActionState() == Player.ACTION_STATE.GAMEOVER) {
            return;
        }

        // エンブレムが浮かされないならば
        if (!m_directFlg) {
            // 回す
            transform.Rotate(Vector3.up * 5.0f);
        }
        // エンブレムが浮遊してる状態ならば
        else if (m_directFlg) {
            // GoalについているUIのフラグを反応させる
            if (m_name == "Emblem1") {
                // The lookup and flag set repeat on every floating step, not just the first, so
                // the UI image named here must exist for the whole rise.
                GameObject.Find("Emblem1UIImg").GetComponent<EmblemUI>().GotEmblem = true;
            }
            else if (m_name == "Emblem2") {
                GameObject.Find("Emblem2UIImg").GetComponent<EmblemUI>().GotEmblem = true;
            }
            else if (m_name == "Emblem3") {
                GameObject.Find("Emblem3UIImg").GetComponent<EmblemUI>().GotEmblem = true;
            }
            else if (m_name == "Emblem4") {
                GameObject.Find("Emblem4UIImg").GetComponent<EmblemUI>().GotEmblem = true;
            }

            // エンブレムが浮かされたならば
            transform.Rotate(Vector3.up * 20.0f);
            // Rises 2/60 units per step, so the full 60-step float lifts the emblem 2 units.
            transform.Translate(Vector3.up * (2.0f / 60.0f));

            //60f回数えたら、エンブレムを消す
            m_directCnt++;

            // Clearing the flag sends the emblem back to the slow 5-degree spin, but with its
            // renderer and collider off it stays invisible and cannot be touched again.
            if(m_directCnt >= 60) {
                // エンブレムが浮かされないようにする
                m_directCnt = 0;
                m_directFlg = false;

                // エンブレムを透明に
                m_meshRenderer.enabled = false;
                // エンブレムのコリジョンを無くす
                GetComponentInChildren<Collider>().enabled = false;
            }
        }
    }

    // 当たった時に浮かせる
    public void Direct() {
        // A repeated call while floating changes nothing, since the counter keeps running.
        m_directFlg = true;
    }
}
