/*
 * Loops an arrow animation: over one second the x scale grows from 0 to 1 while the arrow slides
 * from x -432 to 0 at the same rate. It then holds for m_waitTime seconds and restarts, and Pos
 * exposes the static position.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour {
    [SerializeField] private float m_waitTime;

	private static Vector3 m_pos;
    private float m_scale;
    private float m_timeCnt;

	// Use this for initialization
	void Start () {
        m_pos = new Vector3(-432, 0, 0);
        m_scale = 0;
	}
	
	// Update is called once per frame
	void Update () {
        m_scale += Time.deltaTime;
        m_pos.x += 432 * Time.deltaTime;

        if (m_scale >= 1) {
            m_scale = 1;
            m_pos.x = 0;

            //ループ
            m_timeCnt += Time.deltaTime;

            if (m_timeCnt >= m_waitTime) {
                m_timeCnt = 0;
                m_scale = 0;
                m_pos.x = -432;
            }
        }

        transform.localPosition = m_pos;
        transform.localScale = new Vector3(m_scale, 1, 1);
	}

	public static Vector3 Pos
	{
		get { return m_pos;}
	}
}
