// Stand-in for TextMeshPro (TMPro): texts as plain UI graphics holding a string.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
