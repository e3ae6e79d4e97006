// TEMPORARY debugging aid (to be removed).
using UnityEngine;
public class DebugProbe : MonoBehaviour
{
    float t;
    public static void Attach() { var go = new GameObject("DebugProbe"); go.AddComponent<DebugProbe>(); }
    void Update()
    {
        t += 1f / 60f;
        if (t < 0.5f) return;
        t = 0;
        string s = "[probe] ";
        var p = GameObject.Find("player_Prefab3 (Clone)");
        if (p) s += "player=" + p.transform.position + " state=" + Player.NowActionState() + " anim=" + Describe();
        var st = GameObject.Find("stage1Prefab (Clone)") ?? GameObject.Find("stage2Prefab (Clone)");
        if (st) s += " stageRot=" + st.transform.eulerAngles;
        if (Camera.main) s += " cam=" + Camera.main.transform.position;
        var m = GameObject.Find("Player_MoveMaker_Prefab (Clone)");
        if (m) s += " marker=" + m.transform.position + (m.GetComponent<Marker>().Enable ? "on" : "off");
        var g = GameObject.Find("GoalPrefab (Clone)"); if (g) s += " goal=" + g.transform.position + " gb=" + g.GetComponent<SphereCollider>().bounds.center + g.GetComponent<SphereCollider>().bounds.size;
        if (p) s += " pb=" + p.GetComponentInChildren<CapsuleCollider>().bounds.center + p.GetComponentInChildren<CapsuleCollider>().bounds.size;
        s += " emblems=" + GameMgr.GetInstance.EmblemNum + " time=" + Timer.GetTime.ToString("0.00") + " gs=" + GameState.State + " ts=" + Time.timeScale;
        Debug.Log(s);
    }
    static string Describe()
    {
        var i = Player.CurrentAnimatorStateInfo();
        foreach (var n in new[] { "Wait", "Run", "Jump", "Descent", "Fall", "Landing", "Rolling" }) if (i.IsName(n)) return n + ":" + i.normalizedTime.ToString("0.00");
        return "?";
    }
}
