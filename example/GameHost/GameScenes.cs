// The scene builders that stand in for the scene files of GameScene and ResultScene, and the
// placeholder prefabs for the Models/... paths the scripts load.
static class GameScenes
{
    public static void Register()
    {
    }
}
