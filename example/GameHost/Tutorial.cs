// The tutorial objects of GameScene, built while TutorialMgr.Tutorial is true (the first run):
// TutorialBG, TutorialCanvas, the TutoCubes and the rest. A later task; the tutorial goals
// (TutoGoalPrefab1..4), which the rotate buttons look up in every mode, and the message canvas
// are built by GameScenes.Game.
using UnityEngine;

static class Tutorial
{
    public static void Objects(Transform baseCanvas)
    {
    }
}
