/*
 * Drives the draggable world-map background of the area select screen. LoadBG queues every texture
 * and particle asset for the section and its extra chapters into one async group. _OnLoadEndBG
 * then builds the effect objects and fills the textures, and GetLoadEnd stays false until both it
 * and the particle shader callback have run. On chapter selection, SetExtraTexture swaps textures
 * while SetExtraEffect and SetClearEffect fire effects, with BeforeChapterId carrying the last
 * chapter between them. OnDragBG records an eased delta, and UpdateBGDrag must run each frame to
 * apply inertia and clamp the position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;

[System.Serializable]
public class AreaSelectBG
{
	// BG拖拽距离
	private Vector2 _BGDragDelta = Vector2.zero;
	/// <summary>
	/// Extra data for the chapter chosen in the latest OnChangeSelectChapter call; left unchanged
	/// when the section has no extra chapters, so it can hold a value from an earlier selection.
	/// </summary>
	public ChapterExtraData ChapterExtraData {get; private set;}
	/// <summary>
	/// Set by SetExtraEffect to the first extra chapter with an ExtraEffect lying between the
	/// previous and the new chapter; cleared at each OnChangeSelectChapter call.
	/// </summary>
	public ChapterExtraData TransitionChapterExtraData {get; private set;}
	/// <summary>
	/// Chapter id given to the latest SetExtraEffect call, 0 before any; SetClearEffect uses it to
	/// find the chapter just cleared.
	/// </summary>
	public int BeforeChapterId {get; private set;}
	
	/// <summary>
	/// Every asset path registered by LoadBG and _OnLoadEndBG, including shader paths returned by
	/// the effect manager; UnLoadBG releases the group and empties the list, so a second LoadBG
	/// before UnLoadBG appends to the same list.
	/// </summary>
	private List<string> _loadedResources = new List<string>();

	/// <summary>
	/// Both load flags start true, so GetLoadEnd reports done before any load; LoadBG lowers them,
	/// and _OnLoadEndBG and the shader callback raise them again.
	/// </summary>
	private bool _isLoadEndBGTexture = true;
	private bool _isLoadEndParticle = true;
	private List<ChapterExtraData> _extraChapters = new List<ChapterExtraData>();
	/// <summary>
	/// True while the section's own textures are shown; lets SetExtraTexture skip reloading them
	/// when nothing changes.
	/// </summary>
	private bool _isNormalBgSet = true;
	/// <summary>
	/// Starts true so the first SetExtraEffect call that gets past the isFirstClear check plays
	/// nothing; that call clears it.
	/// </summary>
	private bool _changeChapterFirstCall = true;

	/// <summary>
	/// 取得BG一个图片的宽度
	/// </summary>
	private const float BGTEXTURE_WIDTH = 1024f;
	/// <summary>
	/// 取得BG一个图片的高度
	/// </summary>
	private const float BGTEXTURE_HEIGHT = 1024f;
	/// <summary>
	/// 取得BG横向数量
	/// </summary>
	private const int BGTEXTURE_NUM_X = 4;
	/// <summary>
	/// 取得BG纵向数量
	/// </summary>
	private const int BGTEXTURE_NUM_Y = 3;
	/// <summary>
	/// 取得BG中央到左端的距离
	/// </summary>
	private const float BGTEXTURE_WIDTH_HALF_LEFT = (BGTEXTURE_WIDTH * (BGTEXTURE_NUM_X / 2));
	/// <summary>
	/// 取得BG中央到右端的距离
	/// </summary>
	private const float BGTEXTURE_WIDTH_HALF_RIGHT = (BGTEXTURE_WIDTH * ((BGTEXTURE_NUM_X / 2) + 0.5f));
	/// <summary>
	/// 取得BG中央到上端的距离
	/// </summary>
	private const float BGTEXTURE_HEIGHT_HALF_UP = (BGTEXTURE_HEIGHT * (BGTEXTURE_NUM_Y / 2f) );
	/// <summary>
	/// 取得BG中央到下端的距离
	/// </summary>
	private const float BGTEXTURE_HEIGHT_HALF_BOTTOM = (BGTEXTURE_HEIGHT * (BGTEXTURE_NUM_Y / 2f) );
	/// <summary>
	/// BG拖拽边界外的距离
	/// </summary>
	private const float BGTEXTURE_DRAG_MARGIN = 5;
	/// <summary>
	/// BG拖拽惯性减速率
	/// </summary>
	private const float BGTEXTURE_DRAG_DECELERATION = 0.875f;
	/// <summary>
	/// BG拖拽箭头动画的速度
	/// </summary>
	private const float BGTEXTURE_DRAGARROW_ANIM_SPEED = 1.0f;
	/// <summary>
	/// BGSpan秒数的最大速度
	/// </summary>
	private const float BGDRAG_SEC_MAXSPEED = 0.250f;
	/// <summary>
	/// BGSpan秒数的回转等待时间
	/// </summary>
	private const float BGDRAG_SEC_RESETUPTOTIME_MAX = 0.5f;
	
	/// <summary>
	/// Aspect ratio, BG scale and parent position used for the last range computation; the ratio
	/// starts at 0, so the first UpdateMovableRange call always computes.
	/// </summary>
	private float _currentAspectRatio;
	private UnityEngine.Vector3 _currentBGScale = Vector3.one;
	private UnityEngine.Vector3 _currentParentPos = Vector3.zero;
	/// <summary>
	/// Clamp limits for _BGRoot's local position, written by UpdateMovableRange.
	/// </summary>
	private Vector2 _minMovablePos = Vector3.one;
	private Vector2 _maxMovablePos = Vector3.one;
	
	AreaSelectUI _areaSelectUI;
	[SerializeField]
	GameObject _BGRoot;
	[SerializeField]
	UITexture[] _BGTexture;
	[SerializeField]
	AreaBGInfo _areaBGInfo;
	/// <summary>
	/// Map particle effect of the section's own background, created in _OnLoadEndBG; null until
	/// then.
	/// </summary>
	ParticleSystem _bgEffect;
	/// <summary>
	/// Optional component on the map effect; it holds the per-section particle dictionary and
	/// receives chapter-change and setup-end notifications.
	/// </summary>
	AreaSelectEffectControlBase _bgEffectControl;

	[SerializeField]
	GameObject _BGDragCollision;
	/// <summary>
	/// Mirrors the active state of _BGDragCollision and is set only through SetBGDragEnable.
	/// </summary>
	bool _isBGDragEnable;
	/// <summary>
	/// Accumulates drag time up to BGDRAG_SEC_MAXSPEED to ease in drag speed; the countdown below
	/// restarts at BGDRAG_SEC_RESETUPTOTIME_MAX on each drag event and, on reaching zero, resets
	/// this so the next drag eases in again.
	/// </summary>
	float _BGDragSec;
	float _BGDragSecResetUpToTime;

	/// <summary>
	/// Passed to LoadBG and kept for path building in the load callback and texture swaps; cleared
	/// by UnLoadBG.
	/// </summary>
	StorySectionData _sectionData;
	int? _sectionClassId;

	#region アクセサ

	/// <summary>
	/// BGのRootを取得
	/// </summary>
	public GameObject GetBGRoot()
	{
		return _BGRoot;
	}
	
	/// <summary>
	/// ロード完了しているか取得
	/// </summary>
	public bool GetLoadEnd()
	{
		// True only when the textures are assigned and the particle shader setup callback has
		// fired.
		return (_isLoadEndBGTexture && _isLoadEndParticle);
	}
	
	/// <summary>
	/// BGEffectの表示非表示設定
	/// </summary>
	public void SetActiveBGEffect( bool isActive )
	{
		// Needs _OnLoadEndBG to have created _bgEffect first.
		_bgEffect.gameObject.SetActive( isActive );
		if( _bgEffectControl != null )
		{
			_bgEffectControl.SetActiveBGEffect( isActive );
		}
	}
	
	/// <summary>
	/// Drag可能状態かどうかを取得
	/// </summary>
	public bool IsBGDragEnable()
	{
		return _isBGDragEnable;
	}

	#endregion

	/// <summary>
	/// Must run before LoadBG, which starts its coroutine on the stored AreaSelectUI. Drag events
	/// are wired only when the drag collider carries a UIEventListener, and dragging starts
	/// disabled.
	/// </summary>
	public void Init( AreaSelectUI areaSelectUI )
	{
		_areaSelectUI = areaSelectUI;
		
		//ドラッグ範囲の設定
		UIEventListener eventListener = _BGDragCollision.GetComponent<UIEventListener>();
		if (null != eventListener)
		{
			eventListener.onDrag = OnDragBG;
		}
		SetBGDragEnable(false);
	}

	public void Term()
	{
		// Only detaches textures from the UITextures; UnLoadBG removes the asset group.
		for( int i = 0, Count = _BGTexture.Length; i < Count; i ++ )
		{
			_BGTexture[i].mainTexture = null;
		}
	}


	/// <summary>
	/// パスを返す
	/// </summary>
	string GetBackGroundPath( int backGroundId, int index, bool isFetch = false )
	{
		// Index is zero-based but the name uses index + 1, both padded to two digits: backGroundId
		// 5 with index 0 gives bg_story_05_01. Registration passes isFetch false; fetches after
		// loading pass true.
		return Cute.Toolbox.ResourcesManager.GetAssetTypePath( "bg_story_" + backGroundId.ToString( "00" ) + "_" + ( index + 1 ).ToString( "00" ), Cute.ResourcesManager.AssetLoadPathType.Background, isFetch );
	}

	
	/// <summary>
	/// 章Extraのパスを返す
	/// </summary>
	string GetExtraBackGroundPath( StorySectionData sectionData, int index , string suffix, bool isFetch = false)
	{
		// Same name as GetBackGroundPath, with the suffix appended after the index part.
		return Cute.Toolbox.ResourcesManager.GetAssetTypePath( "bg_story_" + sectionData.BackGroundId.ToString( "00" ) + "_" + ( index + 1 ).ToString( "00" ) + suffix, Cute.ResourcesManager.AssetLoadPathType.Background, isFetch );
	}

	/// <summary>
	/// 章Extraのパスを返す
	/// </summary>
	string GetExtraBackGroundPath( int backgroundId, int index , string suffix, bool isFetch = false)
	{
		return Cute.Toolbox.ResourcesManager.GetAssetTypePath( "bg_story_" + backgroundId.ToString( "00" ) + "_" + ( index + 1 ).ToString( "00" ) + suffix, Cute.ResourcesManager.AssetLoadPathType.Background, isFetch );
	}

	/// <summary>
	/// 地図エフェクトのパスを返す.
	/// </summary>
	string GetMapEffectPath( int backGroundId, bool isFetch = false )
	{
		// Unlike the texture names, the id here is not zero-padded.
		return Cute.Toolbox.ResourcesManager.GetAssetTypePath( "scn_map_world_" + backGroundId.ToString( ), Cute.ResourcesManager.AssetLoadPathType.Effect2D, isFetch );
	}

	string GetTreeEffectPath( int backGroundId, bool isFetch = false )
	{
		return Cute.Toolbox.ResourcesManager.GetAssetTypePath( "scn_map_world_tree_" + backGroundId.ToString( ), Cute.ResourcesManager.AssetLoadPathType.Effect2D, isFetch );
	}

	/// <summary>
	/// BGのLoadを行う
	/// </summary>
	public void LoadBG( StorySectionData sectionData, int? sectionClassId )
	{
		_sectionData = sectionData;
		_sectionClassId = sectionClassId;
		// Extra chapters are looked up by section id and class id, and the asset list below covers
		// each of them.
		_extraChapters = _areaBGInfo.GetExtraChapters(_sectionData.Id, sectionClassId);
		_loadedResources.Add(GetMapEffectPath (sectionData.BackGroundId));
		_isLoadEndBGTexture = false;
		for( int i = 0; i < _BGTexture.Length; i++ )
		{
			_loadedResources.Add( GetBackGroundPath( sectionData.BackGroundId, i ) );
		}
		foreach( ChapterExtraData extraChapterData in _extraChapters )
		{
			// An extra chapter either reuses this section's background or points at another
			// section through BGSectionId; its suffixed textures are named after whichever id
			// applies.
			int sectionId = sectionData.BackGroundId;
			if( extraChapterData.IsUseOtherSectionBG() == true )
			{
				sectionId = extraChapterData.BGSectionId;
				// Another section needs its full texture set and map effect, plus the tree effect
				// when flagged, so SetExtraTexture can switch to it later.
				for( int i = 0; i < _BGTexture.Length; i++ )
				{
					_loadedResources.Add( GetBackGroundPath( sectionId, i ) );
				}
				_loadedResources.Add(GetMapEffectPath(sectionId));
				if (extraChapterData.AddTreeEffect) {
					_loadedResources.Add (GetTreeEffectPath (sectionId));
				}
			}
			foreach( int index in extraChapterData.ExtraTextureIndex )
			{
				_loadedResources.Add(GetExtraBackGroundPath(sectionId, index, extraChapterData.BGSuffix ));
			}
			if( string.IsNullOrEmpty( extraChapterData.BGExtraEffectPath ) == false )
			{
				_loadedResources.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath( extraChapterData.BGExtraEffectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D ));
			}
			if( string.IsNullOrEmpty( extraChapterData.BGFirstClearEffectPath ) == false )
			{
				_loadedResources.Add(Cute.Toolbox.ResourcesManager.GetAssetTypePath( extraChapterData.BGFirstClearEffectPath, Cute.ResourcesManager.AssetLoadPathType.Effect2D ));
			}
		}
		// All paths load as one group, and _OnLoadEndBG then fetches the objects from it.
		_areaSelectUI.StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( _loadedResources, _OnLoadEndBG , true ) );
		_isLoadEndParticle = false;
	}
	
	/// <summary>
	/// BGのUnloadを行う
	/// </summary>
	public void UnLoadBG()
	{
		// Releases the group, including shader paths added after the load.
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup( _loadedResources );
		_loadedResources.Clear();
		_sectionData = null;
		_sectionClassId = null;
	}
	
	/// <summary>
	/// BGのLoadが完了した際に呼ばれる
	/// </summary>
	void _OnLoadEndBG()
	{
		// Collects every map particle object so the UI particle shader is applied to all of them
		// in one call at the end.
		List<GameObject> particleList = new List<GameObject>();
		//背景エフェクトの生成
		_bgEffect = ( UnityEngine.Object.Instantiate( Cute.Toolbox.ResourcesManager.LoadObject( GetMapEffectPath( _sectionData.BackGroundId, true ), true, false ) as GameObject) as GameObject ).GetComponent<ParticleSystem>();
		// Assigning transform.parent keeps the world transform and alters local scale, so the
		// prefab's local scale is saved and restored; the effect is centred on the BG root so it
		// scrolls with it.
		UnityEngine.Vector3 scale = _bgEffect.transform.localScale;
		_bgEffect.transform.parent = _BGRoot.transform;
		_bgEffect.transform.localScale = scale;
		_bgEffect.transform.localPosition = UnityEngine.Vector3.zero;
		_bgEffectControl = _bgEffect.gameObject.GetComponent<AreaSelectEffectControlBase>();
		particleList.Add(_bgEffect.gameObject);
		
		//ベースのエフェクトを登録
		if( _bgEffectControl != null )
		{
			// The base effect is registered twice, under the controller's base key and under this
			// section's background id, so lookups by either key find it.
			_bgEffectControl._backGroundEffects.Add( _bgEffectControl.BASE_EFFECT_INDEX, _bgEffect );
			_bgEffectControl._backGroundEffects.Add( _sectionData.BackGroundId, _bgEffect );
		}

		//テクスチャの生成
		for( int i = 0; i < _BGTexture.Length; ++i )
		{
			_BGTexture[i].mainTexture = (Cute.Toolbox.ResourcesManager.LoadObject( GetBackGroundPath( _sectionData.BackGroundId, i, true), true, false ) as Texture);
		}
		
		//不思議エフェクトの生成
		foreach (ChapterExtraData extraChapterData in _extraChapters ) 
		{
			// Each extra chapter's BGTexture dictionary is filled here, keyed by texture index.
			Dictionary<int, Texture> textureDic = extraChapterData.BGTexture;
			
			int sectionId = _sectionData.BackGroundId;
			if( extraChapterData.IsUseOtherSectionBG() == true )
			{
				sectionId = extraChapterData.BGSectionId;
				for( int i = 0; i < _BGTexture.Length; i++ )
				{
					// Indices 0 to the UITexture count minus one hold the other section's plain
					// textures.
					textureDic.Add( i, (Cute.Toolbox.ResourcesManager.LoadObject(GetBackGroundPath( sectionId, i, true), true, false ) as Texture) );
				}
				
				// A particle is made once per other section; extra chapters sharing a BGSectionId
				// reuse the first one registered.
				if( sectionId != _sectionData.BackGroundId && 
				   _bgEffectControl._backGroundEffects.ContainsKey( sectionId ) == false )
				{
					ParticleSystem effect = InitParticle( sectionId, extraChapterData.AddTreeEffect );
					_bgEffectControl._backGroundEffects.Add( sectionId, effect );
					particleList.Add(effect.gameObject);
				}
				
			}
			foreach( int index in extraChapterData.ExtraTextureIndex )
			{
				// An index already present keeps its texture, so for another-section BG the plain
				// texture at that index stays in the dictionary.
				if( textureDic.ContainsKey( index ) == false )
				{
					textureDic.Add( index, (Cute.Toolbox.ResourcesManager.LoadObject( GetExtraBackGroundPath( sectionId, index, extraChapterData.BGSuffix, true), true, false ) as Texture) );
				}
			}
			if( string.IsNullOrEmpty( extraChapterData.BGExtraEffectPath ) == false )
			{
				string effectPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath( extraChapterData.BGExtraEffectPath, 
				                                                                    Cute.ResourcesManager.AssetLoadPathType.Effect2D, 
				                                                                    true );
				extraChapterData.ExtraEffect = UnityEngine.Object.Instantiate( Cute.Toolbox.ResourcesManager.LoadObject( effectPath, true, false ) as GameObject ) as GameObject;
				// Parented to the BG root, the effect scrolls with the map; otherwise it sits on
				// the UI root and stays fixed on screen.
				if( extraChapterData.AttachExtraEffectToBgRoot )
				{
					extraChapterData.ExtraEffect.transform.parent = _BGRoot.transform;
					extraChapterData.ExtraEffect.transform.localPosition = Vector3.zero;
					
				}else{
					extraChapterData.ExtraEffect.transform.parent = _areaSelectUI.transform;
				}
				
				// Created inactive; SetExtraEffect restarts it by toggling it off and on.
				extraChapterData.ExtraEffect.SetActive( false );

				var effectPathList = GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(extraChapterData.ExtraEffect);
				// Shader assets loaded for the effect join _loadedResources so UnLoadBG releases
				// them as well.
				_loadedResources.AddRange(effectPathList);
			}
			
			if( string.IsNullOrEmpty( extraChapterData.BGFirstClearEffectPath ) == false )
			{
				string effectPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath( extraChapterData.BGFirstClearEffectPath, 
				                                                                    Cute.ResourcesManager.AssetLoadPathType.Effect2D, 
				                                                                    true );
				extraChapterData.FirstClearEffect = UnityEngine.Object.Instantiate( Cute.Toolbox.ResourcesManager.LoadObject( effectPath, true, false ) as GameObject ) as GameObject;
				// First-clear effects always sit on the UI root and are played later by
				// SetClearEffect.
				extraChapterData.FirstClearEffect.transform.parent = _areaSelectUI.transform;
				extraChapterData.FirstClearEffect.SetActive( false );

				var effectPathList = GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(extraChapterData.FirstClearEffect);
				_loadedResources.AddRange(effectPathList);
			}
		}
		
		// _isLoadEndParticle rises only when this callback fires, which may happen after this
		// method returns.
		var partilceShaderPathList = GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(particleList, ()=>{
			_isLoadEndParticle = true;
			});
		_loadedResources.AddRange(partilceShaderPathList);

		// Set last, after every texture and effect has been created.
		_isLoadEndBGTexture = true;
	}

	/// <summary>
	/// Particleの生成
	/// </summary>
	ParticleSystem InitParticle( int bgId , bool addTreeEffect = false)
	{
		//背景エフェクトの生成
		var particleObj = ( UnityEngine.Object.Instantiate( Cute.Toolbox.ResourcesManager.LoadObject( GetMapEffectPath( bgId, true), true, false ) as GameObject ) as GameObject );
		ParticleSystem particle = particleObj.GetComponent<ParticleSystem>();
		UnityEngine.Vector3 scale = particle.transform.localScale;
		particle.transform.parent = _BGRoot.transform;
		particle.transform.localScale = scale;
		particle.transform.localPosition = UnityEngine.Vector3.zero;
		// The tree effect becomes a child of the map particle at unit scale and zero offset, so it
		// moves with that particle.
		if( addTreeEffect )
		{
			GameObject treeEffectObject = ( UnityEngine.Object.Instantiate( Cute.Toolbox.ResourcesManager.LoadObject( GetTreeEffectPath( bgId, true), true, false ) as GameObject ) as GameObject );
			treeEffectObject.transform.parent = particle.transform;
			treeEffectObject.transform.localScale = UnityEngine.Vector3.one;
			treeEffectObject.transform.localPosition = UnityEngine.Vector3.zero;
		}
		return particle;
	}

	/// <summary>
	/// 選択中のチャプターが変更されたときにコールされる
	/// </summary>
	public void OnChangeSelectChapter( StoryChapterData chapterData, bool isFirstClear )
	{
		// Cleared here and set again by SetExtraEffect.
		TransitionChapterExtraData = null;
		if( _extraChapters.Count > 0 )
		{
			// ChapterId is a string; int.Parse throws if it isn't numeric.
			int chapterIntId = int.Parse( chapterData.ChapterId );
			// Null when no extra chapter matches this chapter.
			ChapterExtraData = _extraChapters.FirstOrDefault(n => n.ExtraTextureChapter == chapterIntId );
		}
		
		if( _bgEffectControl != null )
		{
			// Per-section particle switching is left to the effect controller.
			_bgEffectControl.OnChangeSelectChapter(this, _sectionData, _sectionClassId, chapterData, isFirstClear );
		}
	}

	/// <summary>
	/// EXTRAなBGのセット
	/// </summary>
	public void SetExtraTexture( int chapterId )
	{
		if( _extraChapters.Count == 0) 
		{
			return;
		}
		// First extra chapter in list order that matches the id or whose SectionId is 9003.
		ChapterExtraData extraData = _extraChapters.FirstOrDefault(n => (n.ExtraTextureChapter == chapterId || n.SectionId == 9003));
		if( extraData != null && extraData.IsChangeBG() == true )
		{
			int sectionId = _sectionData.BackGroundId;
			// For another section, all UITextures switch to its plain set, then the listed indices
			// get suffixed textures: with ExtraTextureIndex {1, 2}, UITextures 1 and 2 show the
			// suffixed images and the rest show the other section's plain ones.
			if( extraData.IsUseOtherSectionBG() == true )
			{
				sectionId = extraData.BGSectionId;
				for( int i = 0; i < _BGTexture.Length; ++i )
				{
					// Textures are fetched synchronously from the group LoadBG loaded, so this
					// works only after loading has finished.
					_BGTexture[i].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject( GetBackGroundPath( sectionId, i, true), true, false ) as Texture;
				}
			}
			
			foreach( int index in extraData.ExtraTextureIndex )
			{
				// Each index must lie within the _BGTexture array.
				_BGTexture[index].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject( GetExtraBackGroundPath( sectionId, index, extraData.BGSuffix, true), true, false ) as Texture;
			}
			_isNormalBgSet = false;
		}else{
			// The section's own textures are already shown, so nothing is reloaded.
			if( _isNormalBgSet == true )
			{
				return;
			}
			for( int i = 0; i < _BGTexture.Length; ++i )
			{
				_BGTexture[i].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject( GetBackGroundPath( _sectionData.BackGroundId, i, true), true, false ) as Texture;
			}
			_isNormalBgSet = true;
		}
	}
	/// <summary>
	/// テクスチャが違うチャプターを全て取得
	/// </summary>
	public List<int> GetChaptersWithDifferentBackgroundFrom(int chapterId)
	{
		ChapterExtraData chapterExtra = _extraChapters.FirstOrDefault(n => n.ExtraTextureChapter == chapterId);
		// Returns ExtraTextureChapter values. If the chosen chapter shows another section, every
		// extra whose BGSectionId differs from it is listed, even extras not using another
		// section. Otherwise the list holds extras that use another section different from this
		// section's background.
		IEnumerable<ChapterExtraData> chapterExtraList;
		//選んだエクストラと同じ背景を控えているエクストラを除く場合
		if( chapterExtra != null && chapterExtra.IsUseOtherSectionBG() == true ) 
		{
			chapterExtraList = _extraChapters.Where(c => c.BGSectionId != chapterExtra.BGSectionId);
		}
		else 
		{
			//選んだエクストラと違う背景を控えているエクストラと背景を除く場合
			chapterExtraList = _extraChapters.Where(c => c.IsUseOtherSectionBG() == true && c.BGSectionId != _sectionData.BackGroundId);
		}
		return chapterExtraList.Select(s => s.ExtraTextureChapter).ToList();
	}

	/// <summary>
	/// EXTRAなエフェクトのセット
	/// </summary>
	public void SetExtraEffect( int chapterId, bool isFirstClear = false )
	{
		if( _extraChapters.Count == 0 ) 
		{
			return;
		}
		List<ChapterExtraData> extraChapterList = new List<ChapterExtraData>();
		// Chapters between the previous and new selection form a half-open range either way:
		// moving from 2 to 5 or from 5 to 2 both yield extras for chapters 2, 3 and 4. The same
		// chapter yields none, and ExtraTextureChapter 0 is excluded.
		if( BeforeChapterId < chapterId )
		{
			extraChapterList = _extraChapters.FindAll( n=>n.ExtraTextureChapter != 0 &&
			                                      BeforeChapterId <= n.ExtraTextureChapter && 
			                                      n.ExtraTextureChapter < chapterId );
		}
		else
		{
			extraChapterList = _extraChapters.FindAll( n=>n.ExtraTextureChapter != 0 && 
			                                      BeforeChapterId > n.ExtraTextureChapter && 
			                                      n.ExtraTextureChapter >= chapterId );
		}
		// Recorded before the early returns, so SetClearEffect and the next call see this chapter
		// even when nothing plays.
		BeforeChapterId = chapterId;
		TransitionChapterExtraData = extraChapterList.FirstOrDefault(n => n.ExtraEffect != null );
		// A first-clear call only updates BeforeChapterId and TransitionChapterExtraData; it
		// neither plays nor clears _changeChapterFirstCall.
		if( isFirstClear == true ) 
		{
			return;
		}
		if( extraChapterList.Count() == 0 || TransitionChapterExtraData == null )
		{
			_changeChapterFirstCall = false;
			return;
		}
		
		TransitionChapterExtraData = extraChapterList.FirstOrDefault(n => n.ExtraEffect != null );
		
		// Skipped on the first call so initial setup stays silent; SetActive false then true
		// restarts an effect still running from an earlier transition, and its sound plays
		// alongside.
		if( _changeChapterFirstCall == false
		   && TransitionChapterExtraData != null 
		   && TransitionChapterExtraData.ExtraEffect != null )
		{
			TransitionChapterExtraData.ExtraEffect.SetActive( false );
			TransitionChapterExtraData.ExtraEffect.SetActive( true );
			GameMgr.GetIns().GetSoundMgr().PlaySe( TransitionChapterExtraData.SeType, false );
		}
		_changeChapterFirstCall = false;
	}

	/// <summary>
	/// 章クリア時のエフェクト
	/// </summary>
	public IEnumerator SetClearEffect()
	{
		// Uses BeforeChapterId, so SetExtraEffect must already have recorded the cleared chapter;
		// as a coroutine it waits FirstClearEffectDelayTime seconds before restarting the effect
		// and playing the clear sound.
		ChapterExtraData clearChapterExtraData = _extraChapters.FirstOrDefault(n => n.ExtraTextureChapter == BeforeChapterId );
		if( clearChapterExtraData != null && clearChapterExtraData.FirstClearEffect != null )
		{
			yield return new WaitForSeconds( clearChapterExtraData.FirstClearEffectDelayTime );
			clearChapterExtraData.FirstClearEffect.SetActive( false );
			clearChapterExtraData.FirstClearEffect.SetActive( true );
			GameMgr.GetIns().GetSoundMgr().PlaySe( clearChapterExtraData.FirstClearSeType, false );
		}
	}

	/// <summary>
	/// セットアップ終了時
	/// </summary>
	public void SetupEnd()
	{
		if( _bgEffectControl != null )
		{
			_bgEffectControl.SetupEnd();
		}
	}

	#region BG拡大

	/// <summary>
	/// リサイズ後のBGの移動可能域を更新
	/// </summary>
	void UpdateMovableRange()
	{
		// 現在の解像度等の情報
		float currentProportion = ( float )Screen.width / ( float )Screen.height;
		UnityEngine.Vector3 currentBgScale = _BGRoot.transform.localScale;
		// The parent's offset is subtracted below so the limits apply to _BGRoot's local position.
		UnityEngine.Vector3 currentParentPos = _BGRoot.transform.parent.transform.localPosition;
		// 現在の情報が、更新前と比較して変化があるか
		if (currentBgScale == _currentBGScale && currentProportion == _currentAspectRatio && currentParentPos == _currentParentPos)
		{
			// 変化がない場合は何もしない
			return;
		}

		// 解像度やBG拡大率によって変化する数値の算出
		// UIサイズ
		float uiHeight = UIManager.GetInstance().UIManagerRoot.manualHeight;
		// Screens narrower than 16:9 keep the UI width at manualHeight times 16/9 and grow the
		// height instead: with manualHeight 640 on a 4:3 screen, uiHeight becomes about 853 and
		// the half width about 569.
		if (1.7777778f > currentProportion)
		{
			uiHeight *= 1.7777778f / currentProportion;
		}
		float uiWidthHalf = uiHeight * currentProportion * 0.5f;
		float uiHeightHalf = uiHeight * 0.5f;
		// BGの中央位置から端までの距離
		float bgWidthHalfLeft = BGTEXTURE_WIDTH_HALF_LEFT * currentBgScale.x;
		float bgWidthHalfRight = BGTEXTURE_WIDTH_HALF_RIGHT * currentBgScale.x;
		float bgHeightHalfUp = BGTEXTURE_HEIGHT_HALF_UP * currentBgScale.y;
		float bgHeightHalfBottom = BGTEXTURE_HEIGHT_HALF_BOTTOM * currentBgScale.y;
		// 移動可能域
		_minMovablePos.x = -bgWidthHalfRight + uiWidthHalf + BGTEXTURE_DRAG_MARGIN - currentParentPos.x;
		_maxMovablePos.x = bgWidthHalfLeft - uiWidthHalf - BGTEXTURE_DRAG_MARGIN - currentParentPos.x;
		_minMovablePos.y = -bgHeightHalfUp + uiHeightHalf + BGTEXTURE_DRAG_MARGIN - currentParentPos.y;
		_maxMovablePos.y = bgHeightHalfBottom - uiHeightHalf - BGTEXTURE_DRAG_MARGIN - currentParentPos.y;

		// 変更した数値を更新情報の最終数値として記録する
		_currentAspectRatio = currentProportion;
		_currentBGScale = currentBgScale;
		_currentParentPos = currentParentPos;
	}

	/// <summary>
	/// BGドラッグ代理処理
	/// </summary>
	public void OnDragBG(GameObject obj, Vector2 delta)
	{
		// Each drag event rearms the reset countdown that UpdateBGDrag runs down.
		_BGDragSecResetUpToTime = BGDRAG_SEC_RESETUPTOTIME_MAX;
		
		_BGDragSec += Time.deltaTime;
		if( _BGDragSec > BGDRAG_SEC_MAXSPEED )
		{
			_BGDragSec = BGDRAG_SEC_MAXSPEED;
		}
		// Drag speed eases in over the first 0.25 s: after 0.1 s the factor is 0.4, so a raw delta
		// of (10, 0) is stored as (4, 0). The stored delta replaces the previous one rather than
		// adding to it.
		float dragLerp = Mathf.Clamp( _BGDragSec / BGDRAG_SEC_MAXSPEED, 0f, 1f );
		_BGDragDelta = Vector2.Lerp( Vector2.zero, delta, dragLerp );
	}
	
	/// <summary>
	/// BGドラッグ更新処理
	/// </summary>
	public void UpdateBGDrag()
	{
		// Once 0.5 s pass without a drag event, the ease-in time resets so the next drag starts
		// slow again.
		if( _BGDragSecResetUpToTime > 0f )
		{
			_BGDragSecResetUpToTime -= Time.deltaTime;
			if( _BGDragSecResetUpToTime < 0f )
			{
				_BGDragSecResetUpToTime = 0f;
				_BGDragSec = 0f;
			}
		}

		// 動いていなければ何もしない
		if (Mathf.Approximately(_BGDragDelta.x, 0f) && Mathf.Approximately(_BGDragDelta.y, 0f))
		{
			return;
		}

		// 減速率を加えて移動距離が保存されているdelta情報を更新
		_BGDragDelta.x *= BGTEXTURE_DRAG_DECELERATION;
		_BGDragDelta.y *= BGTEXTURE_DRAG_DECELERATION;

		// BGの現在のpositionを取得し、移動距離分移動させる
		Vector3 pos = _BGRoot.transform.localPosition;
		pos.x += _BGDragDelta.x;
		pos.y += _BGDragDelta.y;

		// 端の位置を超えていれば、座標補正を行う
		UpdateMovableRange();
		pos.x = Mathf.Clamp(pos.x, _minMovablePos.x, _maxMovablePos.x);
		pos.y = Mathf.Clamp(pos.y, _minMovablePos.y, _maxMovablePos.y);

		// 更新したpositionを適応
		_BGRoot.transform.localPosition = pos;

	}

	/// <summary>
	/// ドラッグ可能状態かどうかをセットする
	/// </summary>
	/// <param name="enable">有効かどうか</param>
	public void SetBGDragEnable(bool enable)
	{
		_isBGDragEnable = enable;
		// The collider carries the drag listener, so deactivating it stops new drag events;
		// zeroing the delta also halts any inertia.
		_BGDragCollision.SetActive(enable);
		_BGDragDelta = Vector2.zero;
	}
	#endregion
}
