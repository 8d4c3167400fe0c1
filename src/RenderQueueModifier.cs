/*
 * Gives this object's renderer its own copy of the shared material with the chosen render queue,
 * applied at start or on call, and destroys that copy with the component.
 */
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour {

	private Material mMaterial;

	public int renderQueue = 3000;
	
	void Start() 
	{
		SetRenderQueue(renderQueue);
	}
	
	public void SetRenderQueue(int render) 
	{
		renderQueue = render;
		
		Renderer sr = GetComponent<Renderer>();
		if(sr == null) 
		{
			ParticleSystem particleSystem = GetComponent<ParticleSystem>();
			if(particleSystem != null) 
			{
				sr = particleSystem.GetComponent<Renderer>();
			}
		}
		
		
		if (sr != null && sr.sharedMaterial != null) {
			if(mMaterial == null) 
			{
				// Copied only once and then reused, so the shared material is left unchanged.
				mMaterial = new Material(sr.sharedMaterial);
			}
			mMaterial.renderQueue = renderQueue;
			sr.material = mMaterial;
		}
	}
	
	void OnDestroy ()
	{
		if (mMaterial != null)
		{
			// The copy belongs to this component, so it is destroyed here along with it.
			Destroy(mMaterial);
		}
	}
	
}
