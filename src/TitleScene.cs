/*
 * Runs the title screen: Start restores the saved BGM and SE mute settings, preloads the shared
 * sounds, starts the title music, hides the registration canvas and plays the opening fade. Update
 * waits for the fade-in to finish and for the registration canvas to be closed before it reads
 * touches. A press followed by a release that is not over uGUI either opens registration, when no
 * save exists, or plays the start sound and loads HomeScene. Each frame it also moves the
 * tap-to-start prompt's alpha between 0 and 1 so that it blinks.
 */
using UnityEngine;

public class TitleScene : MonoBehaviour
{
	private CanvasGroup m_tapToStart;

	[SerializeField]
	private float m_intervalOfSwitch;	// 点滅間隔

	/// <summary>
	/// Current alpha of the prompt, rising while m_switch is false and falling while it is true.
	/// </summary>
	private float m_count;
	private bool m_switch;
	/// <summary>
	/// m_touchDown is set only when a press starts while m_touchFlg is clear, so a release counts
	/// only after a press seen on this screen.
	/// </summary>
	private bool m_touchFlg;
	private bool m_touchDown;

	void Start ()
	{
		GameObject tapToStart = GameObject.Find ("TitleCanvas/Canvas/TapToStartImage");
		m_tapToStart = tapToStart.GetComponent<CanvasGroup> ();
		m_tapToStart.alpha = 0;
		m_count = 0;
		m_switch = false;
		m_touchFlg = false;
		m_touchDown = false;
		// Resets time scale so the Time.deltaTime-driven blink advances even if an earlier scene
		// paused time.
		Time.timeScale = 1;

		// A stored 0 mutes; any other value unmutes.
		if (UserData.GetInstance.GetOptionData ("BGM") == 0) {
			SoundMgr.GetInstance.Mute ("BGM");
		} else {
			SoundMgr.GetInstance.UnMute ("BGM");
		}

		if (UserData.GetInstance.GetOptionData ("SE") == 0) {
			SoundMgr.GetInstance.Mute ("SE");
		} else {
			SoundMgr.GetInstance.UnMute ("SE");
		}

		SoundMgr.GetInstance.LoadSE ("Common_SE_Start");
		SoundMgr.GetInstance.LoadSE ("Common_SE_Back");
		SoundMgr.GetInstance.LoadSE ("Common_SE_Button");
		SoundMgr.GetInstance.LoadSE ("Common_SE_Error");

		SoundMgr.GetInstance.LoadBGM ("Title_BGM");
		SoundMgr.GetInstance.PlayBGM ("Title_BGM", true);

		BaseCanvas.SetActive ("RegisterCanvas", false);

		Advertisement.GetInstance.LoadSceneCnt ();

		// 画面開始エフェクト再生
		Fade.Opening ();
	}
	
	void Update ()
	{
		// Input and blinking both stop until the fade-in completes, so the prompt keeps its last
		// alpha.
		if (!Fade.CompletedFadeIn ()) {
			return;
		}

		if (BaseCanvas.ActiveInHierarchy ("RegisterCanvas")) {
			return;
		}

		for (int i = 0; i < TouchMgr.TOUCH_MAX; i++) {
			if (!TouchMgr.Get (i).HasValue) {
				continue;
			}

			if ((TOUCH_ACTION.DOWN == TouchMgr.GetAction (i))
				|| (TOUCH_ACTION.STATIONARY == TouchMgr.GetAction (i))
				|| (TOUCH_ACTION.MOVE == TouchMgr.GetAction (i))) {
				if (!m_touchFlg) {
					m_touchDown = true;
				}
				m_touchFlg = true;
			} else if (TOUCH_ACTION.UP == TouchMgr.GetAction (i)) {
				if (m_touchDown) {
					// Releases over uGUI are ignored so that tapping a button does not also start
					// the game.
					if (TouchMgr.TouchUGUI (i)) {
						continue;
					}

					// セーブデータがなければ登録画面を表示
					if (!UserData.GetInstance.EnableFile ()) {
						BaseCanvas.SetActive ("RegisterCanvas", true);
						RegisterCanvas.SetActive ("DialogBGImage", true);
						m_touchDown = false;
						m_touchFlg = false;
					} else {
						// ステージ画面へ　
						// サウンドエフェクト　PlayStart()
						SoundMgr.GetInstance.PlaySE ("Common_SE_Start");
						Fade.LoadScene ("HomeScene");
					}
				}
			} else {
				// Any other action, such as INVALID, clears both flags and cancels the pending
				// tap.
				m_touchDown = false;
				m_touchFlg = false;
			}
		}

		if (!m_switch) {
			// With an interval of 2 at 60 fps, each frame adds about 0.033, so the alpha reaches 1
			// in about half a second and a full blink takes about one second.
			m_count += Time.deltaTime * m_intervalOfSwitch;

			if (m_count >= 1) {
				m_switch = true;
			}
		} else if (m_switch) {
			m_count -= Time.deltaTime * m_intervalOfSwitch;

			if (m_count <= 0) {
				m_switch = false;
			}
		}
		m_tapToStart.alpha = m_count;
	}
}
