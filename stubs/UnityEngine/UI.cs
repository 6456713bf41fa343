// Stand-in for the Unity engine (not rebuilt): the UI components the scripts set, the scene manager,
// and the networking namespace that a script names. A text prints what it shows, as there is no screen.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string shown;

        public string text
        {
            get { return shown; }
            set { shown = value; Debug.Log(name + ": " + value); }
        }
    }

    public class Image : Component
    {
        float fill = 1;

        public float fillAmount { get { return fill; } set { fill = Math.Clamp(value, 0, 1); } }

        public Sprite sprite { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene last asked for, -1 before any (stand-in only).</summary>
        public static int requestedScene = -1;

        public static void LoadSceneAsync(int sceneBuildIndex)
        {
            Debug.Log("SceneManager.LoadSceneAsync: scene " + sceneBuildIndex);
            requestedScene = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.Networking
{
    // Only named by a using in src/AdsSDK/ServerData.cs; a namespace exists through a type in it.
    internal class NamespaceMarker { }
}
