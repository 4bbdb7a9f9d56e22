// Stand-in for the Unity engine's UI package: images that keep their sprite and colour.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color;

        public Transform rectTransform
        {
            get { return transform; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
