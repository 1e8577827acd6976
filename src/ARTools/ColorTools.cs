using UnityEngine;

namespace ARTools
{
    /// <summary>
    /// Colour helpers for materials.
    /// </summary>
    public static class ColorTools
    {
        /// <summary>
        /// Sets the colour's r, g and b on the property and keeps the property's alpha; a material
        /// without the property is left alone.
        /// </summary>
        public static void TrySetColorButAlpha(this Material material, string propertyName, Color color)
        {
            if (material == null || !material.HasProperty(propertyName))
            {
                return;
            }
            Color current = material.GetColor(propertyName);
            material.SetColor(propertyName, new Color(color.r, color.g, color.b, current.a));
        }
    }
}
