using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    /// <summary>
    /// Dims or shows a button by the alpha of its image.
    /// </summary>
    public class AlphaChange : MonoBehaviour
    {
        public void setAlpha(float alpha)
        {
            Image image = GetComponent<Image>();
            Color color = image.color;
            color.a = alpha;
            image.color = color;
        }
    }
}
