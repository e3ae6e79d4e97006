/*
 * Plays a looping ripple on a UI image: scale grows by 1.5 × m_speed per second while alpha drops
 * by m_speed per second, and both reset when either limit is reached. During MARKER the ripple
 * stays at a fixed point. During MOVE it follows TutorialHand.Pos, offset by (-74, +74).
 */
using UnityEngine;

public class TutorialRipple : MonoBehaviour {
    [SerializeField] private float m_speed;

    private UnityEngine.UI.Image m_image;
    private float m_scale;
    private float m_alpha;
    private Vector3 m_pos;
    private bool m_initFlg;

	// Use this for initialization
	void Start () {
        m_image = GetComponent<UnityEngine.UI.Image>();

        m_scale = 0;
        m_alpha = 1;
        m_initFlg = false;
	}

    // Update is called once per frame
	void Update () {
        m_scale += Time.deltaTime * 1.5f * m_speed;
        m_alpha -= Time.deltaTime * m_speed;

        // Scale and alpha run out together. With m_speed 2, scale reaches 1.5 and alpha reaches 0
        // after 0.5 seconds.
        if (m_scale >= 1.5f || m_alpha <= 0) {
            m_scale = 0;
            m_alpha = 1;
        }

        Color color = m_image.color;
        color.a = m_alpha;
        m_image.color = color;
        m_image.transform.localScale = new Vector3(m_scale, m_scale, m_scale);

        switch (TutorialMgr.GetInstance.TutoState) {
            //ドラッグ
            case TutorialMgr.STATE.MARKER:
                if (!m_initFlg) {
                    m_initFlg = true;
                    m_pos = new Vector3(-258, -440, 0);
                }

                transform.localPosition = m_pos;
                break;
            case TutorialMgr.STATE.MOVE:
                if (!m_initFlg) {
                    m_initFlg = true;
                    m_pos = TutorialHand.Pos;
                    m_pos.x -= 74;
                    m_pos.y += 74;
                }

                m_pos.x = TutorialHand.Pos.x - 74;
                m_pos.y = TutorialHand.Pos.y + 74;
                
                // (-424,-4) is the hand's restart point (-350,-78) shifted by the offset, so the
                // ripple restarts when the hand jumps back.
                if (m_pos == new Vector3(-424, -4, 0)) {
                    m_scale = 0;
                    transform.localScale = new Vector3(m_scale, m_scale, m_scale);
                     m_alpha = 1;
                     Color c = m_image.color;
                     c.a = m_alpha;
                     m_image.color = c;

                }
                
                transform.localPosition = m_pos;
                break;

            default:
                m_initFlg = false;
                break;
        }
	}
}
