/*
 * Tracks up to two touches in static slots that other scripts read through static getters,
 * refreshed each frame only once the fade-in has completed. Update runs three passes in order:
 * clear slots left at UP by the previous frame, refresh held slots from their finger's phase, then
 * place newly begun fingers in the first free slot. Slot 0 is the primary finger, and clearing it
 * in the first pass clears slot 1 too. Start allocates the arrays, so the getters need it to have
 * run.
 */
using UnityEngine;

public class TouchMgr : MonoBehaviour {
	/// <summary>
	/// A null slot holds no finger. A released finger keeps its slot, with action UP, until the
	/// first pass of the next Update.
	/// </summary>
	static TOUCH_STATE?[] state;
	static Vector2 m_nowTouch;
	static Vector2[] m_deltaTouch;
	static Vector2 m_oldTouch;
	static float m_angularDiff;
	/// <summary>
	/// True until slot 0 moves more than 80 units from its press point, and set back to true
	/// whenever a released slot is cleared.
	/// </summary>
	static bool m_margin;

	// Use this for initialization
	void Start () {
		state = new TOUCH_STATE?[TOUCH_MAX];

		for( int i = 0; i < TOUCH_MAX; i++ ) {
			state[i] = null;
			state[i] = null;
		}

		m_nowTouch = Vector2.zero;
        m_deltaTouch = new Vector2[TOUCH_MAX];

		for( int i = 0; i < TOUCH_MAX; i++ ) {
			m_deltaTouch[i] = new Vector2();
			m_deltaTouch[i] = Vector2.zero;
        }

        m_oldTouch = Vector2.zero;
        m_angularDiff = 0;
		m_margin = true;
	}

    void Update() {
		//フェードインが終わってなかったら処理しない
		if( !Fade.CompletedFadeIn() ) {
			return;
		}

		//終了フラグが真のやつは早めに初期化
		for( int i = 0; i < TOUCH_MAX; i++ ) {
			if( !state[i].HasValue )
				continue;

            if (state[i].Value.action == TOUCH_ACTION.UP) {
				state[i] = null;

				if( i == 0 ) {
					state[i + 1] = null;
				}

				m_margin = true;
			}
		}

		for( int i = 0; i < TOUCH_MAX; i++ ) {
			if( !state[i].HasValue )
				continue;

			Touch input = Input.GetTouch( state[i].Value.id );
			TOUCH_STATE s = state[i].Value;

			switch( input.phase ) {
                case TouchPhase.Stationary:
                    s.action = TOUCH_ACTION.STATIONARY;
					state[i] = s;
					m_deltaTouch[i] = Vector2.zero;
					break;

				case TouchPhase.Moved:
                    s.action = TOUCH_ACTION.MOVE;
					s.pos.x = input.position.x;
					s.pos.y = input.position.y;
					state[i] = s;
                    m_deltaTouch[i] = input.deltaPosition;
                    m_nowTouch.x = input.position.x;
                    m_nowTouch.y = input.position.y;

					// This reads slot 0 even while i is 1. oldPos is set only on Began, so this is
					// the distance from the press point: from (100,100) to (160,160) is about
					// 84.9, which clears m_margin.
					if( ( state[0].Value.pos - state[0].Value.oldPos ).magnitude > 80 ) {
						m_margin = false;
					}

					// ２点触りだしたか判定
					if( Input.touchCount >= TOUCH_MAX ) {
						if( state[0] != null && state[1] != null ) {
							// ２本の指で回転角度を求める
							Vector2 oldVec0 = state[0].Value.pos - m_deltaTouch[0];
							Vector2 oldVec1 = state[1].Value.pos - m_deltaTouch[1];
							Vector2 oldVec = oldVec0 - oldVec1;
							Vector2 vec = state[0].Value.pos - state[1].Value.pos;
							float oldAngle = Mathf.Atan2( oldVec.y, oldVec.x );
							float angle = Mathf.Atan2( vec.y, vec.x );
							float angleDiff = oldAngle - angle;
							float angleDiffDeg = angleDiff * Mathf.Rad2Deg;
							m_angularDiff = angleDiffDeg;
						}
					}
					break;

				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					// A cancelled finger ends as a lifted one does.
					// Once slot 0 is nulled here, s is written back into slot 0 below, so only
					// slot 1 ends up cleared.
					if( i == 0 ) {
						state[0] = null;
						state[1] = null;
					}

					s.action = TOUCH_ACTION.UP;
					s.pos.x = input.position.x;
					s.pos.y = input.position.y;
					state[i] = s;
					break;
			}
		}

		if( Input.touchCount > 0 ) {
			for( int i = 0; i < Input.touchCount; i++ ) {
				if( i >= TOUCH_MAX ) {
					break;
				}

				Touch input = Input.GetTouch( i );

				if( input.fingerId >= TOUCH_MAX ) { //指IDがTOUCH_MAXを超えるのは不正解
					break;
				}

				switch( input.phase ) {
					case TouchPhase.Began:
						// Takes the first null slot. Meeting a slot that already holds this finger
						// id ends the scan, so that finger is not stored again.
						for( int j = 0; j < state.Length; j++ ) {
							if( state[j] != null ) {
								if( state[j].Value.id == input.fingerId ) {
									break;
								}
							} else {
								if( j == 0 && input.fingerId >= 1 ) {   //最初の指が離れて、指カウントが2本にならない指IDが0以外の時
									break;
								}

								TOUCH_STATE s = new TOUCH_STATE();
								s.id = input.fingerId;
                                s.action = TOUCH_ACTION.DOWN;
								s.pos.x = input.position.x;
								s.pos.y = input.position.y;
								s.oldPos = s.pos;
								s.touchFlg = true;

								// uGUIFlg records whether the finger went down over a UI object of
								// the current EventSystem, which TouchUGUI reports.
								if( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject( input.fingerId ) ) {
									s.uGUIFlg = true;
								} else {
									s.uGUIFlg = false;
								}

								state[j] = s;

                                m_nowTouch.x = Input.GetTouch( i ).position.x;
                                m_nowTouch.y = Input.GetTouch( i ).position.y;
								m_oldTouch = m_nowTouch;
								break;
							}
						}
						break;

					case TouchPhase.Ended:
						// A finger that no slot holds, such as the second finger after the first
						// lifted, has nothing to end.
						if( !state[i].HasValue ) {
							break;
						}
						TOUCH_STATE s2 = state[i].Value;

						// Only the primary finger is handled here. Slot 1 is dropped, slot 0 stays
						// as UP for the next frame's clearing pass, and setting i ends the loop.
						if( i == 0 ) {
							s2.action = TOUCH_ACTION.UP;

							state[0] = null;
							state[1] = null;

							state[0] = s2;

							//指が離れたのでi=TOUCH_MAXで終わらせてOK
                            i = TOUCH_MAX;
						}
						break;
				}
			}
		}
	}

	/// <summary>
	/// GetAction, TouchUGUI and the position getters read .Value, so they need a filled slot. Get
	/// returns the nullable, so callers can check it first.
	/// </summary>
	public static TOUCH_ACTION GetAction(int id) {
		return state[id].Value.action;
	}

	public static TOUCH_STATE? Get(int id) {
		return state[id];
	}

	public static bool TouchUGUI(int id) {
		return state[id].Value.uGUIFlg;
	}

	//移動方向の取得
	public static Vector2 GetMoveDir() {
		return state[0].Value.pos - state[0].Value.oldPos;
	}

    //指X座標の取得
    public static float GetTouchX()
    {
        return state[0].Value.pos.x;
    }

    //指Y座標の取得
    public static float GetTouchY()
    {
        return state[0].Value.pos.y;
    }

    //指DeltaX座標の取得
    public static float GetDeltaTouchX() {
        // Holds deltaPosition from the last Moved frame, or zero after a Stationary one, and is
        // not cleared on release.
        return m_deltaTouch[0].x;
    }

    //指DeltaY座標の取得
    public static float GetDeltaTouchY() {
        return m_deltaTouch[0].y;
    }

    public static bool Margin
    {
        get { return m_margin; }
    }

    public static float AngularDiff
    {
        get { return m_angularDiff; }
    }

	public const int TOUCH_MAX = 2;
}
