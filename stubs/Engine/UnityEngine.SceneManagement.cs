// Stand-in for UnityEngine.SceneManagement: LoadScene switches at the end of the frame.
using StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}
