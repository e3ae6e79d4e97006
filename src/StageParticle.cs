using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// ステージのパーティクルを生成
/// </summary>
public class StageParticle : MonoBehaviour
{
    GameObject m_stageParticle;
    // Start is called before the first frame update
    void Start()
    {
        string t_stageName = StageMgr.GetInstance.NowFileName;
        //パーティクル
        Object t_obj = Resources.Load("Models/Stage/" + t_stageName + "/" + t_stageName + "_Particle", typeof(Object));
        m_stageParticle = Instantiate(t_obj) as GameObject;

    }

    // Update is called once per frame
    void Update()
    {

    }
}
