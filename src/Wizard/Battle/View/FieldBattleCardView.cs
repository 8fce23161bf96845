using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;


namespace Wizard.Battle.View
{
	/// <summary>
	/// フィールドにいるバトルカードのビュー
	/// </summary>
	public class FieldBattleCardView : BattleCardView
	{
		/// <summary>チャントカウント表示を格納するフィールド</summary>
		public UnityEngine.GameObject ChantCountIcon
		{
			get;
			set;
		}

		/// <summary>コンストラクタ</summary>
		/// <param name="buildInfo">カード生成情報.</param>
		public FieldBattleCardView( BuildInfo buildInfo ) : base( buildInfo )
		{
			playVoiceOnDeath = true; // フィールドのカードビューであれば死亡時ボイスを鳴らす設定にする
		}

		/// <summary>VoiceInfoの初期化</summary>
		/// <param name="cardID">カードID.</param>
		public override void InitializeVoiceInfo( int cardID )
		{
			// The lookup uses this view's CardInfo.CardId through the shared battle cache, so
			// views of the same card share one voice info.
			VoiceInfo = CardVoiceInfoCache.GetCardVoiceInfoForBattle( CardInfo.CardId );
		}

		/// <summary>3Dオブジェクトのロード</summary>
		public override VfxBase LoadResource()
		{
			// The base load is registered first. The material step below needs the "CardObj" child
			// it creates.
			VfxBase original = base.LoadResource();
			CardMaster cardMaster = CardMaster.GetInstanceForBattle();
			SequentialVfxPlayer player = SequentialVfxPlayer.Create();
			// カードテンプレートチェンジ
			player.Register<VfxBase>( original );

			// MaterialでUV操作に使うMeshのロード
			CardParameter baseParameter = CardInfo.BaseParameter;
			// The mesh path comes from the resource ID of the card's NormalCardId. Mutation cards
			// use a separate load path type. This must stay in step with the same computation in
			// GetResourcePathes.
			string resourceId = CardMaster.GetInstanceForBattle().GetCardParameterFromId( baseParameter.NormalCardId ).ResourceCardId.ToString();
			string path = Cute.Toolbox.ResourcesManager.GetAssetTypePath( resourceId , CardMaster.IsMutationCardCheck(baseParameter.BaseCardId)? Cute.ResourcesManager.AssetLoadPathType.SpellCardMutation: Cute.ResourcesManager.AssetLoadPathType.SpellCardHD );

			// Waiting for the mesh before the rarity material and material setup keeps the setup
			// step from running on an unloaded mesh.
			player.Register<WaitLoadResourceVfx>( new WaitLoadResourceVfx( new[] { path } ) );
			player.Register<VfxBase>( _resourceMgr.LoadRerityMaterial( true, true, baseParameter.Rarity ) );

			// マテリアルのセット
			player.Register<InstantVfx>( InstantVfx.Create( () =>
			{
				// This skips during the virtual enemy turn or when GameObject is null, so
				// transform.Find below never runs on a null GameObject.
				if( BattleManagerBase.GetIns().IsVirtualBattleEnemyTurn || GameObject == null )
				{
					return; // 対面探索は元となるカードの GameObject を操作するのはもったいないのでここで止める
				}
				// The material is looked up by BaseParameter.ResourceCardId, while the mesh path
				// above uses the NormalCardId's resource ID. The two IDs can differ.
				Material material = Cute.Toolbox.ResourcesManager.FindCardMaterial(
					baseParameter.ResourceCardId, Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial , false,
					CardMaster.IsMutationCardCheck(baseParameter.BaseCardId),
					cardMaster.GetCardParameterFromId(baseParameter.ResourceCardId).CharType);
				// The shader is swapped before the material is assigned, so the mesh never renders
				// with the unreplaced shader.
				CardShaderDefine.ReplaceShader( material );
				// This requires a child named "CardObj" under the root; Transform.Find returns
				// null when it is missing.
				FieldCardCreator.SetupFieldCardMaterialToCardMesh( GameObject.transform.Find( "CardObj" ) , baseParameter , material );
			} ) );

			return player;
		}

		/// <summary>
		/// ロードするリソースのパス名収集
		/// </summary>
		/// <param name="resourceInfos">The load card empty view.</param>
		public override VfxBase GetResourcePathes(System.Collections.Generic.List<BattleManagerBase.ResourceInfo> resourceInfos)
		{
			// The base adds its own paths to resourceInfos first, and this method then appends the
			// mesh path.
			base.GetResourcePathes(resourceInfos);

			CardMaster cardMaster = CardMaster.GetInstanceForBattle();
			CardParameter baseParameter = CardInfo.BaseParameter;

			// MaterialでUV操作に使うMeshのロード
			string resourceId = CardMaster.GetInstanceForBattle().GetCardParameterFromId(baseParameter.NormalCardId).ResourceCardId.ToString();
			string path = Cute.Toolbox.ResourcesManager.GetAssetTypePath( resourceId , CardMaster.IsMutationCardCheck(baseParameter.BaseCardId) ? Cute.ResourcesManager.AssetLoadPathType.SpellCardMutation : Cute.ResourcesManager.AssetLoadPathType.SpellCardHD );
			resourceInfos.Add(new BattleManagerBase.ResourceInfo(path));


			// Besides collecting paths, this returns a vfx that loads the rarity material and
			// applies it in parallel. Unlike LoadResource, there is no wait on the mesh path.
			ParallelVfxPlayer player = ParallelVfxPlayer.Create(
				_resourceMgr.LoadRerityMaterial( true, true, baseParameter.Rarity )
			);

			// マテリアルのセット
			player.Register<InstantVfx>( InstantVfx.Create( () =>
			{
				// This skips whenever GameObject is null, not only during the virtual enemy turn
				// as in LoadResource.
				if (GameObject == null)
				{
					return;
				}
				Material material = Cute.Toolbox.ResourcesManager.FindCardMaterial(
					baseParameter.ResourceCardId, Cute.ResourcesManager.AssetLoadPathType.SpellCardMaterial, false,
					CardMaster.IsMutationCardCheck(baseParameter.BaseCardId),
					cardMaster.GetCardParameterFromId(baseParameter.ResourceCardId).CharType
				);
				CardShaderDefine.ReplaceShader( material );
				FieldCardCreator.SetupFieldCardMaterialToCardMesh( GameObject.transform.Find( "CardObj" ) , baseParameter , material );
			})
			);


			return player;
		}

		/// <summary>
		/// カードビューの基本的なパラメータを更新する(Protect時使う).
		/// </summary>
		/// <param name="offence">表示する攻撃力.</param>
		/// <param name="life">表示する生命力.</param>
		/// <param name="cost">表示するコスト.</param>
		/// <param name="name">表示する名前.</param>
		/// <param name="isOnField">フィールドの表示設定にするか.</param>
		/// <param name="isRecovery">復元から呼ばれているか.</param>
		/// <param name="useNormalCost">復元からの値セットの際、ログ処理のコストを表示するかの設定を無視しコストを直接セットしたいときはtrue.</param>
		public override void UpdateParameterView( int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false, bool useNormalCost = false )
		{
			// The base always receives isRecovery and useNormalCost as false. Recovery handling
			// for the cost is done below instead.
			base.UpdateParameterView(offence, life, cost, name, isOnField, false, false);
			
			// フィールドカード
			if( isOnField )
			{
				// Once a card is on the field, its chant count display is removed through the
				// immediate vfx queue.
				ImmediateVfxMgr.GetInstance().Register( new RemoveChantCountVfx( this ) );
			}

			if (isRecovery)
			{
				// On recovery the raw cost is written straight into the hand cost label, before
				// UpdateCost runs its own refresh.
				this._handParameter._costLabel.text = cost.ToString();
			}

			// This always runs as a generated-in-hand update with the effect enabled, for both
			// field and non-field calls.
			UpdateCost( GetUseCostList( cost, useNormalCost ), true, true, false, false );
		}

		/// <summary>
		/// フィールドのカードが攻撃、防御力が変更された時の演出
		/// </summary>
		/// <param name="offence">変更後の攻撃力.</param>
		public override void UpdateOffence( int offence )
		{
		}

		/// <summary>
		/// フィールドのカードが攻撃、防御力が変更された時の演出
		/// </summary>
		/// <param name="life">変更後の生命力.</param>
		public override void UpdateLife( int life )
		{
		}

		/// <summary>
		/// カードビューのパラメータリセット
		/// </summary>
		/// <param name="baseParameter">ベースとなるカードパラメータ.</param>
		public override VfxBase ResetCardView( CardParameter baseParameter )
		{
			// The cost is reset without the fixed-use cost before the base resets the rest of the
			// view.
			UpdateCostWithoutFixedUse( baseParameter.Cost );

			return base.ResetCardView( baseParameter );
		}

		/// <summary>
		/// フィールドカードの情報欄の花形装飾タイリングとオフセット設定
		/// </summary>
		public override void SetTillingAndOffset( Vector2 tilling, Vector2 offset )
		{
			// This requires the path CardObj/NormalField and a second material on its renderer;
			// materials[1] throws if only one exists.
			Transform meshTf = GameObject.transform.Find( "CardObj" ).transform.Find( "NormalField" );
			MeshRenderer mesh = meshTf.GetComponent<MeshRenderer>();
			// Reading Renderer.materials gives this renderer its own material instances, so the
			// change does not touch the shared asset.
			mesh.materials[1].mainTextureScale = tilling;
			mesh.materials[1].mainTextureOffset = offset;
		}
	}

	/// <summary>
	/// 比較表示用のフィールドにいるバトルカードのビュー(NullObject)
	/// </summary>
	public class NullFieldBattleCardView : FieldBattleCardView
	{
		/// <summary>
		/// CardModelをロードしたが、GameObjectがnullだった場合、空のGameObjectを設定し
		/// Nullポインターリフレクションを防ぐ
		/// </summary>
		public override GameObject GameObject
		{
			get
			{
				// Every null field view returns the same dummy object, so anything done to it is
				// visible through all of them.
				return VirtualCardDummyGameObject.GetInstance();
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="buildInfo">カード生成情報.</param>
		public NullFieldBattleCardView( BuildInfo buildInfo ) : base( buildInfo )
		{
		}

		/// <summary>
		/// 選択UI表示の際に、カードを暗転させる。
		/// 　当該コンポーネントが暗転の対象外の場合は、オーバーライドし処理を実装する
		/// </summary>
		public override void UpdateMovability()
		{
		}

		/// <summary>
		/// 3Dオブジェクトのロード
		/// </summary>
		public override VfxBase LoadResource()
		{
			// Nothing is loaded, so the dummy GameObject never receives a card template or
			// materials.
			return NullVfx.GetInstance();
		}
		/// <summary>
		/// ロードするリソースのパス名収集
		/// </summary>
		/// <param name="resourceInfos">The load card empty view.</param>
		public override VfxBase GetResourcePathes(List<BattleManagerBase.ResourceInfo> resourceInfos)
		{
			return NullVfx.GetInstance();
		}
		/// <summary>
		/// 変身状態のカードをロードするリソースのパス名収集
		/// </summary>
		/// <param name="card">Card.</param>
		public override VfxBase LoadChoiceTransformCardsResources(BattleCardBase card)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// 変身状態のカードをロードするリソースのパス名収集
		/// </summary>
		/// <param name="card">Card.</param>
		/// <param name="resourceInfos">Resource infos.</param>
		/// <param name="isRecoveryFinish">Is recovery finish.</param>
		public override VfxBase GetChoiceTransformCardsResourcePathes(BattleCardBase card, List<BattleManagerBase.ResourceInfo> resourceInfos, bool isRecoveryFinish = false)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// カードが発動可能であることをエフェクトで表示する
		/// </summary>
		public override void HideCanPlayEffect()
		{
		}

		/// <summary>
		/// カードにアイコンを設定する
		/// </summary>
		/// <param name="card">対象のカード</param>
		/// <param name="skills">対象のカードのスキル</param>
		public override void SetupIconAnimations( BattleCardBase card, SkillCollectionBase skills )
		{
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
		/// カードビューの基本的なパラメータを更新する(Protect時使う).
		/// </summary>
		/// <param name="offence">表示する攻撃力.</param>
		/// <param name="life">表示する生命力.</param>
		/// <param name="cost">表示するコスト.</param>
		/// <param name="name">表示する名前.</param>
		/// <param name="isOnField">フィールドの表示設定にするか.</param>
		/// <param name="isRecovery">復元から呼ばれているか.</param>
		/// <param name="useNormalCost">復元からの値セットの際、ログ処理のコストを表示するかの設定を無視しコストを直接セットしたいときはtrue.</param>
		public override void UpdateParameterView( int offence, int life, int cost, string name, bool isOnField, bool isRecovery = false, bool useNormalCost = false )
		{

		}

		/// <summary>
		/// フィールドのカードが攻撃、防御力が変更された時の演出
		/// </summary>
		/// <param name="offence">変更後の攻撃力.</param>
		public override void UpdateOffence( int offence )
		{
		}

		/// <summary>
		/// フィールドのカードが攻撃、防御力が変更された時の演出
		/// </summary>
		/// <param name="life">変更後の生命力.</param>
		public override void UpdateLife( int life )
		{
		}

		/// <summary>
		/// 変身出来るカード用のコスト表示処理
		/// </summary>
		/// <param name="costList">使用したコストのリスト</param>
		/// <param name="isGenerateInhand">カード複製で生成されたビューかどうか</param>
		/// <param name="playEffect">演出を再生するかどうか</param>
		/// <param name="isOnlyFixedUseCost">確定使用コストだけを更新するか</param>
		public override void UpdateCost( List<int> costList, bool isGenerateInhand, bool playEffect, bool isForceUpdate, bool isOnlyFixedUseCost )
		{
		}

		/// <summary>
		/// 通常時に表示されるラベルの表示/非表示制御
		/// </summary>
		/// <param name="isEnable">表示/非表示フラグ.</param>
		public override void SetNormalLabelEnable( bool isEnable )
		{
		}
	}
}
