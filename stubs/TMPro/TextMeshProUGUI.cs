// Stands in for TextMesh Pro (Unity Technologies): TMPro.TextMeshProUGUI, the TextMesh Pro text of a UI canvas.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
