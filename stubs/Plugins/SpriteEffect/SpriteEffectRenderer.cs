// Stand-in for SpriteEffectRenderer, the sprite-effects component of the game's 2D sprite
// plug-in: it changes the look of a sprite's materials. Nothing is drawn here, so an effect is
// the material change itself.
using UnityEngine;

public class SpriteEffectRenderer : MonoBehaviour
{
    /// <summary>Turns the material into a grey ghost of itself: its colour becomes its own brightness, alpha kept.</summary>
    public void GhostBlurrrrEfflect(Material material)
    {
        if (material == null) return;
        Color c = material.color;
        float gray = c.r * 0.299f + c.g * 0.587f + c.b * 0.114f;
        material.color = new Color(gray, gray, gray, c.a);
    }
}
