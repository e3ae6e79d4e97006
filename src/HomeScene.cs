/*
 * Prepares the home scene. It hides the ranking canvas, applies the saved BGM and SE mute options,
 * and loads the button, start, back and error sounds. It then starts the looping home BGM, counts
 * the scene load for ads and begins the opening fade.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HomeScene : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // The ranking canvas starts hidden, so it only shows when something else enables it.
        BaseCanvas.SetActive("RankingCanvas", false);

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

        SoundMgr.GetInstance.LoadSE("Common_SE_Button");
        SoundMgr.GetInstance.LoadSE("Home_SE_GameStart");
        SoundMgr.GetInstance.LoadSE("Common_SE_Back");
        SoundMgr.GetInstance.LoadSE("Common_SE_Error");
        SoundMgr.GetInstance.LoadBGM("Home_BGM");
        SoundMgr.GetInstance.PlayBGM("Home_BGM", true);
        Advertisement.GetInstance.LoadSceneCnt();
        Fade.Opening();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
