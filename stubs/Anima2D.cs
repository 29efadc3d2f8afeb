// Stand-in for Anima2D's sprite mesh (Anima2D.SpriteMeshInstance): only its tint colour.
namespace Anima2D
{
    public class SpriteMeshInstance : UnityEngine.Component
    {
        public UnityEngine.Color color = new UnityEngine.Color(1, 1, 1, 1);
    }
}
