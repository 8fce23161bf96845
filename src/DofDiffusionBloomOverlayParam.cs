using System;
using UnityEngine;

/// <summary>
/// The settings of Class3dPostImageEffect: the camera, depth of field (quality, focus, blur),
/// diffusion, bloom and the screen overlay laid over the result.
/// </summary>
[Serializable]
public class DofDiffusionBloomOverlayParam
{
	/// <summary>
	/// The last step: the picture and its bloom drawn into the destination through the
	/// material's bloom pass (skipped when -1) and its two overlay passes.
	/// </summary>
	[Serializable]
	public class ScreenOverlayParam
	{
		public void PostFilmBlit(RenderTexture source, RenderTexture destination, Material material, int bloomPass, int overlayPass1, int overlayPass2)
		{
			if (bloomPass >= 0)
			{
				Graphics.Blit(source, destination, material, bloomPass);
			}
			Graphics.Blit(source, destination, material, overlayPass1);
			Graphics.Blit(source, destination, material, overlayPass2);
		}
	}

	public Camera TargetCamera;

	public DepthBlurAndBloom.DofQuality DofQualityType = DepthBlurAndBloom.DofQuality.OnlyBackground;
	public DepthBlurAndBloom.DofFocalType DofFocalType = DepthBlurAndBloom.DofFocalType.Point;
	public Transform DofFocalTransfrom;
	public Vector3 DofFocalPosition;
	public float DofFocalPoint = 1f;
	public float DofFocalSize = 0.05f;
	public float DofSmoothness = 0.5f;
	public float DofMaxBlurSpread = 1.75f;
	public float DofForegroundSize = 1f;

	public float DiffusionBlurSize = 1f;
	public float DiffusionBright = 1f;
	public float DiffusionSaturation = 1f;
	public float DiffusionContrast = 1f;
	public float DiffusionThreshold = 0.5f;

	//! The diffusion threshold of a motion's fade-out: from the default to the end value between the two frames.
	public float DefaultDiffusionThreshold = 0.5f;
	public float EndDiffusionThreshold = 1f;
	public int FadeOutStartFrame;
	public int FadeOutEndFrame;

	public bool IsEnableBloom = true;
	public DepthBlurAndBloom.BloomBlendMode BloomBlendMode = DepthBlurAndBloom.BloomBlendMode.Screen;
	public float BloomBlurSize = 1f;
	public float BloomThreshold = 0.5f;
	public float BloomIntensity = 1f;
	public float BloomDofWeight = 1f;

	public ScreenOverlayParam ScreenOverlay = new ScreenOverlayParam();
}
