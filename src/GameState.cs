using UnityEngine;

public class GameState : MonoBehaviour {

    /// <summary>
    /// Static and shared by every GameState subclass, so each subclass's Start sets it to 0 again.
    /// </summary>
    protected static byte m_state;      //ゲーム状態フラグ

    /// <summary>
    /// ゲーム状態フラグの値(Stateに足していく)
    /// </summary>
    public static class STATE
    {
        public const byte NORMAL = 0;
        public const byte CLEAR = 1;
        public const byte GAMEOVER = 2;
    }

    /// <summary>
    /// 初期化(仮想処理)
    /// </summary>
    public virtual void Start()
    {
        m_state = STATE.NORMAL;
    }

    /// <summary>
    /// フレーム毎更新
    /// </summary>
    void Update()
    {

    }

    /// <summary>
    /// ゲーム状態
    /// </summary>
    public static byte State
    {
        get { return m_state; }
        // The setter ORs value in, so flags can only be added; only Start clears them.
        set { m_state |= value; }
    }

}
