// Stand-in placeholders: DOTween (DG.Tweening), Rotorz Tile System (Rotorz.Tile) and Unity's scene
// management (UnityEngine.SceneManagement) are only named in the scripts' using lines, so these
// namespaces are empty.
namespace DG.Tweening { }
namespace Rotorz.Tile { }
namespace UnityEngine.SceneManagement { }
