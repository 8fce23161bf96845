/*
 * Loads and plays per-chapter particle effects over the area select screen. LoadEffect registers
 * each distinct ChapterEffectPath once and loads them as one asset group. Its completion callback
 * then instantiates one inactive instance per path under the given parent, and GetLoadEnd turns
 * true only after the UI particle shader callback. At most one effect is tracked as playing
 * through _playingEffect, which PlayEffect sets and StopEffect clears. Term destroys the instances
 * and UnLoadEffect releases the assets.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;

public class AreaSelectChapterEffect
{
	//エフェクト拡大スケール
	private static readonly Vector3 EFFECT_SCALE = new Vector3(320,320,320);
	private List<string> _loadedResources = new List<string>();
	/// <summary>
	/// Starts true, so GetLoadEnd reports done before any load.
	/// </summary>
	private bool _isLoadEnd = true;

	private AreaSelectUI _areaSelectUI;
	/// <summary>
	/// Keyed by effect path; a null value marks a path still loading or one whose object failed to
	/// load, and PlayEffect ignores it.
	/// </summary>
	Dictionary<string, ParticleSystem> _effectList = new Dictionary<string, ParticleSystem>();
	Transform _effectParent;
	/// <summary>
	/// Path of the effect last started by PlayEffect, or empty when none.
	/// </summary>
	string _playingEffect = "";

	/// <summary>
	/// ロード完了しているか取得
	/// </summary>
	public bool GetLoadEnd()
	{
		return _isLoadEnd;
	}

	/// <summary>
	/// チャプター演出クラスを初期化
	/// </summary>
	public void Init( AreaSelectUI areaselectUI, Transform effectParent )
	{
		_areaSelectUI = areaselectUI;
		_effectParent = effectParent;
		_playingEffect = "";
	}

	/// <summary>
	/// 演出を終了する。
	/// </summary>
	public void Term()
	{
		foreach( var kvp in _effectList )
		{
			ParticleSystem effect = kvp.Value;
			if( null != effect )
			{
				Object.Destroy( effect.gameObject );
			}
		}
		_effectList.Clear();
		
		_playingEffect = "";
	}

	/// <summary>
	/// エフェクトをLoadする
	/// </summary>
	public void LoadEffect( List<StoryChapterData> chapterDataList )
	{
		_isLoadEnd = false ;
		string path = "";
		for( int i = 0, Count = chapterDataList.Count; i < Count; i ++  )
		{
			path = chapterDataList[i].ChapterEffectPath;
			if( string.IsNullOrEmpty( path  ) ) continue;
			
			if( false == _effectList.ContainsKey( path ) )
			{
				// The null placeholder keeps a path from being queued twice, even across repeated
				// LoadEffect calls.
				_effectList.Add( path , null );
				
				_loadedResources.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( path, Cute.ResourcesManager.AssetLoadPathType.Effect2D) );
			}
		}
		_areaSelectUI.StartCoroutine( Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync( _loadedResources , ()=>{
			List<GameObject> effectList = new List<GameObject>(_effectList.Count);
			for( int i = 0, Count = chapterDataList.Count; i < Count; i ++  )
			{
				path = chapterDataList[i].ChapterEffectPath;
				// Skips paths already instantiated, so a path shared by several chapters gets one
				// instance.
				if( string.IsNullOrEmpty(path) || _effectList[path] != null ) continue;
				
				GameObject go = Cute.Toolbox.ResourcesManager.LoadObject( Cute.Toolbox.ResourcesManager.GetAssetTypePath( path, Cute.ResourcesManager.AssetLoadPathType.Effect2D, true ), true, false ) as GameObject;
				if( null == go ) continue;
				
				_effectList[path] = ( Object.Instantiate( go ) as GameObject ).GetComponent<ParticleSystem>();
				_effectList[path].transform.parent = _effectParent;
				_effectList[path].transform.localPosition = Vector3.zero;
					_effectList[path].transform.localScale = EFFECT_SCALE;
				_effectList[path].gameObject.SetActive( false );
					effectList.Add(_effectList[path].gameObject);
			}
				
				var effectPathList = GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectList, ()=>{
					_isLoadEnd = true;
				});
				_loadedResources.AddRange(effectPathList);
		}, true  ) );
	}

	/// <summary>
	/// エフェクトをUnloadする
	/// </summary>
	public void UnLoadEffect()
	{
		Cute.Toolbox.ResourcesManager.RemoveAssetGroup( _loadedResources );
		_loadedResources.Clear();
	}

	#region エフェクト

	/// <summary>
	/// エフェクト再生
	/// </summary>
	public void PlayEffect( string path , Vector3 pos )
	{
		if( string.IsNullOrEmpty( path ) ) return;
		// Asking for the effect already playing does nothing, so it isn't restarted; starting a
		// different one leaves the earlier instance running but no longer tracked.
		if( _playingEffect == path ) return;
		if( false == _effectList.ContainsKey( path )  ) return;
		if( null == _effectList[ path ] ) return;
		
		_effectList[path].gameObject.SetActive( true );
		_effectList[path].Play ( );
		_effectList[path].transform.localPosition = pos;
		_playingEffect = path ;
		
		// Restores normal speed that a previous StopEffect may have changed.
		SetParticleSystemsSpeed( 1f );
	}
	
	/// <summary>
	/// エフェクト停止
	/// </summary>
	/// <param name="simulationSpeedAfterStop">指定値がnullでない場合、Stop時のエフェクトのスピードをこの値になるように調整する</param>
	public void StopEffect( float? simulationSpeedAfterStop )
	{
		if( false == _effectList.ContainsKey( _playingEffect ) ) return;
		if( null == _effectList[ _playingEffect ] ) return;

		//極端にスピードを遅める場合、Stop時にスピードを変更しておく
		if( simulationSpeedAfterStop != null )
		{
			// Speed changes before Stop, so particles still alive finish at that speed.
			SetParticleSystemsSpeed( (float)simulationSpeedAfterStop );
		}
		
		// Stop leaves the object active, so emitted particles can fade out.
		_effectList[ _playingEffect ].Stop();
		_playingEffect = "";
	}

	/// <summary>
	/// 再生しているエフェクトのパスを取得
	/// </summary>
	public string GetPlayingEffect()
	{
		return _playingEffect;
	}
	
	/// <summary>
	/// パーティクルのスピードを一定に保つ
	/// </summary>
	private void SetParticleSystemsSpeed( float speed )
	{
		ParticleSystem.MainModule simulationSpeedSetting = _effectList[ _playingEffect ].main;
		simulationSpeedSetting.simulationSpeed = speed;
		// GetComponentsInChildren also returns the root system, so every nested system, root
		// included, gets the same speed.
		foreach( ParticleSystem particleSystem in _effectList[ _playingEffect ].GetComponentsInChildren<ParticleSystem>() )
		{
			ParticleSystem.MainModule particleSetting = particleSystem.main;
			particleSetting.simulationSpeed = speed;
		}
	}

	#endregion
}
