// Stand-in for MirrorReflection, the Unity community's planar mirror script (here with its
// reflection texture shared, as the game's copy has it). The reflection camera renders into the
// texture; nothing is drawn here, so the texture is only made while a mirror is enabled and
// released when it is disabled.
using UnityEngine;

public class MirrorReflection : MonoBehaviour
{
    /// <summary>Texture the reflection is rendered into; null while no mirror is enabled.</summary>
    public static RenderTexture m_ReflectionTexture;

    void OnEnable()
    {
        if (m_ReflectionTexture == null) m_ReflectionTexture = new RenderTexture();
    }

    void OnDisable()
    {
        if (m_ReflectionTexture != null)
        {
            Destroy(m_ReflectionTexture);
            m_ReflectionTexture = null;
        }
    }
}
