/*
 * Provides the shared base for the destroy and banish Vfx classes. It keeps the card view and the
 * resource manager, and it maps a card's death flags to an effect name and SE name pair.
 * Subclasses call GetDestroyEffectFileNames or CreateBanishFileNamePair to pick the effect,
 * PlayDestroySE for the generic break sound, and finish their main sequence with
 * CreateUnloadResourceVfx.
 */
using System;
using System.Linq;
using UnityEngine;
using Wizard.Battle;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// バトルオブジェクトの除外や破壊の演出を行うVfxの抽象クラス
	/// </summary>
	public abstract class DestroyVfx : VfxWithLoadingSequential
	{
		////////////////////////////////
		// 定数
		////////////////////////////////
		
		protected const float BANISH_WAIT_TIME = 0.4f;
		
		
		////////////////////////////////
		// モデル
		////////////////////////////////

		/// <summary>
		/// 　生成時、対象のビューを記録
		/// </summary>
		protected readonly IBattleCardView _view;

		/// <summary>
		/// 　生成時、リソースマネージャを記録
		/// </summary>
		protected readonly IBattleResourceMgr _resourceMgr;

		/// <summary>
		/// "vfx名"と"se名"のペアのクラス
		/// </summary>
		public class FileNamePair
		{
			/// <summary>
			/// The name of the effect object to load.
			/// </summary>
			public string ObjectFileName { get; private set; }
			/// <summary>
			/// The SE name. It is null only when the two-argument constructor receives null, as in
			/// the fallback case below.
			/// </summary>
			public string SeFileName { get; private set; }

			/// <summary>
			/// Derives the SE name by prefixing "se_". For example, "cmn_card_destroy_9" pairs with
			/// "se_cmn_card_destroy_9".
			/// </summary>
			public FileNamePair(string baseName)
			{
				ObjectFileName = baseName;
				SeFileName = "se_" + baseName;
			}

			/// <summary>
			/// Takes both names as given. No prefix is added, and a null SE is kept.
			/// </summary>
			public FileNamePair(string objectFileName, string seFileName)
			{
				ObjectFileName = objectFileName;
				SeFileName = seFileName;
			}
		}


		////////////////////////////////
		// 初期化
		////////////////////////////////

		/// <summary>
		/// 除外演出のエフェクトとSEファイル名のペアを生成
		/// </summary>
		/// <param name="battleCardView"></param>
		/// <returns></returns>
		public static FileNamePair CreateBanishFileNamePair(IBattleCardView battleCardView)
		{
			// 除外エフェクトファイル名
			var objectFileName = "cmn_card_destroy_6";

			// ストーリーバトルの場合
			if (GameMgr.GetIns().GetDataMgr().m_BattleType == DataMgr.BattleType.Story)
			{
				// 特殊なバトル設定がない場合は無視する
				var specialBattleSetting = GameMgr.GetIns().GetDataMgr().SpecialBattleSettingInfo;

				// The replacement applies only in a story battle that has a special setting and
				// lists the card id as a string in BanishEffectOverRideIds.
				if (specialBattleSetting != null)
				{
					// 特殊なバトル設定にリストが登録されている場合
					if (specialBattleSetting.BanishEffectOverRideIds.Contains(battleCardView.CardInfo.CardId.ToString()))
					{
						// 除外エフェクト差し替え(ファイル名を差し替える)
						objectFileName = "cmn_card_destroy_11";
					}
				}
			}

			// The SE name is built from the chosen effect name, so the override also switches the
			// sound.
			return new FileNamePair(objectFileName);
		}


		/// <summary>
		/// 継承先からこのクラスを生成させる
		/// </summary>
		/// <param name="view">モデルの初期化</param>
		protected DestroyVfx(IBattleCardView view, IBattleResourceMgr resourceMgr)
		{
			// Both fields are set once here and read by CreateUnloadResourceVfx.
			_view = view;
			_resourceMgr = resourceMgr;
		}


		////////////////////////////////
		// 全般
		////////////////////////////////

		/// <summary>
		/// 墓地に送られるビューに埋め込まれているマテリアルを解放する
		/// </summary>
		protected VfxBase CreateUnloadResourceVfx()
		{
			// 進化カードで無いなら, 何もしないVfxを返す
			if (!_view.CardInfo.IsEvolution)
			{
				// A card that is not evolved returns the shared NullVfx, so subclasses can always
				// register this step.
				return NullVfx.GetInstance();
			}

			// 進化カードのマテリアルを使うメッシュを解放
			return _resourceMgr.UnloadCardImageMaterial(_view.CardInfo.CardId, _view.CardInfo.IsEvolution, _view.CardInfo.IsUnit);
		}

			/// <summary>
			/// 死亡情報からエフェクトファイル名を決定する
			/// </summary>
			/// <param name="deathTypes">死亡情報</param>
			/// <param name="battleCardView">バトルカードビュー</param>
			/// <returns>
			/// Key:Ojbect, Value:SE
			/// </returns>
			protected FileNamePair GetDestroyEffectFileNames(BattleCardBase.DeathTypeInformation deathTypes, IBattleCardView battleCardView)
		{
			// 埋葬時
			if (deathTypes.BurialRite)
			{
				// 埋葬の演出
				return new FileNamePair("cmn_card_destroy_9");
			}

			// 融合メタモルフォーゼの融合素材として破壊される時
			if (deathTypes.UseFusionMetamorphoseIngredient)
			{
				// 融合メタモルフォーゼの融合素材として破壊される演出
				return new FileNamePair("cmn_card_fusionmetamorphose_1");
			}

			// 融合カードの融合素材として破壊される時
			if (deathTypes.UseFusionIngredient)
			{
				// 融合カードの融合素材としてカードが破壊される時の演出
				return new FileNamePair("cmn_card_fusion_1");
			}

			// 除外時
			if (deathTypes.BanishDestroy)
			{
				// 除外の演出
				return CreateBanishFileNamePair(battleCardView);
			}

			// 破壊時
			if (deathTypes.WhenDestroy)
			{
				// Reaching this line means BurialRite, both fusion flags and BanishDestroy are all
				// false. A card-specific path wins over the killer, chant and mystery flags. For
				// example, WhenDestroy with DestroyedByKiller and an empty path gives
				// "cmn_card_destroy_4", while DestroyedByKiller alone falls through to
				// "cmn_card_destroy_2".
				string destroyEffectPath = battleCardView.CardInfo.BaseParameter.DestroyEffectPath;
				if (!string.IsNullOrEmpty(destroyEffectPath)) {
					//破壊の演出（専用）
					return new FileNamePair(destroyEffectPath);
				}
				
				// 強制破壊時
				if (deathTypes.DestroyedByKiller)
				{
					// 破壊の演出（kill）
					return new FileNamePair("cmn_card_destroy_4");

				}

				// 呪文による破壊
				if (deathTypes.ChantDestroy)
				{
					// ChantDestroy is checked only within WhenDestroy. Without WhenDestroy it does
					// not select this effect.
					return new FileNamePair("cmn_card_destroy_5");
				}

				// 魔法による破壊
				if (deathTypes.MysteriesDestroy)
				{	
					// MysteriesDestroy gives the same "cmn_card_destroy_8" with or without
					// WhenDestroy.
					return new FileNamePair("cmn_card_destroy_8");
				}

				// 破壊の演出(なんらかの原因)
				return new FileNamePair("cmn_card_destroy_3");
			}

			// 強制破壊
			if (deathTypes.DestroyedByKiller)
			{
				// 死亡（kill）時の演出
				return new FileNamePair("cmn_card_destroy_2");
			}

			//魔法による破壊
			if (deathTypes.MysteriesDestroy)
			{
				//破壊の演出（ability_26用）
				return new FileNamePair("cmn_card_destroy_8");
			}

			// SEの指定なし
			return new FileNamePair("cmn_card_destroy_1", null);
		}




		////////////////////////////////
		// 死亡
		////////////////////////////////

		/// <summary>
		/// 死亡SEを鳴らす
		/// </summary>
		protected void PlayDestroySE(BattleCardBase.DeathTypeInformation deathTypes)
		{
			// BurialRite and the two fusion flags are not checked here. A card with only
			// BurialRite set therefore still plays SYS_BREAK_CHARACTER.
			if (!deathTypes.BanishDestroy && 
				!deathTypes.WhenDestroy && 
				!deathTypes.DestroyedByKiller &&
				!deathTypes.ChantDestroy &&
				!deathTypes.MysteriesDestroy)
			{
				var soundMgr = GameMgr.GetIns().GetSoundMgr();
				soundMgr.PlaySe(Se.TYPE.SYS_BREAK_CHARACTER);
			}
		}

	}
}
