/*
 * Moves or fades a tutorial hand image according to the TutorialMgr step. In MARKER it stays
 * fixed, in MOVE it sweeps right on a loop, and during the rotation steps its alpha blinks.
 * P_ROTATE_START and MAP_LEFT_ROTATE_START are advanced here to their running steps once the hand
 * has been placed. Pos is static and is read by TutorialRipple.
 */
using UnityEngine;

public class TutorialHand : MonoBehaviour {
    [SerializeField] private float m_waitTime;

    private UnityEngine.UI.Image m_image;
	private static Vector3 m_pos;   //位置
    private float m_alpha;  //αチャンネル
    private float m_waitCnt;    //待ち時間のカウント
    /// <summary>
    /// Set on the first frame of a handled step so its start position or alpha is applied once. It
    /// is cleared only in the default branch, so the setup reruns only after an unhandled step has
    /// been seen.
    /// </summary>
    private bool m_initFlg; //初期化フラグ

	// Use this for initialization
	void Start () {
        m_image = GetComponent<UnityEngine.UI.Image>();

        m_pos = new Vector3(-186, -516, 0);
        m_initFlg = false;
	}
	
	// Update is called once per frame
	void Update() {
        switch (TutorialMgr.GetInstance.TutoState) {
                //ドラッグ
            case TutorialMgr.STATE.MARKER:
                if (!m_initFlg) {
                    m_initFlg = true;
                    m_pos = new Vector3(-186, -516, 0);
                }

                transform.localPosition = m_pos;
                break;
            case TutorialMgr.STATE.MOVE:
                if (!m_initFlg) {
                    m_initFlg = true;
                    m_pos = new Vector3(-350, -78, 0);
                }

                // Moving from -350 at 850 per second, the hand reaches the 500 limit in exactly
                // one second, then waits m_waitTime before jumping back.
                m_pos.x += 850 * Time.deltaTime;

                if (m_pos.x >= 500) {
                    m_pos.x = 500;

                    //ループ
                    m_waitCnt += Time.deltaTime;

                    if (m_waitCnt >= m_waitTime) {
                        m_waitCnt = 0;
                        m_pos.x = -350;
                    }
                }

                transform.localPosition = m_pos;
                break;

            //マップ回転
            case TutorialMgr.STATE.MAP_ROTATE:
            case TutorialMgr.STATE.P_ROTATE:
            case TutorialMgr.STATE.MAP_LEFT_ROTATE:            
              if (!m_initFlg) {
                    m_initFlg = true;
                    m_alpha = 0;
                }

                m_alpha += Time.deltaTime;

                // Alpha ramps from 0 to 1 over one second and then snaps to 0, which gives a
                // one-second blink.
                if (m_alpha >= 1) {
                    m_alpha = 0;
                }

                Color color = m_image.color;
                color.a = m_alpha;
                m_image.color = color;
                break;

            default:
                m_initFlg = false;

                if (TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.P_ROTATE_START) {
                    m_pos = new Vector3(-310, -850, 0);
                    transform.localPosition = m_pos;
                    TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.P_ROTATE;
                } else if (TutorialMgr.GetInstance.TutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE_START) {
                    m_pos = new Vector3(-116, -616, 0);
                    transform.localPosition = m_pos;
                    TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.MAP_LEFT_ROTATE;
                }
                break;
        }
	}

	public static Vector3 Pos
	{
		get { return m_pos; }
	}
}
