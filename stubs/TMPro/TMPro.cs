// Stand-in for TextMesh Pro's text components: they hold their text and styling; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        string value = "";

        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
        public float fontSize { get; set; } = 36f;
        public Vector4 margin { get; set; }
        public Color32 outlineColor { get; set; } = new Color32(0, 0, 0, 255);
        public TMP_ColorGradient colorGradientPreset { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>A four-corner colour gradient preset (an asset in TextMesh Pro).</summary>
    public class TMP_ColorGradient : ScriptableObject
    {
        public Color topLeft = Color.white;
        public Color topRight = Color.white;
        public Color bottomLeft = Color.white;
        public Color bottomRight = Color.white;
    }
}
