// Stand-in for Anima2D's sprite mesh renderer: only keeps the tint color.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
