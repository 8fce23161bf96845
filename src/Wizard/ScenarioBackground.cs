/*
 * Shows a scenario background made of three sprite renderers (back, front, filter), an effect root
 * that holds spawned effect prefabs, and a TweenPosition that shakes the view. Init must run
 * first: it stores the per-id BgData table, clears the sprites, stops any swing, scales the sprite
 * root to the camera using the first sprite found in the table, then passes the table to
 * ScenarioBackgroundMotion. Change then swaps all three sprites and the motion for one id. Destroy
 * restores the scales saved during Init and removes spawned effects and motions.
 */
using Wizard;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard {
	public class ScenarioBackground : MonoBehaviour {
		[SerializeField]
		private GameObject _collider;
		[SerializeField]
		private UISprite _colliderSprite;
		[SerializeField]
		private Transform _bgSpriteRoot;
		[SerializeField]
		private SpriteRenderer _backSprite;
		[SerializeField]
		private SpriteRenderer _frontSprite;
		[SerializeField]
		private SpriteRenderer _filterSprite;
		[SerializeField]
		private GameObject _effectRoot;
		[SerializeField]
		private TweenPosition _tweenPos;
		[SerializeField]
		private ScenarioBackgroundMotion _motion;
	    /// <summary>
	    /// Extra size factor read only inside AdjustScale, which runs from Init, so SetScale
	    /// changes the fit only when called before Init.
	    /// </summary>
	    float _scale = 1f;

		private const float IMAGE_ASPECT = 1.6313213f;
	    private const float EFFECT_WIDTH = 1024f * 112f;
	    private const float EFFECT_HEIGHT = 1024f * 68f;

		public const float EFFECT_POS_OFFSET_Y = -64f / 1024f;

		/// <summary>
		/// Background table keyed by id and stored by Init; Change indexes it directly, so an
		/// unknown id throws KeyNotFoundException and Change before Init throws on the null table.
		/// </summary>
		private Dictionary<string, Wizard.ScenarioData.BgData> _bgDataList;

		
		void Start() {
			// デフォルト状態で画面タッチ可能にしておかないと、選択肢などのメッセージ表示前にTapできなくなる
			_colliderSprite.spriteName = null;
		}

		public void Init( Camera camera, Dictionary<string, Wizard.ScenarioData.BgData> bgDataList ) {
			_bgDataList = bgDataList;
			Clear();
			StopSwing();
			// Runs after Clear, and AdjustScale empties the back renderer again, so Init ends with
			// no sprite shown.
			AdjustScale( camera );
			_motion.Init( bgDataList );
		}

		public void Destroy() {
			ResetAdjustedScale();
			DestroyEffects();
			_motion.Destroy();
		}

		public UIEventListener GetColliderEventListener() {
			return UIEventListener.Get(_collider);
		}

		public void SetScale( float scale ) {
			_scale = scale;
		}

		public void Change( string bgId ) {
			Wizard.ScenarioData.BgData bgData = _bgDataList[bgId];
			SetBackSprite( bgData.BackSprite );
			SetFrontSprite( bgData.FrontSprite );
			SetFilterSprite( bgData.FilterSprite );
			_motion.Change( bgId );
		}

		public void Clear() {
			SetBackSprite( null );
			SetFrontSprite( null );
			SetFilterSprite( null );
			_motion.Clear();
		}

		private void SetBackSprite( Sprite sprite ) {
			_backSprite.sprite = sprite;
		}

		private void SetFrontSprite( Sprite sprite ) {
			_frontSprite.sprite = sprite;
		}

		private void SetFilterSprite( Sprite sprite ) {
			_filterSprite.sprite = sprite;
		}

		private void AdjustScale( Camera camera ) {
			// The backups are taken before the early return, so ResetAdjustedScale has values to
			// restore even when the table holds no sprite.
			_spriteRootScaleBackup = _bgSpriteRoot.localScale;
			_effectRootScaleBackup = _effectRoot.transform.localScale;

			Sprite backFrameSprite = GetFirstBgSprite(_bgDataList);
			if( backFrameSprite == null ) {
				return;
			}
			SpriteRenderer backSprite = _backSprite;
			// The found sprite sits on the back renderer only while its size is measured; it is
			// removed at the end of this method.
			backSprite.sprite = backFrameSprite;

			float width = 1f;
			float height = 1f;
			float aspect = (float)Screen.width / Screen.height;
			// The image is fitted to cover the screen. With orthographicSize 5, a 4:3 screen
			// (1.333) fits height: height 10, width about 16.31, overflowing sideways. A 1920x1080
			// screen (about 1.778) fits width: width about 17.78, height about 10.90, overflowing
			// vertically.
			if( aspect < IMAGE_ASPECT ) {
				height = camera.orthographicSize * 2;
				width = height * IMAGE_ASPECT;
			}
			else {
				width = camera.orthographicSize * 2 * aspect;
				height = width / IMAGE_ASPECT;
			}

			Vector3 size = backSprite.sprite.bounds.size;
			Vector3 scale = UIManager.GetInstance().UIManagerRoot.transform.localScale;
			// Dividing the target world size by the sprite's own size and by the UI root's scale
			// gives a local scale that reaches that size, multiplied by _scale.
			Vector3 adjustedScale = new Vector3( _scale * width / size.x / scale.x, _scale * height / size.y / scale.y, 1 );
			_bgSpriteRoot.localScale = adjustedScale;

			Rect spriteRect = backSprite.sprite.rect;
			// The effect root takes the background scale, further multiplied by the sprite's pixel
			// size over the fixed effect dimensions.
			_effectRoot.transform.localScale = new Vector3(
					adjustedScale.x * spriteRect.width / EFFECT_WIDTH,
					adjustedScale.y * spriteRect.height/ EFFECT_HEIGHT,
				1f
			);

			backSprite.sprite = null;
		}

		/// <summary>
		/// Returns the first non-null sprite, checking back, then front, then filter within each
		/// entry, in the dictionary's enumeration order. It returns null when the table is empty or
		/// holds no sprites.
		/// </summary>
		private static Sprite GetFirstBgSprite( Dictionary<string, Wizard.ScenarioData.BgData> bgDataList ) {
			foreach( var bgData in bgDataList.Values ) {
				if( bgData.BackSprite != null ) {
					return bgData.BackSprite;
				}
				if( bgData.FrontSprite != null ) {
					return bgData.FrontSprite;
				}
				if( bgData.FilterSprite != null ) {
					return bgData.FilterSprite;
				}
			}
			return null;
		}
		private Vector3? _spriteRootScaleBackup;
		private Vector3? _effectRootScaleBackup;
		/// <summary>
		/// Puts back the scales saved by AdjustScale; a field that is still null because Init never
		/// ran leaves its transform unchanged.
		/// </summary>
		private void ResetAdjustedScale() {
			if( _spriteRootScaleBackup.HasValue ) {
				_bgSpriteRoot.localScale = _spriteRootScaleBackup.Value;
			}
			if( _effectRootScaleBackup.HasValue ) {
				_effectRoot.transform.localScale = _effectRootScaleBackup.Value;
			}
		}

		public Vector3 GetEffectScale() {
			return _effectRoot.transform.localScale;
		}

		public GameObject InstantiateEffect( GameObject prefab ) {
			// Effects become children of the effect root, so they inherit its scale and are
			// removed by DestroyEffects.
			return NGUITools.AddChild( _effectRoot, prefab );
		}

		private void DestroyEffects() {
			NGUITools.DestroyChildren( _effectRoot.transform );
		}

		public void SetFilterLayer( int layer ) {
			SetFilterEffectsLayer( layer );
		}

		private void SetFilterEffectsLayer( int layer ) {
			foreach( var filterEffect in FindFilterEffects() ) {
				filterEffect.SetLayer( layer, true );
			}
		}

		/// <summary>
		/// Only direct children of the effect root are tested. A child counts when the first active
		/// ParticleSystemRenderer in it or its descendants uses the ScenarioFilter sorting layer.
		/// </summary>
		private List<GameObject> FindFilterEffects() {
			List<GameObject> filters = new List<GameObject>();
			for( int i = 0; i < _effectRoot.transform.childCount; i++ ) {
				var child = _effectRoot.transform.GetChild( i );
				var renderer = child.GetComponentInChildren<ParticleSystemRenderer>();
				if( renderer != null && renderer.sortingLayerName == SortingLayerNameDefine.ScenarioFilter ) {
					filters.Add( child.gameObject );
				}
			}
			return filters;
		}

		/// <summary>
		/// Restarts the tween from zero toward the data's offset, with one cycle lasting CycleTime.
		/// Times equal to int.MaxValue adds no stop timer; otherwise StopSwing runs one fixed step
		/// before Times cycles end, e.g. CycleTime 0.5 and Times 4 with a 0.02 step give 1.98
		/// seconds.
		/// </summary>
		public void StartSwing( Wizard.ScenarioData.SwingBgData data, TimerMgr timerMgr ) {
			_tweenPos.from = Vector3.zero;
			_tweenPos.to = new Vector3( data.VectorX, data.VectorY, 0.0f );
			_tweenPos.duration = data.CycleTime;
			_tweenPos.ResetToBeginning();
			_tweenPos.PlayForward();	// HACK: なぜか、自動では、最初の折返が途中になってしまうので、ここで再生して合わせる。
			if( data.Times != int.MaxValue ) {
				timerMgr.Add( new Timer( data.CycleTime * data.Times - Time.fixedDeltaTime, () => { StopSwing(); } ));
			}
		}

		/// <summary>
		/// Leaves the tween running but targets zero, which with from at zero (as StartSwing sets
		/// it) holds the offset at zero. The duration grows tenfold on each call, 0.5 s becoming 5
		/// s, and again without an intervening StartSwing.
		/// </summary>
		public void StopSwing() {
			_tweenPos.to = Vector3.zero;
			_tweenPos.duration *= 10.0f;
		}
	}
}
