// Stand-in for the camera image effects of Unity's Standard Assets (MotionBlur, FastBloom,
// GlowEffect, in the global namespace as those versions declare them). Nothing is drawn here, so
// an effect only keeps its settings, which the game sets, reads and copies between cameras, and
// its enabled state.
using UnityEngine;

/// <summary>Blurs the image with the frames before it; blurAmount is how much of them stays.</summary>
public class MotionBlur : MonoBehaviour
{
    public float blurAmount = 0.8f;
}

/// <summary>Mobile bloom: bright parts above the threshold glow.</summary>
public class FastBloom : MonoBehaviour
{
    public enum Resolution
    {
        Low = 0,
    }

    public enum BlurType
    {
        Standard = 0,
    }

    public float threshhold = 0.25f;
    public float intensity = 0.75f;
    public float blurSize = 1f;
    public Resolution resolution = Resolution.Low;
    public int blurIterations = 1;
    public BlurType blurType = BlurType.Standard;
    public Shader fastBloomShader;
}

/// <summary>Glow: the image's glow channel is blurred and added back, tinted.</summary>
public class GlowEffect : MonoBehaviour
{
    public float glowIntensity = 1.5f;
    public int blurIterations = 3;
    public float blurSpread = 0.7f;
    public Color glowTint = new Color(1f, 1f, 1f, 0f);
    public Shader compositeShader;
    public Shader blurShader;
    public Shader downsampleShader;
}
