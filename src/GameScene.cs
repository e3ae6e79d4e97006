/*
 * Sets up a stage when the game scene starts. It caches the singleton managers and resets the
 * pause flag and the GameMgr score data. It applies the saved BGM and SE mute options and loads
 * the sound effects. It then picks the stage music from the current stage file name, and finally
 * counts the scene load for ads and starts the opening fade. Each frame after fade-in, Update
 * turns the static timeScaleFlg into Time.timeScale: 0 pauses the game and 1 runs it. Other
 * scripts pause or resume the game by setting that flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameScene : MonoBehaviour
{
    private Stage1 m_stage;
    private GameObject m_stageCol;
    private Marker m_marker;
    private CameraMgr m_cameraMgr;
    private Player m_player;
    private EmblemMgr m_emblemMgr;
    private Goal m_goal;

    public static bool timeScaleFlg;

    // Use this for initialization
    void Start()
    {
        m_marker = Marker.GetInstance;
        m_cameraMgr = CameraMgr.GetInstance;
        m_player = Player.GetInstance;
        m_goal = Goal.GetInstance;

        // This is reset here because a static flag keeps its value across scene loads, and a pause
        // left over from the last scene would otherwise freeze the new one.
        timeScaleFlg = false;

        // The emblem count and time are zeroed before play, so ResultScene reads only this run's
        // values.
        GameMgr.GetInstance.init();

        Message.Load();

        // An option value of 0 means muted, and any other value unmutes the channel.
        if (UserData.GetInstance.GetOptionData("BGM") == 0) {
            SoundMgr.GetInstance.Mute("BGM");
        } else {
            SoundMgr.GetInstance.UnMute("BGM");
        }
        if (UserData.GetInstance.GetOptionData("SE") == 0) {
            SoundMgr.GetInstance.Mute("SE");
        } else {
            SoundMgr.GetInstance.UnMute("SE");
        }

        SoundMgr.GetInstance.LoadSE("Common_SE_System");
        SoundMgr.GetInstance.LoadSE("Main_SE_Emblem");
        SoundMgr.GetInstance.LoadSE("Common_SE_Button");
        SoundMgr.GetInstance.LoadSE("Main_SE_Rotation");
        SoundMgr.GetInstance.LoadSE("Main_SE_Marker");
        SoundMgr.GetInstance.LoadSE("Main_SE_Down_Init");
        SoundMgr.GetInstance.LoadSE("Common_SE_Back");
        SoundMgr.GetInstance.LoadBGM("Main_BGM_Clear");
        SoundMgr.GetInstance.LoadBGM("Main_BGM_Gameover");

        // The branches are tested in order on the file name. A name matching none of them loads
        // and plays no stage BGM.
        if(StageMgr.GetInstance.NowFileName.Contains("stage1")) {
            SoundMgr.GetInstance.LoadBGM("Main_BGM_Stage1");
            SoundMgr.GetInstance.PlayBGM("Main_BGM_Stage1", true);
        } else if(StageMgr.GetInstance.NowFileName.Contains("stage2")) {
            SoundMgr.GetInstance.LoadBGM("Main_BGM_Stage2");
            SoundMgr.GetInstance.PlayBGM("Main_BGM_Stage2", true);
        } else if(StageMgr.GetInstance.NowFileName.Contains("stage3")) {
            SoundMgr.GetInstance.LoadBGM("Main_BGM_Stage3");
            SoundMgr.GetInstance.PlayBGM("Main_BGM_Stage3", true);
        } else if(StageMgr.GetInstance.NowFileName.Contains("stage4")) {
            SoundMgr.GetInstance.LoadBGM("Main_BGM_Stage4");
            SoundMgr.GetInstance.PlayBGM("Main_BGM_Stage4", true);
        } else if(StageMgr.GetInstance.NowFileName.Contains("stage5")) {
            SoundMgr.GetInstance.LoadBGM("Main_BGM_Stage5");
            SoundMgr.GetInstance.PlayBGM("Main_BGM_Stage5", true);
        }
        Advertisement.GetInstance.LoadSceneCnt();
        Fade.Opening();
    }

    void Update()
    {
        if (Fade.CompletedFadeIn() == false) {
            return;
        }

        // Until the fade-in completes, the time scale is left as it was.
        if (timeScaleFlg == true) {
            Time.timeScale = 0;
        }
        else if (timeScaleFlg == false) {
            Time.timeScale = 1;

        }
    }
}
