/*
 * Drives an on-screen button that rolls the whole stage 90 degrees about the camera's horizontal
 * forward axis and advances one tutorial step. PointerClick checks tutorial, player and stage
 * state, records start and end rotations, parents the player, emblems, goal and tutorial pieces to
 * the stage and sets the stage to ROTATE. Update interpolates the stage over about one second and
 * then unparents those objects. In the tutorial a click during MAP_LEFT_ROTATE hides its guide
 * images and moves to MAP_LEFT_ROTATE_END, and the finished rotation moves on to P_BUTTON_START;
 * PointerDown and PointerUp only swap sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class RotateLeft : ButtonBase
	, IPointerEnterHandler
{

	[SerializeField]
	private Image m_image;
	[SerializeField]
	private Sprite m_rotateLeftSprite;
	[SerializeField]
	private Sprite m_rotateLeftPushSprite;

	/// <summary>
	/// True from a successful PointerClick until Update finishes the interpolation; it lets Update
	/// keep animating while the camera or stage report a busy state.
	/// </summary>
	bool m_rotateFlg;
	Quaternion m_startQua;
	Quaternion m_endQua;
	/// <summary>
	/// Seconds elapsed since the rotation started, used directly as the Slerp factor, so one
	/// rotation lasts about one second.
	/// </summary>
	float m_count = 0.0f;
	/// <summary>
	/// Filled once in Start; missing scene objects leave null entries, which every loop skips.
	/// </summary>
	TutorialGoal[] m_tutoGoal;
	/// <summary>
	/// Player world rotation captured at the start of the turn and reapplied each frame so the
	/// player keeps its orientation.
	/// </summary>
	Quaternion m_playerRotation;

	//===============================================
	//初期化(ここから)
	//===============================================
	public override void Start()
	{
		base.Start();

		// Takes over the button at this fixed hierarchy path and hides it; if the path is not
		// found, m_btn keeps its previous value.
		GameObject buttonObj = GameObject.Find(
			"BaseCanvas"
			+ "/" + "Canvas"
			+ "/" + "RotateLeftButton"
			);

		if (buttonObj != null)
		{
			m_btn = buttonObj.GetComponent<Button>();
			m_btn.gameObject.SetActive(false);
		}

		m_rotateFlg = false;
		m_count = 0.0f;
		m_tutoGoal = new TutorialGoal[4];
		m_tutoGoal[0] = GameObject.Find("TutoGoalPrefab1")?.GetComponent<TutorialGoal>();
		m_tutoGoal[1] = GameObject.Find("TutoGoalPrefab2")?.GetComponent<TutorialGoal>();
		m_tutoGoal[2] = GameObject.Find("TutoGoalPrefab4")?.GetComponent<TutorialGoal>();
		m_tutoGoal[3] = GameObject.Find("TutoGoalPrefab3")?.GetComponent<TutorialGoal>();
	}
	//===============================================
	//初期化(ここまで)
	//===============================================

	//===============================================
	//毎フレーム呼び出し(ここから)
	//===============================================
	void Update()
	{
		// Until the fade-in completes, nothing runs and interactable keeps its current value.
		if (!Fade.CompletedFadeIn()) { return; }

		//チュートリアル中
		TutorialMgr tutorial = TutorialMgr.GetInstance;
		// Unlike the pointer handlers, Update also accepts MAP_LEFT_ROTATE_END, which PointerClick
		// sets, so the tutorial rotation can still be animated and finished here.
		bool isEnableState = tutorial.TutoState == TutorialMgr.STATE.INVALID;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE
					|| tutorial.TutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE_END;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.P_BUTTON_START;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.P_BUTTON_END;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.JUMP_START
			|| tutorial.TutoState == TutorialMgr.STATE.JUMP_END;
		if (tutorial.Tutorial && !isEnableState)
		{
			m_btn.interactable = false; return;
		}

		//クリアしたらリターン
		if (Player.NowActionState() == Player.ACTION_STATE.CLEAR
			|| Player.NowActionState() == Player.ACTION_STATE.GAMEOVER)
		{
			return;
		}

		//カメラが回転中なら押せないようにする
		if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.STOP)
		{
			return;
		}
		// A moving camera or rotating stage disables the button only when another source started
		// the rotation, so this button's own animation is not cut off.
		if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.MOVE)
		{
			if (!m_rotateFlg)
			{
				m_btn.interactable = false; return;
			}
		}

		//ステージが回転中なら押せないようにする
		if (Stage1.GetInstance.State == Stage1.STAGE_STATE.ROTATE)
		{
			if (!m_rotateFlg)
			{
				m_btn.interactable = false; return;
			}
		}

		//押せるように
		if (CameraMgr.GetInstance.State == CameraMgr.CAMERA_STATE.WAIT
		|| Stage1.GetInstance.State == Stage1.STAGE_STATE.NORMAL
		)
		{
			m_btn.interactable = true;
			m_btn.GetComponent<CanvasGroup>().alpha = 1.0f;
			Color imageColor = m_image.color;
			imageColor.a = 1.0f;
			m_image.color = imageColor;
		}

		//回転状態でなければreturn
		if (Player.NowActionState() != Player.ACTION_STATE.ROTATE) { return; }

		//回転をメインループで行う
		if (m_rotateFlg)
		{
			m_btn.interactable = false;
			// Example: at 30 frames per second each frame adds about 0.033, so m_count passes 1.0
			// after roughly 31 frames; Slerp clamps to 1, so the last frame lands exactly on
			// m_endQua.
			m_count += Time.deltaTime;
			Stage1.GetInstance.transform.rotation = Quaternion.Slerp(m_startQua, m_endQua, m_count);
			// Parented world rotation equals stage rotation times local rotation, so this local
			// value cancels the stage turn and holds the player at m_playerRotation; the emblems
			// get the same inverse.
			Player.GetInstance.transform.localRotation = Quaternion.Inverse(Stage1.GetInstance.transform.rotation) * m_playerRotation;
			EmblemMgr.GetInstance.LocalRotation(Quaternion.Inverse(Stage1.GetInstance.transform.rotation));

			// Teardown mirrors PointerClick: the objects parented there are released, gravity
			// comes back and the player moves on through DescendingAction.
			if (m_count > 1.0f)
			{
				m_count = 0.0f;
				m_rotateFlg = false;
				Player.GetInstance.transform.SetParent(null);
				Player.GetInstance.GetComponent<Rigidbody>().useGravity = true;
				Player.DescendingAction();
				EmblemMgr.GetInstance.SetParent(null);
				Goal.GetInstance.transform.SetParent(null);

				if (TutorialMgr.GetInstance.Tutorial)
				{
					GameObject go;
					for (int i = 1; i < 5; i++)
					{
						// The same five named cubes that PointerClick parents to the stage are
						// released here.
						go = GameObject.Find("TutoCube" + i.ToString());
						go.transform.SetParent(null);
					}

					go = GameObject.Find("TutoCube4 (1)");
					go.transform.SetParent(null);

					for (int i = 0; i < m_tutoGoal.Length; i++)
					{
						if (m_tutoGoal[i] == null) { continue; }
						m_tutoGoal[i].SetParent(null);
					}
				}

				// Reuses the tutorial instance read at the top of this frame; only a rotation that
				// finishes during MAP_LEFT_ROTATE_END moves the tutorial to its next step.
				if (tutorial.Tutorial && tutorial.TutoState
					== TutorialMgr.STATE.MAP_LEFT_ROTATE_END)
				{
					tutorial.TutoState = TutorialMgr.STATE.P_BUTTON_START;
				}
			}
		}
	}
	//===============================================
	//毎フレーム呼び出し(ここまで)
	//===============================================

	//===============================================
	//ボタンを押した時に呼ばれる
	//===============================================
	public void PointerDown()
	{

		//チュートリアル中
		TutorialMgr tutorial = TutorialMgr.GetInstance;
		// The pointer handlers accept MAP_LEFT_ROTATE but not MAP_LEFT_ROTATE_END, so once the
		// tutorial click has been handled, further presses disable the button.
		bool isEnableState = tutorial.TutoState == TutorialMgr.STATE.INVALID
					|| tutorial.TutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.P_BUTTON_START;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.P_BUTTON_END;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.JUMP_START
			|| tutorial.TutoState == TutorialMgr.STATE.JUMP_END;
		if (tutorial.Tutorial && !isEnableState)
		{
			m_btn.interactable = false; return;
		}

		// The pushed sprite appears only while the button is interactable and the player is
		// waiting or moving; any other player state disables the button.
		if (!m_btn.interactable) { return; }
		if (Player.NowActionState() != Player.ACTION_STATE.WAIT
			&& Player.NowActionState() != Player.ACTION_STATE.MOVE
			)
		{ m_btn.interactable = false; return; }

		m_image.sprite = m_rotateLeftPushSprite;
	}
	//===============================================
	//ボタンを押した時に呼ばれる
	//===============================================

	//===============================================
	//ボタンを離した時に呼ばれる
	//===============================================
	public void PointerUp()
	{

		//チュートリアル中
		TutorialMgr tutorial = TutorialMgr.GetInstance;
		bool isEnableState = tutorial.TutoState == TutorialMgr.STATE.INVALID
					|| tutorial.TutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.P_BUTTON_START;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.P_BUTTON_END;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.JUMP_START
			|| tutorial.TutoState == TutorialMgr.STATE.JUMP_END;
		if (tutorial.Tutorial && !isEnableState)
		{
			m_btn.interactable = false; return;
		}

		// Same gates as PointerDown, so a release in a blocked state leaves the sprite unchanged.
		if (!m_btn.interactable) { return; }
		if (Player.NowActionState() != Player.ACTION_STATE.WAIT
			&& Player.NowActionState() != Player.ACTION_STATE.MOVE
			)
		{ m_btn.interactable = false; return; }

		m_image.sprite = m_rotateLeftSprite;
	}
	//===============================================
	//ボタンを離した時に呼ばれる
	//===============================================

	//===============================================
	//ボタンをクリックした時に呼ばれる
	//===============================================
	public void PointerClick()
	{
		if (!m_btn.interactable) { return; }
		// Restored before the remaining gates, so any click on an interactable button clears the
		// pushed look even when no rotation starts.
		m_image.sprite = m_rotateLeftSprite;

		//チュートリアル中
		TutorialMgr tutorial = TutorialMgr.GetInstance;
		bool isEnableState = tutorial.TutoState == TutorialMgr.STATE.INVALID
					|| tutorial.TutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.P_BUTTON_START;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.P_BUTTON_END;
		isEnableState |= tutorial.TutoState == TutorialMgr.STATE.JUMP_START
			|| tutorial.TutoState == TutorialMgr.STATE.JUMP_END;
		if (tutorial.Tutorial)
		{
			if (!isEnableState) { m_btn.interactable = false; return; }

			// This step change runs before the player and stage checks below, so the tutorial
			// moves to MAP_LEFT_ROTATE_END even when the click then returns without starting a
			// rotation.
			if (tutorial.TutoState == TutorialMgr.STATE.MAP_LEFT_ROTATE)
			{
				TutorialCanvas.SetActive("TutorialBGImage4", false);
				GameObject.Find("TutorialBGSprite").GetComponent<SpriteRenderer>().enabled = false;
				TutorialMgr.GetInstance.TutoState = TutorialMgr.STATE.MAP_LEFT_ROTATE_END;
			}
		}

		//クリアしたらリターン
		if (Player.NowActionState() == Player.ACTION_STATE.CLEAR
			|| Player.NowActionState() == Player.ACTION_STATE.GAMEOVER)
		{
			return;
		}

		if (Player.NowActionState() != Player.ACTION_STATE.WAIT
			&& Player.NowActionState() != Player.ACTION_STATE.MOVE
			)
		{ m_btn.interactable = false; return; }

		// A new rotation needs a NORMAL stage and no rotation already owned by this button;
		// setting ROTATE at the end blocks a second start.
		if (Stage1.GetInstance.State == Stage1.STAGE_STATE.NORMAL
			&& !m_rotateFlg
			)
		{
			SoundMgr.GetInstance.PlaySE("Main_SE_Rotation");

			Quaternion angle = Quaternion.identity;
			// Only the camera's yaw is kept, so the axis stays horizontal whatever the camera
			// pitch.
			Vector3 newAngle = CameraMgr.GetInstance.transform.eulerAngles;
			newAngle.x = 0.0f;
			newAngle.z = 0.0f;
			Quaternion rot = Quaternion.Euler(newAngle);

			// The axis is camera-relative forward. Example: yaw 0 gives world (0,0,1); yaw 90
			// turns Vector3.forward into world (1,0,0).
			angle = Quaternion.AngleAxis(90.0f, rot * Vector3.forward);
			m_startQua = Stage1.GetInstance.transform.rotation;
			// Multiplying on the left applies the 90 degree turn in world space on top of the
			// stage's current rotation.
			m_endQua = angle * Stage1.GetInstance.transform.rotation;

			m_rotateFlg = true;
			// SetParent keeps the world pose by default, so the rotation read next is still the
			// player's world rotation before the turn.
			Player.GetInstance.transform.SetParent(Stage1.GetInstance.transform);
			m_playerRotation = Player.GetInstance.transform.rotation;
			Player.GetInstance.transform.localRotation = Quaternion.Inverse(Stage1.GetInstance.transform.rotation) * m_playerRotation;
			// Gravity stays off while the player rides the turning stage and is switched back on
			// in Update when the turn completes.
			Player.GetInstance.GetComponent<Rigidbody>().useGravity = false;
			Player.RotateInit();

			EmblemMgr.GetInstance.SetParent(Stage1.GetInstance.transform);
			Goal.GetInstance.transform.SetParent(Stage1.GetInstance.transform);
			if (TutorialMgr.GetInstance.Tutorial)
			{
				GameObject go;
				for (int i = 1; i < 5; i++)
				{
					go = GameObject.Find("TutoCube" + i.ToString());
					go.transform.SetParent(Stage1.GetInstance.transform);
				}

				go = GameObject.Find("TutoCube4 (1)");
				go.transform.SetParent(Stage1.GetInstance.transform);

				for (int i = 0; i < m_tutoGoal.Length; i++)
				{
					if (m_tutoGoal[i] == null) { continue; }
					m_tutoGoal[i].SetParent(Stage1.GetInstance.transform);
				}
			}

			// Set last; while it holds, RotateFront's Update disables that button because its own
			// m_rotateFlg is false.
			Stage1.GetInstance.State = Stage1.STAGE_STATE.ROTATE;
		}
	}
	//===============================================
	//ボタンをクリックした時に呼ばれる
	//===============================================

	public void OnPointerEnter(PointerEventData pointerEventData)
	{
	}

	public void OnPointerExit(PointerEventData pointerEventData)
	{
	}
}
