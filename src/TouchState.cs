/*
 * Enumerates the touch phases and holds one pointer's per-frame touch data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public enum TOUCH_ACTION {INVALID = -1, DOWN = 0, STATIONARY = 1, MOVE = 2, UP = 3};

public struct TOUCH_STATE
{
    public int id;
    public TOUCH_ACTION action;
    public Vector2 pos;
    public Vector2 oldPos;
    public bool touchFlg;
    public bool uGUIFlg;
}
