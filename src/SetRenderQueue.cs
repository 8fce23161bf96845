/*
 * Sets the render queue of this object's renderer material, and optionally of every child
 * renderer, to a base queue plus an offset. Start applies the serialized values, and SetRenderQ
 * can apply new ones later.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour
{
	/// <summary>
	/// These values match Unity's standard render queue bases.
	/// </summary>
	private enum eRenderQueue
	{
		Background = 1000,
		Geometry = 2000,
		AlphaTest = 2450,
		Transparent = 3000,
		Overlay = 4000
	}

	[SerializeField]
	private SetRenderQueue.eRenderQueue eRenderQ = SetRenderQueue.eRenderQueue.Geometry;

	[SerializeField]
	private int iRenderQPlus;

	[SerializeField]
	private bool bAttachAllChild;

	private void Start()
	{
		SetRenderQ((int)eRenderQ, iRenderQPlus, bAttachAllChild);
	}

	public void SetRenderQ(int iSetRenderQ, int iSetRenderQPlus, bool bSetAttachAllChild)
	{
		eRenderQ = (SetRenderQueue.eRenderQueue)iSetRenderQ;
		iRenderQPlus = iSetRenderQPlus;
		// Example: Transparent (3000) plus an iRenderQPlus of 5 gives 3005.
		int renderQueue = (int)eRenderQ + iRenderQPlus;
		bAttachAllChild = bSetAttachAllChild;
		Renderer ownRenderer = base.gameObject.GetComponent<Renderer>();
		if (ownRenderer != null)
		{
			ownRenderer.material.renderQueue = renderQueue;
		}
		if (!bAttachAllChild)
		{
			return;
		}
		// GetComponentsInChildren also returns this object's own renderer. Reading .material gives
		// each renderer its own material instance.
		Renderer[] componentsInChildren = base.gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in componentsInChildren)
		{
			renderer.material.renderQueue = renderQueue;
		}
	}
}
