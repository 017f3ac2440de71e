// Stands in for the Unity engine's UI (namespace UnityEngine.UI): only what the game's code calls.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
    }
}
