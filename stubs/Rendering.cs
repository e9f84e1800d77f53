// Stand-in for the Unity engine's rendering and UI: nothing is drawn; materials, sprites and texts
// hold what the game sets, so that the host can show it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly HashSet<string> keywords = new HashSet<string>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            keywords = new HashSet<string>(source.keywords);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return keywords.Contains(keyword);
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color value) ? value : new Color(0f, 0f, 0f, 0f);
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// This is a plain field, so reading it gives back the assigned material itself. Unity's
        /// Renderer.material makes and returns a copy for this renderer on first access.
        /// </summary>
        public Material material;
    }

    public class Sprite : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}
