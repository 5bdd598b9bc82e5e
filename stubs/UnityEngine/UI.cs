// Stand-in for the Unity engine's UI, which can't be had here: a text and an image hold what the
// host's text screen shows.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}
