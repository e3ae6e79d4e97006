/*
 * Turns the object about z from 0 to 90 degrees over one second, holds at 90 for m_waitTime
 * seconds, then snaps back to 0 and repeats.
 */
using UnityEngine;

public class TutorialRotation : MonoBehaviour {
    [SerializeField] private float m_waitTime;

    private float m_rotate;
    private float m_waitCnt;

	// Use this for initialization
	void Start () {
        m_rotate = 0;
	}
	
	// Update is called once per frame
	void Update () {
        m_rotate += 90 * Time.deltaTime;

        if (m_rotate >= 90) {
            m_rotate = 90;

            //ループ
            m_waitCnt += Time.deltaTime;

            if (m_waitCnt >= m_waitTime) {
                m_waitCnt = 0;
                m_rotate = 0;
            }
        }

        Quaternion rotation = Quaternion.Euler(0, 0, m_rotate);
        transform.localRotation = rotation;
	}
}
