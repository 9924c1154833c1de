// Stand-in for the engine (not the engine itself): scene loading. At the end of the frame every
// root that is not kept is removed and Host.sceneLoader builds the named scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadSceneAsync(string sceneName)
        {
            Host.pendingScene = sceneName;
        }
    }
}
