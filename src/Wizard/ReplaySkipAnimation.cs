/*
 * Drives the overlay shown while replay turns are skipped. SetUp must come first: it resets every
 * sprite to hidden, assigns the BattleLang atlas and loads the skip effect asynchronously. Run
 * fades the overlay in and End fades it back out while leaving the objects active; Hide
 * deactivates them. Unload releases every loaded asset path that was recorded. Run and End use
 * _effectObject, which is only assigned inside the load callback, so they need that load to have
 * finished.
 */
using System.Collections.Generic;
using Cute;
using static Cute.Toolbox;
using System.Linq;
using UnityEngine;

namespace Wizard
{
	using static Cute.Toolbox;
	//ワールドに返す、スキップアニメーションクラス
	public class ReplaySkipAnimation : MonoBehaviour
	{
		/// <summary>
		/// The same layer number is applied to this object and to the instantiated effect.
		/// </summary>
		private const int LOADING_LAYER = 26;
		private const string REPLAY_SKIP_EFFECT = "cmn_replay_skipping_1";

		public const float FADE_IN_TIME = 0.1f;
		public const float FADE_OUT_TIME = 0.1f;

		[SerializeField]
		private UISprite	TitleSkip;

		[SerializeField]
		private UITexture	Bg;

		[SerializeField]
		private UITexture	FieldHideBg;

		[SerializeField]
		private UIPanel		MainPanel;

		[SerializeField]
		private UISprite 	ArcaneIn;

		[SerializeField]
		private UISprite 	ArcaneOut;

		GameObject _effectObject;
		/// <summary>
		/// Collects every asset path loaded for this overlay, so Unload can release all of them in
		/// one call.
		/// </summary>
		List<string> _loadFileList = new List<string>();

		// ---------------------------------------------------
		// public

		// シーン開始時の初期化
		public void SetUp()
		{
			//---------------------------------------------------
			// 値初期化
			ArcaneIn.alpha = 0.0f;
			// Only alpha and scale are reset here; the objects stay active until the deactivation
			// at the end of SetUp.
			ArcaneOut.alpha = 0.0f;
			ArcaneIn.transform.localScale = Vector3.one;
			ArcaneOut.transform.localScale = Vector3.one;
			Bg.alpha = 0.0f;
            FieldHideBg.alpha = 0.0f;

			// FirstOrDefault yields null when no atlas is named BattleLang, and that null is
			// assigned straight to the sprite.
			UIAtlas battleLang = UIManager.GetInstance().GetAtlasList().FirstOrDefault(s => s.name == "BattleLang");
			TitleSkip.atlas = battleLang;
			TitleSkip.spriteName = "result_text_skipping";

			// Replaces the list with a fresh one holding just the effect's path, so paths from an
			// earlier SetUp are no longer tracked.
			_loadFileList = new List<string>() { ResourcesManager.GetAssetTypePath(REPLAY_SKIP_EFFECT, ResourcesManager.AssetLoadPathType.Effect2D, false) };

			StartCoroutine(ResourcesManager.LoadAssetGroupAsync(_loadFileList, () =>
			{
				// Runs only after the asset group has loaded. The effect is instantiated under
				// this object at local origin.
				_effectObject = Instantiate(ResourcesManager.LoadObject(ResourcesManager.GetAssetTypePath(REPLAY_SKIP_EFFECT, ResourcesManager.AssetLoadPathType.Effect2D)) as GameObject);
				_effectObject.transform.SetParent(gameObject.transform);
				_effectObject.SetLayer(LOADING_LAYER, true);
				_effectObject.transform.localPosition = Vector3.zero;
				// Paths returned by SetUIParticleShader are added to the list so that Unload
				// releases them along with the effect.
				_loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_effectObject));
				// The effect is kept inactive until Run.
				_effectObject.SetActive(false);
			}));

			// Applied immediately, before the asynchronous load finishes; the effect gets the same
			// layer inside the callback.
			gameObject.SetLayer(LOADING_LAYER, true);
			Bg.gameObject.SetActive(false);
			FieldHideBg.gameObject.SetActive(false);
		}
		public void Unload()
		{
			// After the list is cleared, a second Unload releases nothing until SetUp fills the
			// list again.
			ResourcesManager.RemoveAssetGroup(_loadFileList);
			_loadFileList.Clear();
		}

		public void Run()
		{
			Bg.gameObject.SetActive(true);
			FieldHideBg.gameObject.SetActive(true);
			FieldHideBg.alpha = 0.0f;
			TitleSkip.gameObject.SetActive(true);
			TitleSkip.transform.localScale = Vector3.one;
			TitleSkip.alpha = 0.0f;
			// Bg starts transparent and is faded to 0.25 below.
			Bg.color = new Color32(0, 102, 153, 0);
			MainPanel.alpha = 1.0f;
			ArcaneIn.gameObject.SetActive(true);
			ArcaneOut.gameObject.SetActive(true);

			_effectObject.SetActive(true);

			// Every fade takes FADE_IN_TIME (0.1s). The targets differ: TitleSkip, FieldHideBg and
			// ArcaneOut go to 1, ArcaneIn to 0.75 and Bg to 0.25.
			TweenAlpha.Begin(TitleSkip.gameObject, FADE_IN_TIME, 1.0f);
			TweenAlpha.Begin(Bg.gameObject, FADE_IN_TIME, 0.25f);
			TweenAlpha.Begin(FieldHideBg.gameObject, FADE_IN_TIME, 1.0f);
			TweenAlpha.Begin(ArcaneIn.gameObject, FADE_IN_TIME, 0.75f);
			TweenAlpha.Begin(ArcaneOut.gameObject, FADE_IN_TIME, 1.0f);

			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_REPLAY_TURN_SKIPPING);
		}

		public void End()
		{
			// Fades everything to 0 over 0.1s while the objects stay active. Only the effect is
			// switched off at once rather than faded.
			TweenAlpha.Begin(TitleSkip.gameObject, FADE_OUT_TIME, 0.0f);
			TweenAlpha.Begin(Bg.gameObject, FADE_OUT_TIME, 0.0f);
			TweenAlpha.Begin(FieldHideBg.gameObject, FADE_OUT_TIME, 0.0f);
			TweenAlpha.Begin(ArcaneIn.gameObject, FADE_OUT_TIME, 0.0f);
			TweenAlpha.Begin(ArcaneOut.gameObject, FADE_OUT_TIME, 0.0f);

			_effectObject.SetActive(false);
		}

		/// <summary>
		/// Deactivates the sprites that Run activated; the effect object is left as End set it.
		/// </summary>
		public void Hide()
		{
			Bg.gameObject.SetActive(false);
			FieldHideBg.gameObject.SetActive(false);
			TitleSkip.gameObject.SetActive(false);
			ArcaneIn.gameObject.SetActive(false);
			ArcaneOut.gameObject.SetActive(false);
		}
	}
}
