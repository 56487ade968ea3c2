// Stand-in for UnityEngine (the Unity engine, not available here): scenes. Engine scenes are not written, so loading a
// scene only unloads the objects of the one before (all but those kept with DontDestroyOnLoad) and names the new one.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene s_Active = new Scene { name = "Boot" };

        public static Scene GetActiveScene()
        {
            return s_Active;
        }

        public static void LoadScene(string sceneName)
        {
            EngineLoop.Post(() =>
            {
                EngineLoop.UnloadScene();
                s_Active = new Scene { name = sceneName };
            });
        }
    }
}
