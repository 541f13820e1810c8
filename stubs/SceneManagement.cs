// Stand-in for Unity's scene management (UnityEngine.SceneManagement): scenes by build index, as
// the host registers them with Engine; a load happens at the end of the current frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int _sceneBuildIndex)
        {
            Engine.RequestLoad(_sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.activeScene };
        }
    }
}
