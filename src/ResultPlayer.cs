/*
 * Plays the result character's animations. Start grabs the child Animator and sets the state to
 * WAIT. FixedUpdate then keeps the Run bool false while waiting, or fires the IsClear trigger once
 * in CLEAR. It stops driving the animator once a fade-out starts. Everything is static, so
 * ResultScene can switch to CLEAR through ClearMotion without holding a reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultPlayer : MonoBehaviour
{
    enum ACTION_STATE
    {
        WAIT,
        CLEAR,
    }
    /// <summary>
    /// These static fields hold a single state and animator, so only one ResultPlayer can be driven
    /// at a time.
    /// </summary>
    private static ACTION_STATE m_actionState;

    private static Animator m_animator;
    private static string m_animeName;

    // Use this for initialization
    void Start()
    {
        m_animator = GetComponentInChildren<Animator>();
        m_actionState = ACTION_STATE.WAIT;

        m_animeName = string.Empty;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (Fade.DuringFadeOut() || Fade.CompletedFadeOut()) {
            return;
        }
        switch (m_actionState) {
            case ACTION_STATE.WAIT: SetAnime("Run", false); break;
            case ACTION_STATE.CLEAR: SetAnime("IsClear"); break;
        }
    }

    public static void SetAnime(string in_name, bool in_flg) {
        m_animator.SetBool(in_name, in_flg);
    }

    public static void SetAnime(string in_name) {
        // Remembering the last trigger name means IsClear fires once, even though FixedUpdate
        // requests it on every tick.
        if (in_name == m_animeName) {
            return;
        }
        m_animeName = in_name;
        m_animator.SetTrigger(in_name);
    }

    public static AnimatorStateInfo CurrentAnimatorStateInfo() {
        return m_animator.GetCurrentAnimatorStateInfo(0);
    }

    public static void WaitMotion() { m_actionState = ACTION_STATE.WAIT; }
    public static void ClearMotion() { m_actionState = ACTION_STATE.CLEAR; }
}
