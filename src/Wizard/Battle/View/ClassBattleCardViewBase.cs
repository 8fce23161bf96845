using UnityEngine;
using Wizard.Battle.Player.ClassCharacter;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	/// <summary>
	/// クラスバトルカードのビュー
	/// </summary>
	public abstract class ClassBattleCardViewBase : BattleCardView, IClassBattleCardView
	{
		/// <summary>
		/// ForecastIconを表示する座標
		/// </summary>
		private Vector3 _forecastIconPosition = Vector3.zero;

		/// <summary>
		/// クラスキャラの取得
		/// </summary>
		public abstract IClassCharacter ClassCharacter { get; }

		/// <summary>
		/// GameObject 3D生成した際のRootGameObject
		/// </summary>
		public override GameObject GameObject
		{
			// The root object always belongs to the class character. The setter discards
			// assignments, so base-class code that sets GameObject has no effect.
			get { return ClassCharacter.GameObject; }
			protected set { }
		}

		/// <summary>
		/// Mulligan中に、選択中のカードが進化する際に前々回のカードがあった名残で参照されているだけ
		/// </summary>
		public override bool InPlayModelActive
		{
			// This reports the character model's real active state. Writes are ignored so the
			// model is never hidden through this flag.
			get { return GameObject.activeSelf; }
			set { /* ｸﾗｽﾊﾞﾄﾙカードのモデルのactiveを変更しない */ }
		}

		/// <summary>
		/// ForecastIconを表示する座標
		/// </summary>
		public override Vector3 ForecastIconPosition
		{
			get { return _forecastIconPosition; }
		}

		/// <summary>
		/// ForecastIconの大きさ
		/// </summary>
		public override Vector3 ForecastIconScale
		{
			// The icon scale is fixed and does not depend on which side the view is on. Only the
			// position differs.
			get { return new Vector3( 0.04f, 0.04f, 1.0f ); }
		}

		/// <summary>
		/// OutFrameの開始
		/// </summary>
		public abstract void StartOutFrame();

		/// <summary>
		/// IntoFrameの開始
		/// </summary>
		public abstract void StartIntoFrame();

		/// <summary>
		/// 再生している時間を取得する
		/// </summary>
		/// <returns>再生している時間（秒）</returns>
		public abstract float GetCurrentClipTime();

		/// <summary>
		/// 再生しているクリップが指定したクリップかどうか調べる
		/// </summary>
		/// <param name="motionType">チェックしたいクリップの識別子</param>
		/// <returns>
		/// <c>true</c> 指定したオブジェクト名と同じ時
		/// <c>false</c> 指定したオブジェクト名と違う時
		/// </returns>
		public abstract bool GetCurrentClipIsName( ClassCharaPrm.MotionType motionType );

		/// <summary>
		/// SpineObjectの初期化
		/// </summary>
		public abstract void ClearSpineObject();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="buildInfo">カード生成情報.</param>
		/// <param name="pos">表示位置</param>
		protected ClassBattleCardViewBase( BuildInfo buildInfo, Vector3 pos) : base( buildInfo )
		{
			// Each subclass supplies the icon offset: y 2.0 for the player and y -1.8 for the
			// enemy.
			_forecastIconPosition = pos;
		}

		/// <summary>3Dオブジェクトのロード</summary>
		public override VfxBase LoadResource()
		{
			// The character's own resources load first. Only then is the voice object set up.
			// base.SetupVoiceObject is called explicitly because this class overrides
			// SetupVoiceObject as empty.
			return SequentialVfxPlayer.Create(
				ClassCharacter.CreateLoadResouceVfx(),
				InstantVfx.Create( () => base.SetupVoiceObject() )
			);
		}

		/// <summary>ロードするリソースのパス名収集</summary>
		/// <param name="resourceInfos">The load card empty view.</param>
		public override VfxBase GetResourcePathes(System.Collections.Generic.List<BattleManagerBase.ResourceInfo> resourceInfos)
		{
			// The class character loads its resources through LoadResource, so no paths are added
			// to the shared list here.
			return NullVfx.GetInstance();
		}

		/// <summary>ロードしているリソースの解放</summary>
		public override VfxBase UnloadResource()
		{
			// Nothing is released here; the character model is not unloaded by this view.
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Handにあるときのフレームエフェクトの表示制御
		/// </summary>
		/// <param name="enable">Is enable.</param>
		public override void ShowInHandFrameEffect( bool enable )
		{
		}

		/// <summary>
		/// Handにあるときのフレームエフェクトの表示制御
		/// </summary>
		/// <param name="enable">Is enable.</param>
		/// <param name="type">フレームエフェクトのタイプ.</param>
		public override void ShowInHandFrameEffect(bool enable, HandCardFrameEffectType type)
		{
		}

		/// <summary>
		/// フュージョンカードのツメフレームエフェクト表示制御
		/// </summary>
		/// <param name="enable"></param>
		public override void ShowFusionMetamorphoseFrameEffect( bool enable )
		{
		}

		/// <summary>
		/// ボイスオブジェクトのセットアップ
		/// </summary>
		protected override void SetupVoiceObject()
		{
		}

		/// <summary>
		/// InPlayへの復帰。
		/// </summary>
		public override VfxBase RecoveryInPlay()
		{
			// The model is activated only after loading finishes, so it never shows before its
			// resources are ready.
			return SequentialVfxPlayer.Create(
				LoadResource(),
				InstantVfx.Create( () => GameObject.SetActive( true ) )
			);
		}
	}

	/// <summary>
	/// 自分のクラスバトルカードのビュー
	/// </summary>
	public class PlayerClassBattleCardView : ClassBattleCardViewBase
	{
		readonly PlayerClassCharacter _classCharacter;
		/// <summary>
		/// クラスキャラの取得
		/// </summary>
		public override IClassCharacter ClassCharacter { get { return _classCharacter._class; } }
		/// <summary>
		/// モデルを表示する位置
		/// </summary>
		public override float OriginalRootYPosition { get { return Global.CLASS_BATTLE_POSITION_PLAYER.y; } }

		static readonly Vector3 PLAYER_FORECASTICON_POS = new Vector3( 0f, 2.0f, 0f );

		/// <summary>コンストラクタ</summary>
		/// <param name="buildInfo">カード生成情報.</param>
		public PlayerClassBattleCardView( BuildInfo buildInfo ) : base( buildInfo, PLAYER_FORECASTICON_POS )
		{
			// Both views build a PlayerClassCharacter. The only difference is this flag, true here
			// and false in the enemy view.
			_classCharacter = new PlayerClassCharacter( true );
		}

		/// <summary>OutFrameの開始</summary>
		public override void StartOutFrame()
		{
			_classCharacter.OutFrame();
		}

		/// <summary>IntoFrameの開始</summary>
		public override void StartIntoFrame()
		{
			_classCharacter.IntoFrame();
		}

		/// <summary>再生している時間を取得する</summary>
		/// <returns>再生している時間（秒）</returns>
		public override float GetCurrentClipTime()
		{
			return _classCharacter.GetCurrentClipTime();
		}

		/// <summary>再生しているクリップが指定したクリップかどうか調べる</summary>
		/// <param name="motionType">チェックしたいクリップの識別子</param>
		/// <returns> <c>true</c> 指定したオブジェクト名と同じ時, <c>false</c> 指定したオブジェクト名と違う時 </returns>
		public override bool GetCurrentClipIsName( ClassCharaPrm.MotionType motionType )
		{
			return _classCharacter.GetCurrentClipIsName( motionType );
		}

		/// <summary>SpineObjectの初期化</summary>
		public override void ClearSpineObject()
		{
			_classCharacter.ClearSpineObject();
		}
	}

	/// <summary>
	/// 対戦相手のクラスバトルカードのビュー
	/// </summary>
	public class EnemyClassBattleCardView : ClassBattleCardViewBase
	{
		private readonly PlayerClassCharacter _classCharacter;
		/// <summary>
		/// クラスキャラの取得
		/// </summary>
		public override IClassCharacter ClassCharacter { get { return _classCharacter._class; } }
		/// <summary>
		/// モデルを表示する位置
		/// </summary>
		public override float OriginalRootYPosition { get { return Global.CLASS_BATTLE_POSITION_ENEMY.y; } }

		private static readonly Vector3 ENEMY_FORECASTICON_POS = new Vector3( 0f, -1.8f, 0f );

		/// <summary>コンストラクタ</summary>
		/// <param name="buildInfo">カード生成情報.</param>
		public EnemyClassBattleCardView( BuildInfo buildInfo ) : base( buildInfo, ENEMY_FORECASTICON_POS )
		{
			// Unlike the player view, StartOutFrame and StartIntoFrame are empty for the enemy.
			// Clip queries and Spine clearing still reach the character.
			_classCharacter = new PlayerClassCharacter( false );
		}

		/// <summary>OutFrameの開始</summary>
		public override void StartOutFrame()
		{
		}

		/// <summary>IntoFrameの開始</summary>
		public override void StartIntoFrame()
		{
		}

		/// <summary>再生している時間を取得する</summary>
		/// <returns>再生している時間（秒）</returns>
		public override float GetCurrentClipTime()
		{
			return _classCharacter.GetCurrentClipTime();
		}

		/// <summary>再生しているクリップが指定したクリップかどうか調べる</summary>
		/// <param name="motionType">チェックしたいクリップの識別子</param>
		/// <returns> <c>true</c> 指定したオブジェクト名と同じ時, <c>false</c> 指定したオブジェクト名と違う時 </returns>
		public override bool GetCurrentClipIsName( ClassCharaPrm.MotionType motionType )
		{
			return _classCharacter.GetCurrentClipIsName( motionType );
		}

		/// <summary>SpineObjectの初期化</summary>
		public override void ClearSpineObject()
		{
			_classCharacter.ClearSpineObject();
		}
	}


	/// <summary>
	/// クラスバトルカードのビュー(NullObject)
	/// </summary>
	public class NullClassBattleCardView : NullBattleCardView, IClassBattleCardView
	{
		/// <summary>
		/// クラスキャラの取得
		/// </summary>
		public IClassCharacter ClassCharacter { get { return null; } }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="buildInfo">カード生成情報.</param>
		public NullClassBattleCardView( BuildInfo buildInfo ) : base( buildInfo )
		{
		}

		/// <summary>
		/// OutFrameの開始
		/// </summary>
		public void StartOutFrame()
		{
		}

		/// <summary>
		/// IntoFrameの開始
		/// </summary>
		public void StartIntoFrame()
		{
		}

		/// <summary>
		/// 再生している時間を取得
		/// </summary>
		/// <returns>再生している時間（秒）.</returns>
		public float GetCurrentClipTime()
		{
			// The null view reports zero seconds and never matches a clip, so timing or motion
			// checks against it always fail.
			return 0f;
		}

		/// <summary>
		/// 指定したクリップと同じかを返す
		/// </summary>
		/// <param name="motionType">チェックしたいクリップの識別子.</param>
		public bool GetCurrentClipIsName( ClassCharaPrm.MotionType motionType )
		{
			return false;
		}

		/// <summary>
		/// SpineObjectの初期化
		/// </summary>
		public void ClearSpineObject()
		{
		}
	}
}
