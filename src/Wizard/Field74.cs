/*
 * Builds and animates battle field 74, a field with no gimmick. The load callback finds the model
 * root md_bf_0074_01, stores "opening" and "shake" particle systems, and flags the load done after
 * shader setup. The opening holds the camera at a fixed start pose for 2 s while sound and
 * particles play, then tweens it to the battle pose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
// using com.pellarel.Wizard;  (no such namespace; nothing here used it)

namespace Wizard
{
	public class Field74 : BackGroundBase
	{
		// ---------  定義
		// ---------  変数
		// ---------  構成
		// コンストラクタ

		// 継承ロード
		public Field74 (string bgmId = "NONE") : base (bgmId:bgmId)
		{
		}

		// フィールドID
		public override int FieldId
		{
			get { return 74; }
		}

		/// <summary>
		/// バトルで使用するフィールドビルド
		/// データ化する際はこの関数の内容を書き換えればOK
		/// </summary>
		protected override void BattleFieldBuild()
		{
			BattleCoroutine.GetInstance().StartCoroutine(
				BackGroundBase.ObjectChecker(0.5f, _str3DFieldPath,
					(() => {
						// Find returns null when nothing active matches the path, which would make
						// the parent assignment throw.
						this.Field = GameObject.Find(_str3DFieldPath);
						this.Field.transform.parent = GameMgr.GetIns().m_GameManagerObj.transform;

						// MOC (3D)
						this._fieldModel = this.Field.transform.Find("md_bf_0074_01").gameObject;

						// エフェクト
						this._fieldParticles = this._fieldModel.transform.Find("Particles" + this.FieldId).gameObject;
						this._fieldParticleSystemDictionary.Add("opening", this._fieldParticles.transform.Find("opening").GetComponent<ParticleSystem>());
						// Both keys are indexed later by the coroutines, and Add throws if the
						// build runs twice.
						this._fieldParticleSystemDictionary.Add("shake", this._fieldParticles.transform.Find("shake").GetComponent<ParticleSystem>());

						// オブジェクトリストを作ってUIパーティクルにshader設定
						List<string> keys = new List<string>(this._fieldObjDictionary.Keys);
						List<GameObject> objs = new List<GameObject>();
						for (int i=0; i<this._fieldObjDictionary.Count; i++)
						{
							objs.Add (this._fieldObjDictionary[keys[i]]);
						}
						// The load flag is raised only from this callback, after the colour
						// manager lookup.
						GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(objs, (() => {
							this.SetShaderGlobalColorBG = this.Field.transform.Find("SetMaterialColorBGManager").GetComponent<SetShaderGlobalColorBG>();
							this.IsLoadDone = true;
						}), true, true);
					})
				));
		}
		
		/// <summary>
		/// 敵出現エフェクト生成
		/// </summary>
		/// <param name="pos">座標</param>
		public override void StartFieldSetEffect(Vector3 pos)
		{
			GameMgr.GetIns().GetEffectMgr().Start((EffectMgr.EffectType.CMN_FIELD_SET_74), pos, null);
		}

		/// <summary>
		/// タップエフェクト再生
		/// </summary>
		public override void StartFieldTapEffect(int areaId, Vector3 pos)
		{
			base.StartFieldTapEffect(areaId, pos);

			// Only area 1 adds a field-specific effect.
			switch (areaId)
			{
			case 1:
				GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_FIELD_TAP_74_1, pos, null);
				break;
			}
		}

		/// <summary>
		/// フィールド登場時の演出
		/// </summary>
		/// <returns>RunFieldOpening</returns>
		protected override IEnumerator RunFieldOpening () {
			GameMgr.GetIns().GetSoundMgr().PlaySeByStr("se_field_"+_str3DFieldNo+"_appear_1", "se_field_" + _str3DFieldNo, 0f, 0);

			_fieldParticleSystemDictionary["opening"].Play();

			// 敵が出現した後にカメラ移動するためここで初期位置移動
			_battleCamera.Camera.transform.localPosition = new Vector3(-20f, 80f, 700f);
			_battleCamera.Camera.transform.localRotation = Quaternion.Euler(new Vector3 (-10f, 0f, 0f));

			// There is no intermediate tween here: the camera stays still at the start pose for
			// the whole 2 s before moving.
			yield return new WaitForSeconds (2f);

			// カメラ移動
			iTween.MoveTo(_battleCamera.Camera.gameObject, iTween.Hash("position", _battleCamera.BattleCameraPos, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
			iTween.RotateTo(_battleCamera.Camera.gameObject, iTween.Hash("rotation", _battleCamera.BattleCameraRot, "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));
			// Returns with the 2 s move to BattleCameraPos and BattleCameraRot still running.
			yield return new WaitForSeconds (0f);
		}

		/// <summary>
		/// This field has no gimmick, so obj is ignored.
		/// </summary>
		protected override IEnumerator RunFieldGimic(GameObject obj)
		{
			yield return new WaitForSeconds (0f);
		}

		protected override IEnumerator RunFieldShake () {
			this._fieldParticleSystemDictionary["shake"].Play();
			yield return new WaitForSeconds (0f);
		}
	}
}
