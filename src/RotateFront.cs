/*
 * Drives an on-screen button that tips the whole stage 90 degrees about a horizontal axis taken
 * from the camera's yaw. PointerClick checks tutorial, player and stage state, records start and
 * end rotations, parents the player, emblems, goal and tutorial pieces to the stage and sets the
 * stage to ROTATE. Update then interpolates the stage over about one second and, once done,
 * unparents those objects and restores gravity. m_rotateFlg ties the two together and marks that
 * this button owns the running rotation; PointerDown and PointerUp only swap the pushed and normal
 * sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class RotateFront : ButtonBase
	, IPointerEnterHandler
{

	[SerializeField]
	private Image m_image;
	[SerializeField]
	private Sprite m_rotateFrontSprite;
	[SerializeField]
	private Sprite m_rotateFrontPushSprite;

	/// <summary>
	/// True from a successful PointerClick until Update finishes the interpolation; the busy-state
	/// checks in Update and the start condition in PointerClick both read it.
	/// </summary>
	bool m_rotateFlg;
	Quaternion m_startQua;
	Quaternion m_endQua;
	/// <summary>
	/// Seconds elapsed since the rotation started, fed straight into Slerp as its blend factor, so
	/// one rotation lasts about one second whatever the frame rate.
	/// </summary>
	float m_count = 0.0f;
	/// <summary>
	/// Looked up once in Start; an entry stays null when the scene has no object of that name, and
	/// every loop over the array skips nulls.
	/// </summary>
	TutorialGoal[] m_tutoGoal;
	/// <summary>
	/// World rotation the player had when the rotation began, reapplied each frame so the player
	/// keeps its orientation while the stage turns.
	/// </summary>
	Quaternion m_playerRotation;

	//===============================================
	//初期化(ここから)
	//===============================================
	public override void Start()
	{
		base.Start();

		// Takes over the button found at this fixed hierarchy path and hides it; if the path is
		// not found, m_btn keeps whatever value it already had.
		GameObject buttonObj = GameObject.Find(
			"BaseCanvas"
			+ "/" + "Canvas"
			+ "/" + "RotateFrontButton"
			);

		if (buttonObj != null)
		{
			m_btn = buttonObj.GetComponent<Button>();
			m_btn.gameObject.SetActive(false);
		}

		m_rotateFlg = false;
		m_count = 0.0f;
		// Slot order does not matter, because every use treats all four entries alike.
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
		// Outside the tutorial every state passes; inside it the button works only in the listed
		// tutorial steps and is disabled in all others.
		bool isEnableState = tutorial.TutoState == TutorialMgr.STATE.INVALID;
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
		// A moving camera or a rotating stage disables the button only when this button did not
		// start the rotation, so its own animation below keeps running.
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
			// Example: at 60 frames per second each frame adds about 0.0167, so m_count passes 1.0
			// after roughly 61 frames; Slerp clamps its factor to 1, so the last frame lands
			// exactly on m_endQua.
			m_count += Time.deltaTime;
			Stage1.GetInstance.transform.rotation = Quaternion.Slerp(m_startQua, m_endQua, m_count);
			// While parented, the player's world rotation is stage rotation times local rotation,
			// so this local value cancels the stage turn and keeps the world rotation at
			// m_playerRotation; the emblems get the same inverse.
			Player.GetInstance.transform.localRotation = Quaternion.Inverse(Stage1.GetInstance.transform.rotation) * m_playerRotation;
			EmblemMgr.GetInstance.LocalRotation(Quaternion.Inverse(Stage1.GetInstance.transform.rotation));

			// Teardown mirrors PointerClick: the objects parented there are released, gravity is
			// switched back on and the player moves on through DescendingAction.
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
		bool isEnableState = tutorial.TutoState == TutorialMgr.STATE.INVALID;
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

		m_image.sprite = m_rotateFrontPushSprite;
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
		bool isEnableState = tutorial.TutoState == TutorialMgr.STATE.INVALID;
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

		m_image.sprite = m_rotateFrontSprite;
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
		// pushed look even if no rotation starts.
		m_image.sprite = m_rotateFrontSprite;

		//チュートリアル中
		TutorialMgr tutorial = TutorialMgr.GetInstance;
		bool isEnableState = tutorial.TutoState == TutorialMgr.STATE.INVALID;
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

		if (Player.NowActionState() != Player.ACTION_STATE.WAIT
			&& Player.NowActionState() != Player.ACTION_STATE.MOVE
			)
		{ m_btn.interactable = false; return; }

		// A new rotation needs a NORMAL stage and no rotation already owned by this button;
		// setting the stage to ROTATE at the end blocks a second start.
		if (Stage1.GetInstance.State == Stage1.STAGE_STATE.NORMAL
      && !m_rotateFlg
  )
		{
			SoundMgr.GetInstance.PlaySE("Main_SE_Rotation");

			Quaternion angle = Quaternion.identity;
			// Only the camera's yaw is kept, so the rotation axis stays horizontal whatever the
			// camera pitch.
			Vector3 newAngle = CameraMgr.GetInstance.transform.eulerAngles;
			newAngle.x = 0.0f;
			newAngle.z = 0.0f;
			Quaternion rot = Quaternion.Euler(newAngle);

			// The axis is camera-relative left. Example: yaw 0 gives world (-1,0,0); yaw 90 turns
			// Vector3.left into world (0,0,1).
			angle = Quaternion.AngleAxis(90.0f, rot * Vector3.left);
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

			// Set last; while it holds, RotateLeft's Update disables that button because its own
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
