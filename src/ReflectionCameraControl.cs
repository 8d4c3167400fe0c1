/// <summary>
/// Inverts GL culling while the attached camera renders and restores it afterward and on destroy.
/// After each render, the camera's target texture is set to MirrorReflection.m_ReflectionTexture.
/// </summary>
public class ReflectionCameraControl : UnityEngine.MonoBehaviour
{
	#region Unity lifecycle
	public ReflectionCameraControl()
	{
	}

    private void OnPreRender()
    {
        UnityEngine.GL.invertCulling = true;
    }
 
    private void OnPostRender()
    {
        UnityEngine.Camera cam = base.GetComponent<UnityEngine.Camera>();
        cam.targetTexture = MirrorReflection.m_ReflectionTexture;

        UnityEngine.GL.invertCulling = false;
    }

    private  void OnDestroy()
    {
        UnityEngine.GL.invertCulling = false;
    }

    #endregion

}
