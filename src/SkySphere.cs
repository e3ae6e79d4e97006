using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 空
/// </summary>
public class SkySphere : MonoBehaviour
{
    GameObject m_skySphere;
    float m_rotateSpeed;

    // Start is called before the first frame update
    void Start()
    {
        //プレイ中のステージ名
        string t_stageName = StageMgr.GetInstance.NowFileName;

        //ステージ背景を設定
        Object t_obj = Resources.Load("Models/Stage/" + t_stageName + "/" + t_stageName + "_BackGround_Prefab", typeof(Object));
        m_skySphere = Instantiate(t_obj) as GameObject;

        //空の回転値を設定
        if (t_stageName.Contains("stage1") || t_stageName.Contains("stage5"))
        {
            // Degrees per second about the world Y axis, so the sky turns 1.8 degrees each second;
            // any other stage name leaves it still.
            m_rotateSpeed = 1.8f;
        }
        else
        {
            m_rotateSpeed = 0.0f;
        }

    }

    // Update is called once per frame
    void Update()
    {
        //クリア演出、ゲームオーバー中以外は回転
        if(Player.NowActionState() != Player.ACTION_STATE.CLEAR &&
            Player.NowActionState() != Player.ACTION_STATE.GAMEOVER)
        {
            // Scaling by deltaTime keeps the turn speed the same at any frame rate; while clearing
            // or game over the sky holds its last angle.
            m_skySphere.transform.Rotate(new Vector3(0, m_rotateSpeed * Time.deltaTime, 0));
        }
    }
}
