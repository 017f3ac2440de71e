// Stands in for the Unity engine's scene loading (namespace UnityEngine.SceneManagement): the loaded
// scene is a name and the list of its objects; the host builds the objects.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static string activeScene = string.Empty;

        /// <summary>
        /// Empties the loaded scene's object list and makes name the active scene.
        /// </summary>
        public static void LoadScene(string name)
        {
            objects.Clear();
            activeScene = name;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeScene };
        }
    }

    public struct Scene
    {
        public string name;
    }
}
