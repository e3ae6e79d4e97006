/*
 * Shows the emblem slot icon. Each frame after the fade-in it shows either the empty frame or the
 * collected emblem sprite, depending on the GotEmblem flag that other code sets. During the
 * tutorial it also dims the icon to half alpha for the early tutorial steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmblemUI : MonoBehaviour {

    [SerializeField]
    private Image m_image;
    [SerializeField]
    private Sprite m_emblemFrame;       //エンブレム保持前
    [SerializeField]
    private Sprite m_emblemSprite;      //エンブレム保持済み

    /// <summary>
    /// Start resets this to false, so any GotEmblem value set before Start runs is lost.
    /// </summary>
    private bool m_gotEmblem;           //エンブレムゲットしてるかどうか

    // Use this for initialization
    void Start () {
        m_gotEmblem = false;
	}
	
	// Update is called once per frame
	void Update () {

        //シーン移動終わってなければ処理しない
        if (!Fade.CompletedFadeIn()) { return; }

        // The sprite is reassigned every frame rather than only on change, so setting GotEmblem
        // takes effect on the next frame after the fade.
        if (!m_gotEmblem)
        {
            m_image.sprite = m_emblemFrame;
        }
        else if (m_gotEmblem)
        {
            m_image.sprite = m_emblemSprite;
        }

        // Outside the tutorial the alpha is left at whatever value it was last set to.
        if (TutorialMgr.GetInstance.Tutorial)
        {
            //アルファ値設定
            TutorialMgr.STATE state = TutorialMgr.GetInstance.TutoState;
            bool alphaFlg = false;
            alphaFlg |= (state == TutorialMgr.STATE.INVALID || state == TutorialMgr.STATE.MARKER_START);
            alphaFlg |= (state == TutorialMgr.STATE.MARKER);
            alphaFlg |= (state == TutorialMgr.STATE.MOVE);
            alphaFlg |= (state == TutorialMgr.STATE.ROTATE);
            alphaFlg |= (state == TutorialMgr.STATE.MAP_ROTATE);
            alphaFlg |= (state == TutorialMgr.STATE.P_ROTATE);
            alphaFlg |= (state == TutorialMgr.STATE.MAP_LEFT_ROTATE);
            alphaFlg |= (state == TutorialMgr.STATE.P_BUTTON);
            alphaFlg |= (state == TutorialMgr.STATE.JUMP);

            Color col = m_image.color;
            if (alphaFlg)
            {
                col.a = 0.5f;
                // In MARKER the icon goes back to full alpha while the player is waiting or
                // moving, and stays at 0.5 during other actions.
                if (state == TutorialMgr.STATE.MARKER)
                {
                    if (Player.NowActionState() == Player.ACTION_STATE.WAIT ||
                        Player.NowActionState() == Player.ACTION_STATE.MOVE)
                    {
                        col.a = 1;
                    }
                }
            }
            else
            {
                col.a = 1;
            }
            m_image.color = col;
        }
	}

    /// <summary>
    /// 獲得フラグ
    /// </summary>
    public bool GotEmblem
    {
        get { return m_gotEmblem; }
        set { m_gotEmblem = value; }
    }
}
