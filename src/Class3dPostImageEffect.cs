/*
 * Applies a combined diffusion, bloom and depth-of-field effect to a camera image through a chain
 * of blits. Initialize creates the materials and binds the camera, and Destroy frees them; the two
 * diffusion material fields share one material instance. For each image,
 * OnRenderImageDiffusionDofBloom first calls PrepareDofParam, which sets the shader focus curves
 * and stores the half-size work resolution in _rezworkWidth and _rezworkHeight for the later
 * steps. It then writes a CoC pass into a full-size texture, downsamples it, runs the two-pass
 * diffusion blur, optionally builds a bloom texture, and hands the result to the screen overlay
 * for the final blit. The temporaries it takes are released before it returns.
 */
using System;
using UnityEngine;

#pragma warning disable 1591

/// <summary>
/// ディフュージョン・ブルーム・被写界深度を統合したポストエフェクトコンポーネント
/// </summary>
[ExecuteInEditMode]
public class Class3dPostImageEffect : MonoBehaviour {
#region Constants

	/// <summary>
	/// Pass indices into the fast bloom material, used by CreateBloomTexture in the order
	/// downsample, vertical blur, horizontal blur.
	/// </summary>
	const int PASS_FASTBLOOM_DOWNSAMPLE = 1;
	const int PASS_FASTBLOOM_VERTICALBLUR = 2;
	const int PASS_FASTBLOOM_HORIZONTALBLUR = 3;

	const int PASS_POSTDIFFUSIONBLOOM_VERTICALGAUSS = 0;
	const int PASS_POSTDIFFUSIONBLOOM_HORIZONGAUSS = 1;
	const int PASS_POSTDIFFUSIONBLOOM_BLOOM = 2;
	const int PASS_POSTDIFFUSIONBLOOM_OVERLAY1 = 3;
	const int PASS_POSTDIFFUSIONBLOOM_OVERLAY2 = 5;

	/// <summary>
	/// Pass indices into the diffusion-DoF-bloom material. The CoC pass is picked between 9 and 10
	/// by DofQualityType, and the bloom and overlay indices are forwarded to PostFilmBlit.
	/// </summary>
	const int PASS_POSTDIFFUSIONDOFBLOOM_APPLYBG = 0;
	const int PASS_POSTDIFFUSIONDOFBLOOM_APPLYBGDEBUG = 1;
	const int PASS_POSTDIFFUSIONDOFBLOOM_COC2ALPHA = 2;
	const int PASS_POSTDIFFUSIONDOFBLOOM_DOWNSAMPLE = 3;
	const int PASS_POSTDIFFUSIONDOFBLOOM_FOGBLOOM = 4;
	const int PASS_POSTDIFFUSIONDOFBLOOM_BLOOMCOLOR = 5;
	const int PASS_POSTDIFFUSIONDOFBLOOM_VERTICALGAUSS = 6;
	const int PASS_POSTDIFFUSIONDOFBLOOM_HORIZONGAUSS = 7;
	const int PASS_POSTDIFFUSIONDOFBLOOM_BLOOM = 8;

	const int PASS_POSTDIFFUSIONDOFBLOOM_COCBG_RICH = 9;
	const int PASS_POSTDIFFUSIONDOFBLOOM_COCBGFG = 10;

	const int PASS_POSTDIFFUSIONDOFBLOOM_OVERLAY1 = 11;
	const int PASS_POSTDIFFUSIONDOFBLOOM_OVERLAY1_INVERSE = 12;
	const int PASS_POSTDIFFUSIONDOFBLOOM_OVERLAY2 = 13;
	const int PASS_POSTDIFFUSIONDOFBLOOM_OVERLAY2_INVERSE = 14;
	const int PASS_POSTDIFFUSIONDOFBLOOM_COCFG = 15;

	/// <summary>
	/// Divides the source width and height to size the bloom textures, so it must be nonzero
	/// because integer division by zero throws. For example, 4 turns 1920x1080 into 480x270.
	/// </summary>
	public int BLOOM_DIVIDER = 4;
	public float BLOOM_WIDTHMOD = 0.5f;

	const float DOF_HEIGHT_BASE_SIZE_HORIZONTAL = 0.0034722222f;
	const float DOF_HEIGHT_BASE_SIZE_VERTICAL = 0.0010986328f;

	const float DIVIDE_SCREEN = 1;

	#endregion

	/// <summary>
	/// Reciprocal of DOFBASESIZE (1/512), which scales the bloom blur size into UV offsets.
	/// </summary>
	const float DOFONEOVERBASESIZE = 0.001953125f;
	const float DOFBASESIZE = 512.0f;

	/// <summary>
	/// Work size written by PrepareDofParam and read when allocating the diffusion and DoF
	/// textures, so PrepareDofParam must run first each frame.
	/// </summary>
	int _rezworkWidth;
	int _rezworkHeight;
	float _dofWidthOverHeight = 1.25f;
	float _dofHeightBaseSize = 0.0024414062f;

	[SerializeField]
	public DofDiffusionBloomOverlayParam _param = new DofDiffusionBloomOverlayParam();

	[SerializeField]
	Material _postDiffusionBloomMaterial;
	[SerializeField]
	Material _postDiffusionDofBloomMaterial;
	[SerializeField]
	Material _fastBloomMaterial;

	[Header( "Antialiasing" )]
	public bool EnableAntialiasing = true;
	public float edgeThresholdMin = 0.05f;
	public float edgeThreshold = 0.2f;
	public float edgeshilhouette = 4.0f;

    Material antialiasingMaterial;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
        // One material instance serves both diffusion fields, so a texture or float set through
        // one field is seen through the other.
        Material normalpostmaterial = new Material(Shader.Find("Class3D/ImageEffects/Rich/PostDiffusionDofBloom_Rich"));
        _postDiffusionBloomMaterial = normalpostmaterial;
        _postDiffusionDofBloomMaterial = normalpostmaterial;

        _fastBloomMaterial = new Material(Shader.Find("Class3D/ImageEffects/FastBloom"));

        // The FXAA material is created only when the shader exists and is supported; otherwise
        // antialiasingMaterial stays null.
        var shader = Shader.Find("Hidden/FXAA III (Console)");
        if (shader != null && shader.isSupported)
            antialiasingMaterial = new Material(shader);

        // PrepareDofParam and FocalDistance01 read this camera, so the component needs a Camera on
        // the same GameObject before rendering.
        _param.TargetCamera = GetComponent<Camera>();
    }

	/// <summary>
	/// 動的に生成したオブジェクト・メモリの解放
	/// </summary>
	public void Destroy()
	{
		// The Material argument makes these calls resolve to UnityEngine.Object.Destroy rather
		// than recursing into this method.
		if( _fastBloomMaterial != null ) {
			Destroy( _fastBloomMaterial );
			_fastBloomMaterial = null;
		}

		if( _postDiffusionBloomMaterial != null ) {
			Destroy( _postDiffusionBloomMaterial );
			_postDiffusionBloomMaterial = null;
		}

		if( _postDiffusionDofBloomMaterial != null ) {
			Destroy( _postDiffusionDofBloomMaterial );
			_postDiffusionDofBloomMaterial = null;
		}

        if (antialiasingMaterial != null)
        {
            Destroy(antialiasingMaterial);
            antialiasingMaterial = null;
        }
    }
	
	/// <summary>
	/// Returns half the divider, so a DIVIDE_SCREEN of 1 gives 0.5 and work textures at half the
	/// source size.
	/// </summary>
	static float GetLowResolutionDividerBasedOnQuality(float baseDivider)
	{
		float widthDivider = baseDivider * 0.5f;

		return widthDivider;
	}

	/// <summary>
	/// Returns a temporary at source size divided by BLOOM_DIVIDER, which the caller must release.
	/// A positive BloomBlurSize blurs vertically then horizontally, reading downSample when given
	/// and otherwise downsampling source here. Zero or a negative size only downsamples, with the
	/// threshold and intensity applied.
	/// </summary>
	RenderTexture CreateBloomTexture( RenderTexture source, RenderTexture downSample )
	{
		RenderTexture bloomTexture = null;

		//ぼけサイズ0ならファイン法は省く
		int w = source.width / BLOOM_DIVIDER;
		int h = source.height / BLOOM_DIVIDER;

		if( _param.BloomBlurSize > 0 )//ファインブルーム
		{
			//shader int finebloom parameter
			Vector4	fineBloomParam		= Vector4.zero;
			bool isDoFinding = false;

			RenderTexture finebloom = downSample;
			// A downsample made here uses threshold 0 and intensity 1. The real threshold and
			// intensity are set only afterwards, for the blur passes.
			if( finebloom == null )
			{
				fineBloomParam.z = 0.0f;//my threshold
				fineBloomParam.w = 1.0f;//my IntensityScale
				_fastBloomMaterial.SetVector("_Parameter", fineBloomParam);
				finebloom = RenderTexture.GetTemporary( w, h, 0 );
				finebloom.filterMode = FilterMode.Bilinear;
				Graphics.Blit( source, finebloom, _fastBloomMaterial, PASS_FASTBLOOM_DOWNSAMPLE );
				isDoFinding = true;
			}
			
			// Dividing x by the aspect ratio keeps the blur even on screen. BloomBlurSize 2 at
			// 1920x1080 (aspect 1.78) gives x ≈ 2/1.78/512 ≈ 0.0022 and y = 2/512 ≈ 0.0039.
			float dofAspectRatio = ( 1f * source.width ) / ( 1f * source.height );
			float fineBoom_finex = _param.BloomBlurSize / dofAspectRatio * DOFONEOVERBASESIZE;
			float fineBoom_finey = _param.BloomBlurSize * DOFONEOVERBASESIZE;
			fineBloomParam.x = fineBoom_finex;
			fineBloomParam.y = fineBoom_finey;
			fineBloomParam.z = _param.BloomThreshold;
			fineBloomParam.w = _param.BloomIntensity;
			_fastBloomMaterial.SetVector( "_Parameter", fineBloomParam );
			

			//Vertical
			RenderTexture temporarytexture = RenderTexture.GetTemporary( w, h, 0 );
			temporarytexture.filterMode = FilterMode.Bilinear;
			Graphics.Blit( finebloom, temporarytexture, _fastBloomMaterial, PASS_FASTBLOOM_VERTICALBLUR );

			//Horizontal
			bloomTexture = temporarytexture;
			temporarytexture = RenderTexture.GetTemporary( w, h, 0 );
			temporarytexture.filterMode = FilterMode.Bilinear;
			Graphics.Blit( bloomTexture, temporarytexture, _fastBloomMaterial, PASS_FASTBLOOM_HORIZONTALBLUR );
			
			// The vertical result is released once the horizontal pass has read it.
			bloomTexture.DiscardContents();
			RenderTexture.ReleaseTemporary( bloomTexture );

			// Only a downsample taken here is released; a texture passed in belongs to the caller.
			if(isDoFinding) {
				finebloom.DiscardContents();
				RenderTexture.ReleaseTemporary(finebloom);
			}
			bloomTexture = temporarytexture;
		}
		else
		{
			//Downsampling
			Vector4	fineBloomParam = Vector4.zero;
			fineBloomParam.z = _param.BloomThreshold;
			fineBloomParam.w = _param.BloomIntensity;
			_fastBloomMaterial.SetVector("_Parameter", fineBloomParam);
			RenderTexture temporarytexture = RenderTexture.GetTemporary( w, h, 0 );
			temporarytexture.filterMode = FilterMode.Bilinear;
			Graphics.Blit( source, temporarytexture, _fastBloomMaterial, PASS_FASTBLOOM_DOWNSAMPLE );
			bloomTexture = temporarytexture;
		}

		return bloomTexture;
	}

	/// <summary>
	/// PrepareDofParam must come first, because it sets _rezworkWidth/Height and the shader curves
	/// before the temporaries below are sized and the CoC pass runs.
	/// </summary>
	RenderTexture OnRenderImageDiffusionDofBloom( RenderTexture source, RenderTexture destination )
	{
		PrepareDofParam( source, _postDiffusionDofBloomMaterial );
		int dofPassMode = PASS_POSTDIFFUSIONDOFBLOOM_COC2ALPHA;

		RenderTexture workrtBg = RenderTexture.GetTemporary( source.width, source.height, 0 );

		//deffusion work rendertexture
		RenderTexture rtDiffusionDownSample = RenderTexture.GetTemporary( _rezworkWidth, _rezworkHeight, 0 );
		RenderTexture rtDiffusionBlur = RenderTexture.GetTemporary( _rezworkWidth, _rezworkHeight, 0 );
		//dof[bg bokeh ]work rendertexture
		RenderTexture rtDofDownSampleTexture = RenderTexture.GetTemporary( _rezworkWidth, _rezworkHeight, 0 );

		//BG Setting
		dofPassMode = PASS_POSTDIFFUSIONDOFBLOOM_COCBG_RICH;
		// BackgroundAndForeground quality switches to the BG+FG CoC pass and supplies
		// _dofForegroundSize; any other quality keeps the rich background pass.
		if( _param.DofQualityType == DepthBlurAndBloom.DofQuality.BackgroundAndForeground )
		{
			_postDiffusionDofBloomMaterial.SetFloat("_dofForegroundSize", _param.DofForegroundSize );
			dofPassMode = PASS_POSTDIFFUSIONDOFBLOOM_COCBGFG;
		}

		Graphics.Blit( source, workrtBg, _postDiffusionDofBloomMaterial, dofPassMode );
		Graphics.Blit( workrtBg, rtDofDownSampleTexture, _postDiffusionDofBloomMaterial, PASS_POSTDIFFUSIONDOFBLOOM_DOWNSAMPLE );
	
		//Render DiffusionEffect Background
		BlurBlt( rtDofDownSampleTexture, rtDiffusionDownSample, _param.DofMaxBlurSpread );
		DiffusionFilterProcess( rtDiffusionDownSample, rtDiffusionBlur );

		// The final composite reads the diffusion result through _TapLowBackground.
		_postDiffusionDofBloomMaterial.SetTexture( "_TapLowBackground", rtDiffusionBlur );

		//Work + layer blend
		RenderTexture bloomTexture = null;
		if( _param.IsEnableBloom == true ) {
			// The half-size DoF downsample is reused as bloom input, so CreateBloomTexture skips
			// its own downsample when BloomBlurSize is positive.
			bloomTexture = CreateBloomTexture( workrtBg, rtDofDownSampleTexture );
			_postDiffusionDofBloomMaterial.SetTexture( "_Bloom", bloomTexture );
			_postDiffusionDofBloomMaterial.SetFloat( "_BloomIsScreenBlend", _param.BloomBlendMode == DepthBlurAndBloom.BloomBlendMode.Screen ? 1.0f : 0.0f );
			_param.ScreenOverlay.PostFilmBlit( workrtBg, destination, _postDiffusionDofBloomMaterial, PASS_POSTDIFFUSIONDOFBLOOM_BLOOM, PASS_POSTDIFFUSIONDOFBLOOM_OVERLAY1, PASS_POSTDIFFUSIONDOFBLOOM_OVERLAY2 );
		} else {
			// The material keeps values between frames, so the screen-blend flag is reset to 0
			// here and -1 is passed in place of the bloom pass index.
			_postDiffusionDofBloomMaterial.SetFloat( "_BloomIsScreenBlend", 0.0f );
			_param.ScreenOverlay.PostFilmBlit( workrtBg, destination, _postDiffusionDofBloomMaterial, -1, PASS_POSTDIFFUSIONDOFBLOOM_OVERLAY1, PASS_POSTDIFFUSIONDOFBLOOM_OVERLAY2 );
		}

		// The bloom texture from CreateBloomTexture is owned here and released after the final
		// blit has used it.
		if( bloomTexture != null ) {
			bloomTexture.DiscardContents();
			RenderTexture.ReleaseTemporary( bloomTexture );
			bloomTexture = null;
		}

		if( workrtBg != source ) {
			workrtBg.DiscardContents();
			RenderTexture.ReleaseTemporary( workrtBg );
			workrtBg = null;
		}
		if( rtDiffusionDownSample != null ) {
			rtDiffusionDownSample.DiscardContents();
			RenderTexture.ReleaseTemporary( rtDiffusionDownSample );
			rtDiffusionDownSample = null;
		}
		if( rtDiffusionBlur != null )
	    {
			rtDiffusionBlur.DiscardContents();
			RenderTexture.ReleaseTemporary( rtDiffusionBlur );
			rtDiffusionBlur = null;
		}
		if( rtDofDownSampleTexture != null ) {
			rtDofDownSampleTexture.DiscardContents();
			RenderTexture.ReleaseTemporary( rtDofDownSampleTexture );
			rtDofDownSampleTexture = null;
		}
		return destination;
	}

	/// <summary>
	/// Writes _InvRenderTargetSize, _CurveParams and _bloomDofWeight into mtrl and stores the
	/// aspect, base size and work resolution in fields. Focus depth is normalized by far minus near
	/// clip and clamped to at least 0.
	/// </summary>
	void PrepareDofParam(RenderTexture source, Material mtrl)
	{
		source.filterMode = FilterMode.Bilinear;
		source.wrapMode = TextureWrapMode.Clamp;

		Camera cachecam = _param.TargetCamera;
		float cf = cachecam.farClipPlane - cachecam.nearClipPlane;
		float normalFocalDistance01 = 0.1f;

		Vector4 v4 = Vector4.zero;

		switch( _param.DofFocalType ) {
		case DepthBlurAndBloom.DofFocalType.Transform:
			// A missing focal transform falls back to the DofFocalPoint distance.
			if (_param.DofFocalTransfrom != null)
			{
				normalFocalDistance01 = cachecam.WorldToViewportPoint(_param.DofFocalTransfrom.position).z / cf;
			}
			else
			{
				normalFocalDistance01 = FocalDistance01(_param.DofFocalPoint);
			}
			break;

		case DepthBlurAndBloom.DofFocalType.Position:
			normalFocalDistance01 = cachecam.WorldToViewportPoint( _param.DofFocalPosition ).z / cf;
			break;

		case DepthBlurAndBloom.DofFocalType.Point:
			normalFocalDistance01 = FocalDistance01( _param.DofFocalPoint );
			break;
		}

		if( normalFocalDistance01 < 0.0f ) {
			normalFocalDistance01 = 0.0f;
		}

		// Clamps DofSmoothness to at least 0.1, writing it back into _param so the clamp persists.
		if( _param.DofSmoothness < 0.1f ) {
			_param.DofSmoothness = 0.1f;
		}

		v4.x = 1.0f / (float)source.width;
		v4.y = 1.0f / (float)source.height;
		mtrl.SetVector( "_InvRenderTargetSize", v4 );

		float fsubx = normalFocalDistance01 * _param.DofSmoothness;
		float fsuby = fsubx;

		_dofWidthOverHeight = (float)source.width / (float)source.height;
		_dofHeightBaseSize = ( source.width > source.height ) ? DOF_HEIGHT_BASE_SIZE_HORIZONTAL : DOF_HEIGHT_BASE_SIZE_VERTICAL;

		const float zeroclamp = 0.000001f;
		// Near 0.3 and far 100.3 give cf 100. A focus at depth 10 gives 0.1, and smoothness 0.5
		// gives fsub 0.05, so x = y = 20; DofFocalSize 4 then gives z = 0.02 + 0.1 = 0.12. A
		// product below 1e-6, as with a focus at the camera, yields 0 instead of a huge
		// reciprocal.
		v4.x = ( fsubx < zeroclamp ) ? 0.0f : 1.0f / fsubx;
		v4.y = ( fsuby < zeroclamp ) ? 0.0f : 1.0f / fsuby;
		v4.z = ( _param.DofFocalSize / cf ) * 0.5f + normalFocalDistance01;
		mtrl.SetVector( "_CurveParams", v4 );

		mtrl.SetFloat( "_bloomDofWeight", _param.BloomDofWeight );

		float widthDivider = GetLowResolutionDividerBasedOnQuality( DIVIDE_SCREEN );

		// With DIVIDE_SCREEN 1 the factor is 0.5, so 1920x1080 gives a 960x540 work size.
		_rezworkWidth = (int)( source.width * widthDivider);
		_rezworkHeight = (int)( source.height * widthDivider );
	}

	/// <summary>
	/// Places a point worldDist minus the near clip ahead of the camera along its forward axis and
	/// returns its view depth over far minus near. For example, worldDist 10.3 with near 0.3 and
	/// far 100.3 gives 10/100 = 0.1.
	/// </summary>
	float FocalDistance01( float worldDist )
	{
		return _param.TargetCamera.WorldToViewportPoint( ( worldDist - _param.TargetCamera.nearClipPlane ) * _param.TargetCamera.transform.forward + _param.TargetCamera.transform.position ).z / ( _param.TargetCamera.farClipPlane - _param.TargetCamera.nearClipPlane );
	}

	/// <summary>
	/// Blurs source into destination in two passes at work resolution, vertical into a temporary
	/// and then horizontal, with the colour adjustments passed in _ColorParam.
	/// </summary>
	void DiffusionFilterProcess(RenderTexture source, RenderTexture destination)
	{
		float widthDivider = GetLowResolutionDividerBasedOnQuality( DIVIDE_SCREEN );
		RenderTexture temporarytexture = RenderTexture.GetTemporary( _rezworkWidth, _rezworkHeight, 0 );
		Vector4 v4 = Vector4.zero;
		// The offset is half of DiffusionBlurSize over the work size, so size 4 at 960x540 gives
		// 2/960 ≈ 0.0021 and 2/540 ≈ 0.0037.
		v4.x = ( _param.DiffusionBlurSize * widthDivider ) / _rezworkWidth;
		v4.y = ( _param.DiffusionBlurSize * widthDivider ) / _rezworkHeight;
		_postDiffusionDofBloomMaterial.SetVector( "_PixelSize", v4 );
		v4.x = _param.DiffusionBright;
		v4.y = _param.DiffusionSaturation;
		v4.z = _param.DiffusionContrast;

		v4.w = _param.DiffusionThreshold;
		_postDiffusionDofBloomMaterial.SetVector( "_ColorParam", v4 );

		_postDiffusionDofBloomMaterial.mainTexture = source;
		// The source is null, so the blit reads the texture bound as mainTexture.
		Graphics.Blit( null, temporarytexture, _postDiffusionDofBloomMaterial, PASS_POSTDIFFUSIONDOFBLOOM_VERTICALGAUSS );
		
		_postDiffusionDofBloomMaterial.mainTexture = temporarytexture;
		Graphics.Blit( null, destination, _postDiffusionDofBloomMaterial, PASS_POSTDIFFUSIONDOFBLOOM_HORIZONGAUSS );
		// Clearing mainTexture keeps the shared material from holding a texture that is about to
		// be released.
		_postDiffusionDofBloomMaterial.mainTexture = null;

		if( temporarytexture != null ) {
			temporarytexture.DiscardContents();
			RenderTexture.ReleaseTemporary( temporarytexture );
			temporarytexture = null;
		}
	}

	void BlurBlt(RenderTexture from, RenderTexture to, float spread)
	{
	}
}
